using System;
using System.Drawing;
using System.Windows.Forms;
using System.Data;

namespace RenveNia.CommsManager
{
    // grid column based on DataGridTextBoxColumn
    public class CKT_CommsManagerGridColumn : DataGridTextBoxColumn
    {
        /// <summary>
        /// Remembers the row this column last selected so the next edit can unselect it; -1 means
        /// none.
        /// </summary>
        private int SelectedRow = -1;

        public CKT_CommsManagerGridColumn()
            : base()
        {
        }

        protected override void Edit(CurrencyManager source, int rowNum, Rectangle bounds, bool readOnly, string instantText, bool cellIsVisible)
        {
            try
            {
                // Any row still in the list, the last one included, is unselected here.
                if ((SelectedRow > -1) && (SelectedRow < source.List.Count))
                {
                    this.DataGridTableStyle.DataGrid.UnSelect(SelectedRow);
                }
            }
#pragma warning disable 168
            catch (Exception ex) //just in case selected row is no longer valid
#pragma warning restore 168
            {
                // Unselect can throw if the list shrank since the row was stored; forget the stale
                // index and carry on.
                SelectedRow = -1;
            }
            finally
            {
                // Runs even after a failure, so the row being edited always becomes the single
                // selected row.
                SelectedRow = rowNum;
                this.DataGridTableStyle.DataGrid.Select(SelectedRow);  
            }
        }

        public int SelectedRowIndex
        {
            get
            {
                return SelectedRow;
            }
            set
            {
                SelectedRow = value;
            }
        }
    }
}
