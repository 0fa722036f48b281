using System.Drawing;
using System.Windows.Forms;

namespace RenreVio.Controls.DataGrids
{
	/// <summary>
	/// Summary description for CKT_DataGridNoEditBoolColumn.
	/// </summary>
	public class CKT_DataGridNoEditBoolColumn : DataGridBoolColumn
	{
		public CKT_DataGridNoEditBoolColumn() : base()
		{
		}

		/// <summary>
		/// The empty override suppresses the base column's edit behaviour, so the value is shown
		/// but not changed through the grid.
		/// </summary>
		protected override void Edit(CurrencyManager source, int rowNum, Rectangle bounds, bool readOnly, string instantText, bool cellIsVisible)
		{
			// do nothing - prevent edit
		}
	}
}
