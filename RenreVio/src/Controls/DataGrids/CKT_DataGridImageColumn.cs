/*
 * Draws each grid cell as an image instead of text. The image is picked from the supplied image
 * list by index, and the caller's delegate gives that index for each row number. Editing is
 * blocked.
 */
using System.Drawing;
using System.Windows.Forms;
using System.Drawing.Design;

namespace RenreVio.Controls.DataGrids
{
	/// <summary>
	/// Summary description for CKT_DataGridImageColumn.
	/// </summary>
	public class CKT_DataGridImageColumn : DataGridTextBoxColumn
	{
		private System.Windows.Forms.ImageList m_icons = null;
		/// <summary>
		/// Called with the row number during each paint. Returns an index into m_icons.
		/// </summary>
		private DelegateGetImageIndexForRow m_getIconIndex = null;

		public CKT_DataGridImageColumn( System.Windows.Forms.ImageList Icons, DelegateGetImageIndexForRow getIconIndex )
		{
			m_icons = Icons;
			m_getIconIndex = getIconIndex;
		}

		protected override void Dispose(bool disposing)
		{
			m_icons = null;
			m_getIconIndex = null;
 
			base.Dispose (disposing);
		}

		/// <summary>
		/// Left empty so clicking a cell never opens the inherited text box editor.
		/// </summary>
		protected override void Edit(CurrencyManager source, int rowNum, Rectangle bounds, bool readOnly, string instantText, bool cellIsVisible)
		{
			// do nothing
		}
        
		protected override void Paint(Graphics g, Rectangle bounds, CurrencyManager source, int rowNum, Brush backBrush, Brush foreBrush, bool alignToRight)
		{
			// Once the image list is cleared, only the background is drawn. Any failure while
			// drawing is caught and ignored, such as an index outside the list. The cell then
			// keeps just its filled background.
			try
			{
				// back
				g.FillRectangle(backBrush, bounds);
				
				// image 
				if (m_icons != null)
				{
					// draw image
					g.DrawImage (m_icons.Images[m_getIconIndex(rowNum)], bounds);
				}
			}
			catch {}
		}

	}
}
