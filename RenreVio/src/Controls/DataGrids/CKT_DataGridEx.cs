using System;
using System.Drawing;
using System.Windows.Forms;
using System.Reflection;

using RenreVio.Controls.DataGrids;

namespace RenreVio.Controls.DataGrids
{
	/// <summary>
	/// Derive class from System.Winforms.DataGrid.
	/// </summary>
	public class CKT_DataGridEx : System.Windows.Forms.DataGrid
	{
		// defintions

		public delegate	void InterestingKeysPressed(Keys KeyPressed);

		/// <summary>
		/// Raised for Shift+Tab so the parent can move focus backwards.
		/// </summary>
		public delegate	void ReverseTab();

		// class attributes
		private System.Reflection.MethodInfo m_mi;

		// events
		public event InterestingKeysPressed OnInterestingKeysPressed;
		public event ReverseTab OnReverseTab;

		/// <summary>
		///  Construction - standard stuff
		/// </summary>
		public CKT_DataGridEx() 
		{
			// get the current class type
			System.Type CurrentClass = this.GetType();

			// get the base type of winforms datagrid type
			System.Type BaseClass = CurrentClass.BaseType;

			// reflect a private method
			m_mi = BaseClass.GetMethod(
				"get_DataGridRows",
				BindingFlags.IgnoreCase | BindingFlags.Instance | BindingFlags.Static |
				BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.FlattenHierarchy );

			// set the following styles to true to improved drawing performance
			this.SetStyle(ControlStyles.AllPaintingInWmPaint |
						  ControlStyles.DoubleBuffer |
						  ControlStyles.ResizeRedraw |
						  ControlStyles.UserPaint, true);
		}

		/// <summary>
		/// call base class update styles
		/// </summary>
		public void UpdateGridStyles()
		{
			// call base class styles
			this.UpdateStyles();
		}

		/// <summary>
		/// Determines if the grids vertical scrollbar is visible or not.
		/// </summary>
		public bool ScrollbarVisible
		{
			get
			{
				// VertScrollBar is the DataGrid's own protected scroll bar, exposed here
				// read-only.
				return this.VertScrollBar.Visible;
			}
		}
		
		/// <summary>
		/// handles mouse move event. 
		/// Checks if the mouse
		/// cursor is over a column resize area in the underlying grid. If it is, this method simply exits.
		/// </summary>
		protected override void OnMouseMove(MouseEventArgs e)
		{
			// determine situation

			// get hittest info
			HitTestInfo hti = this.HitTest(new System.Drawing.Point(e.X, e.Y));
			
			// Moves over a column edge are swallowed, so the base grid never reacts to them there.
			// Together with OnMouseDown, this stops columns from being resized with the mouse.
			if (hti.Type == DataGrid.HitTestType.ColumnResize)
			{
				return;
			}
			
			// pass on to base
			base.OnMouseMove (e);
		}

		/// <summary>
		/// handles the mouse down event. This prevents column resize clicks being detected
		/// </summary>
		protected override void OnMouseDown(MouseEventArgs e)
		{
			// get hittest info

			HitTestInfo hti = this.HitTest (new System.Drawing.Point (e.X, e.Y));
            
			if (hti.Type == DataGrid.HitTestType.ColumnResize)
			{
				return;
			}
			
			// pass on to base
			base.OnMouseDown (e);
		}

		/// <summary>
		/// reverse tab implementation when the key combination "shift + tab" is pressed
		/// </summary>
		protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
		{
			// Shift+Tab is consumed here whether or not a handler is attached, so the grid never
			// moves back a cell on its own.
			switch (keyData)
			{
				case Keys.Tab | Keys.Shift :
				{
					// reverse tab call event for parent container to handle
					if (OnReverseTab != null)
					{
						OnReverseTab();
					}

					// indicate key is processed
					return true;
				}
			}
			return base.ProcessCmdKey(ref msg, keyData);
		}

		/// <summary>
		/// this is where we select spcific keys - eg arrows, space, tab, enter
		/// </summary>
		protected override bool ProcessDialogKey(Keys keyData)
		{
			// Space, Up, Down, Tab and Enter are reported to the subscriber. Returning true for
			// every key marks all dialog keys as handled, so neither the base grid nor the form
			// acts on them.
			switch (keyData)
			{
				// now check for interesting keys
				case Keys.Space:
				case Keys.Up:
				case Keys.Down:
				case Keys.Tab:
				case Keys.Enter:
					// key not already processed. process key
					if (OnInterestingKeysPressed != null)
					{
						OnInterestingKeysPressed(keyData);
					}
					break;
			}
			return true;
		}

		/// <summary>
		/// returns the current reflected method
		/// </summary>
		public System.Reflection.MethodInfo DataGridRows
		{
			// Holds the base grid's non-public DataGridRows getter, found by reflection in the
			// constructor. GetMethod returns null if no such member exists. Callers must invoke it
			// with this grid as the target.
			get
			{
				return m_mi;
			}
		}

	}
}
