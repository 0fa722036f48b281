using System;
using System.Windows.Forms;

namespace RenreVio.Controls.FastNavBar
{
	/// <summary>
	/// Base for anything placed in a band. FastNav is assigned by AddBand before the content is
	/// added to its band.
	/// </summary>
	public abstract class CKT_ContentPanel : System.Windows.Forms.Panel
	{
		CKT_FastNavPanel m_FastNav = null;

		public CKT_ContentPanel()
		{
			// Scrolling is off by default. Subclasses such as CKT_IconPanel turn AutoScroll back
			// on.
			this.VScroll = false;
			this.HScroll = false;
	
			// improved drawing
			this.SetStyle(ControlStyles.AllPaintingInWmPaint |
				ControlStyles.DoubleBuffer |
				ControlStyles.ResizeRedraw |
				ControlStyles.UserPaint, true);
		}

		protected override void Dispose( bool disposing )
		{
			try
			{
				// Drops the back-reference to the nav panel. Errors are logged instead of thrown.
				m_FastNav = null;
				base.Dispose(disposing);
				// Take yourself off the Finalization queue 
				// to prevent finalization code for this object
				// from executing a second time.
				GC.SuppressFinalize( this );
			}
			catch (Exception e)
			{ 
				CKT_ErrorObject.AddError( KT_ErrorSeverity.ID_EXCEPTION, e.Message, "Error Disposing ContentPanelBase");
			}
		}

		public CKT_FastNavPanel FastNav
		{
			get
			{
				return m_FastNav;
			}
			set
			{
				m_FastNav =  value;
			}
		}

	}
}
