using System.Drawing;
using System.Windows.Forms;
using System.Drawing.Design;

namespace RenreVio.Controls.DataGrids
{
	/// <summary>
	/// Eliminates edit when over a particular column :-)
	/// </summary>
	public class CKT_DataGridColumn_NoEditTextBox : DataGridTextBoxColumn
	{

		public CKT_DataGridColumn_NoEditTextBox()
		{
		}

		/// <summary>
		/// With no edit control ever opened, cells in this column only display their text.
		/// </summary>
		protected override void Edit(CurrencyManager source, int rowNum, Rectangle bounds, bool readOnly, string instantText, bool cellIsVisible)
		{
			// do nothing
		}
	}
}
