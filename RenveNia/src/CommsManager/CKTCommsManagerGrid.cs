using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using RenreVio;

namespace RenveNia.CommsManager
{
	/// <summary>
	/// Class    CKTCommsManagerGrid
	/// Description:
	///		CKTCommsManagerGrid Derived from Microsoft DataGrid.  It provides a number of properties: OnPaint, OnMouseDown
	///    and various other methods used to prevent user interaction and scrolling using the mouse.
	///</summary>
	public class CKTCommsManagerGrid : DataGrid
	{
		public CKTCommsManagerGrid()
			: base()
		{
			// the user shouldn't be able to see the gridlines
			base.GridLineColor = this.BackColor;			
			
            // double buffering to prevent flicker
			base.SetStyle( ControlStyles.DoubleBuffer|ControlStyles.UserPaint|ControlStyles.AllPaintingInWmPaint, true );
		}


		/// <summary>
		/// Property to determine whether the Vertical Scrollbar is visible
		/// Used when determining the size of data columns.
		/// </summary>
		/// <value>True if the Vertical Scrollbar is visible</value>
		public bool ScrollbarVisible
		{
			get
			{
				return base.VertScrollBar.Visible;
			}
		}


		/// <summary>
		/// If the user clicks on a column resize area, prevent the grid from resizing the column
		/// </summary>
		/// <param name="e">Mouse Event Arguments that are passed in</param>
		protected override void OnMouseDown( MouseEventArgs e )
        {
			HitTestInfo grid_htinfo = HitTest(new Point(e.X,e.Y));

			// Swallowing the mouse-down on a resize area keeps column widths fixed.
			if(grid_htinfo.Type == DataGrid.HitTestType.ColumnResize)
			{
				return;
			}
			base.OnMouseDown( e );
		}

		/// <summary>
		/// Call this method to update the underlying styles of the cells
		/// </summary>
		public void UpdateGridStyles()
		{
			base.UpdateStyles();
		}



		/// <summary>
		/// This function scrolls the grid to the appropriate row
		/// </summary>
		/// <param name="Row">Row to scroll to</param>
		public void ScrollToRow( int Row )
		{
			// With no data source there are no rows to scroll; the row is passed as the new scroll
			// position.
			if( base.DataSource != null )
				GridVScrolled( this, new ScrollEventArgs( ScrollEventType.LargeIncrement, Row ) );
		}


		/// <summary>
		/// Override for an OnPaint event that catches any errors
		/// 
		/// </summary>
		/// <param name="e">Paint Arguments</param>
		protected override void OnPaint(PaintEventArgs e)
		{
			// Paint errors are logged rather than thrown, so a bad row does not stop the grid from
			// painting.
			try
			{
				base.OnPaint(e);
			}
			catch (Exception ex)
			{
				CKT_ErrorObject.AddError(KT_ErrorSeverity.ID_EXCEPTION, ex.Message, "Painting Datgrid");
			}
		}
	}
}
