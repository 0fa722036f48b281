using System;
using System.Drawing;
using System.Windows.Forms;

namespace RenreVio.Controls.FastNavBar
{
	/// <summary>
	/// Panel holding a band button and its content.
	/// </summary>
	internal class CKT_BandPanel : System.Windows.Forms.Panel
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="CKT_BandPanel"/> class.
		/// </summary>
		internal CKT_BandPanel(string caption, CKT_ContentPanel content, CKT_RowTag bti, Color ButtonColour, Color TextColour)
		{
			// create new button
			CKT_BandButton button = new CKT_BandButton (caption, bti, ButtonColour, TextColour);

			// add controls
			Controls.Add(button);

			// The order matters: RecalcLayout treats Controls[0] as the button and Controls[1] as
			// the content, so nothing may be inserted before these two.
			Controls.Add(content);

			// add event handler
			button.Click += new EventHandler(bandButton_Click);

			// improved drawing
			this.SetStyle(ControlStyles.AllPaintingInWmPaint |
				ControlStyles.DoubleBuffer |
				ControlStyles.ResizeRedraw |
				ControlStyles.UserPaint, true);
		}

		/// <summary>
		/// release paint objects
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			try
			{
				// Child controls are disposed by the base Panel. Exceptions are logged rather than
				// thrown.
				base.Dispose(disposing);
				// Take yourself off the Finalization queue 
				// to prevent finalization code for this object
				// from executing a second time.
				GC.SuppressFinalize( this );
			}
			catch ( Exception e )
			{
				CKT_ErrorObject.AddError( KT_ErrorSeverity.ID_EXCEPTION, e.Message, "Error Disposing BandPanel" );
			}
		}

		/// <summary>
		/// handles button clicked
		/// </summary>
		private void bandButton_Click(object sender, EventArgs e)
		{
			// locally defined
		}
	}
}
