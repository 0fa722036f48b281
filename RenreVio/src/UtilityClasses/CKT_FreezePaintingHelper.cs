/*
 * Stops and restarts redrawing of one control through the WM_SETREDRAW message, counting nested
 * freezes so that only the outermost pair sends messages. A freeze counts only while the control
 * has a handle and is visible. Releasing the last freeze turns redraw back on and invalidates the
 * control and its children.
 */
using System;
using System.Windows.Forms;
using System.Drawing.Drawing2D;
using System.Runtime.InteropServices;


namespace RenreVio.UtilityClasses
{
	#region CKT_FreezePaintingHelper

	/*************************************************************
	 * 
	 * Utility for disabling display updates while repaints
	 * are frozen (freezes may be nested).
	 * 
	 * ***********************************************************/
	public class CKT_FreezePaintingHelper
	{
		private const int WM_SETREDRAW = 11;

		[DllImport("User32", EntryPoint="SendMessage")]
		private static extern bool SendMessage(IntPtr hWnd, int Msg, int wParam, int lParam);

		private int m_PaintFrozen = 0;
		private Control m_theControl = null;

		/// <summary>
		/// Construct a helpher
		/// </summary>
		/// <param name="theControl"></param>
		public CKT_FreezePaintingHelper(Control theControl) 
		{ 
			m_theControl = theControl; 
		}

		/// <summary>
		/// Turn on/off 
		/// </summary>
		public bool FreezePainting 
		{
			get { return m_PaintFrozen > 0;}
			set
			{
				if(value && m_theControl.IsHandleCreated && m_theControl.Visible) 
				{
					// For example, setting true, true, false, false sends "redraw off" on the
					// first true and "redraw on" on the last false.
					if(m_PaintFrozen++ == 0)
						SendMessage( m_theControl.Handle, WM_SETREDRAW, 0, 0 );
				}
			
				if(!value && m_PaintFrozen > 0) 
				{
					if(--m_PaintFrozen == 0)
					{
						SendMessage( m_theControl.Handle, WM_SETREDRAW, 1, 0 );
						m_theControl.Invalidate(true);
					}
				}
			}

		}
	}

	#endregion CKT_FreezePaintingHelper
}
