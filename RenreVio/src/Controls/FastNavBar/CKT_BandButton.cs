using System;
using System.Diagnostics;
using System.Drawing;
using System.Windows.Forms;

namespace RenreVio.Controls.FastNavBar
{
	/// <summary>
	/// CKT_BandButton implements the buttons used by the CKT_FastNavPanel
	/// </summary>
	public class CKT_BandButton : System.Windows.Forms.Button
	{
		/// <summary>
		/// Created by AddBand with the owning nav panel and this band's position among its
		/// controls. The index is fixed at creation.
		/// </summary>
		private CKT_RowTag m_RowTag;

		/// <summary>
		/// Initializes a new instance of the <see cref="CKT_BandButton"/> class.
		/// </summary>
		internal CKT_BandButton(string caption, CKT_RowTag RowTag, Color ButtonColour, Color TextColour)
		{
			// this call is required by the Windows Form Designer.
			InitializeComponent();

			// improved drawing
			this.SetStyle(ControlStyles.AllPaintingInWmPaint |
				ControlStyles.DoubleBuffer |
				ControlStyles.ResizeRedraw |
				ControlStyles.UserPaint, true);

			BackColor = ButtonColour;
			m_RowTag = RowTag;
			Text = caption; 
			ForeColor = TextColour;
		}
		
		/// <summary>
		/// release the paint objects
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			// Any exception during disposal is logged rather than rethrown, so disposing a parent
			// can continue.
			try
			{
				base.Dispose(disposing);

				// Take yourself off the Finalization queue 
				// to prevent finalization code for this object
				// from executing a second time.
				GC.SuppressFinalize( this );
			}
			catch ( Exception e )
			{
				CKT_ErrorObject.AddError( KT_ErrorSeverity.ID_EXCEPTION, e.Message, "Error Disposing BandButton" );
			}
		}
		
		private void InitializeComponent()
		{
			// Process, occurs when the button is clicked
			this.Click += new EventHandler(this.CKT_BandButton_Click);
		}


		/// <summary>
		/// Selects the band this button belongs to.
		/// </summary>
		private void CKT_BandButton_Click(object sender, EventArgs e)
		{
			// Selection goes through the nav panel, so all bands are laid out again and
			// OnBandPanelClick is raised.
			m_RowTag.FastNav.SelectBand(m_RowTag.Index);
		}
	}
}
