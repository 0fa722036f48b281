using System;
using System.Drawing;
using System.Windows.Forms;

namespace RenreVio.Controls.FastNavBar
{
	/// <summary>
	/// Content panel displaying captioned icons.
	/// </summary>
	public class CKT_IconPanel : CKT_ContentPanel
	{
		/// <summary>distance between icon centres</summary>
		protected int m_IconSpacing = 57;
		/// <summary>top margin</summary>
		protected int m_Margin = 10;

		/// <summary>
		/// Initializes a new instance of the <see cref="CKT_IconPanel"/> class.
		/// </summary>
		public CKT_IconPanel()
		{

			// AutoScroll lets icons placed below the visible height be reached.
			this.BackColor = System.Drawing.Color.LightBlue;
			this.AutoScroll = true;
		}

		/// <summary>
		/// release all attatched event handlers to the labels
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			try
			{
				if (disposing)
				{
					// Only labels whose Tag holds an EventHandler get their click handler removed.
					foreach (Control control in Controls)
					{
						Label label = control as Label;
						EventHandler handler = (label != null) ? label.Tag as EventHandler : null;
						if (handler != null)
						{
							// remove the event handler
							label.Click -= handler;
						}
					}
				}

				base.Dispose(disposing);
				// Take yourself off the Finalization queue 
				// to prevent finalization code for this object
				// from executing a second time.
				GC.SuppressFinalize( this );
			}
			catch ( Exception e )
			{
				CKT_ErrorObject.AddError( KT_ErrorSeverity.ID_EXCEPTION, e.Message, "Error Disposing IconPanal" );
			}
		}


		/// <summary>Distance between icons</summary>
		public int IconSpacing
		{
			get
			{
				return m_IconSpacing;
			}
		}

		/// <summary>Top Margin</summary>
		public int Margin
		{
			get
			{
				return m_Margin;
			}
		}


		/// <summary>
		/// Adds an icon to this panel. The icon is associated with a caption as well as an image.
		/// </summary>
		/// <param name="Caption">The caption displayed below the icon</param>
		/// <param name="Image">The icon which is displayed on the panel</param>
		/// <param name="onClickEvent">Event delegate associated with the icon</param>
		public void AddIcon(string Caption, Image Image, System.EventHandler onClickEvent)
		{
	
			// Each icon adds two controls, the icon and its caption, so half the count is the next
			// index. For example, three icons means six controls and index 3. This holds only if
			// nothing else is added to the panel.
			int IconCount = Controls.Count/2;			// calculate the index of the icon

			// create a new icon and add it to the panel
			CKT_PanelIcon icon = new CKT_PanelIcon(this, Image, IconCount, onClickEvent);
		
			this.Controls.Add(icon);

			// create/add caption
			Label caption = new Label();
			caption.Text = Caption;
			caption.Visible = true;
			// The caption sits just under its image. For a 32 px image at index 2: 10 + 32 + 2 ×
			// 57 = 156.
			caption.Location = new Point(0, m_Margin + Image.Size.Height + (IconCount * m_IconSpacing));
			// Width is taken from the panel when the icon is added and is not updated on resize.
			caption.Size = new System.Drawing.Size(this.Size.Width, 15);
			caption.TextAlign = ContentAlignment.TopCenter;

			// use same event handler as icon
			caption.Click += onClickEvent;
			caption.Tag = onClickEvent;
			this.Controls.Add (caption);
		}
	}
}
