using System;
using System.Windows.Forms;
using System.Drawing;

namespace RenreVio.Controls.FastNavBar
{
	/// <summary>
	/// Navigation panel made of bands, each with a button and a content panel. Only the selected band shows its content.
	/// </summary>
	public class CKT_FastNavPanel : CKT_ContentPanel
	{
		#region Event/delegate declarations

		public delegate void BandPanelClick(int Index);

		public event BandPanelClick OnBandPanelClick;

		#endregion

		/// <summary>
		/// Height of every band button, and so of every collapsed band.
		/// </summary>
		private int m_ButtonHeight = 21;

		private int m_SelectedBand = 0;

		/// <summary>
		/// Free space for the selected band's content, recomputed on every RecalcLayout.
		/// </summary>
		private int m_SelectedBandHeight = 0;

		public CKT_FastNavPanel()
		{
			this.AutoScroll = false;
			this.VScroll = false;
			this.HScroll = false;

			// improved drawing
			this.SetStyle(ControlStyles.AllPaintingInWmPaint |
				ControlStyles.DoubleBuffer |
				ControlStyles.ResizeRedraw |
				ControlStyles.UserPaint, true);
		}

		/// <summary>
		/// Height of the button control
		/// </summary>
		public int ButtonHeight
		{
			get
			{
				return m_ButtonHeight;
			}
			set
			{
				// Setting this lays out all bands again at once.
				m_ButtonHeight = value;
				RedrawBands();
			}
		}

		protected override void Dispose( bool disposing )
		{
			try
			{
				// Undoes the subscription made in Initialize. This works only while Parent is the
				// same control that Initialize subscribed to.
				if (Parent != null) Parent.SizeChanged -= new EventHandler(SizeChangedEvent);
				base.Dispose(disposing);
				// Take yourself off the Finalization queue 
				// to prevent finalization code for this object
				// from executing a second time.
				GC.SuppressFinalize( this );
			}
			catch (Exception e)
			{ 
				CKT_ErrorObject.AddError( KT_ErrorSeverity.ID_EXCEPTION, e.Message, "Error Disposing FastNavPanel");
			}
		}

		/// <summary>
		/// Selected Band property
		/// </summary>
		public int SelectedBand
		{
			get
			{
				return m_SelectedBand;
			}
			set
			{
				this.SelectBand(value);
			}
		}

		/// <summary>
		/// Call after the panel has been added to its parent. Before that Parent is null and no
		/// resize tracking is set up. Each call adds another subscription.
		/// </summary>
		public void Initialize()
		{
			if (Parent != null) Parent.SizeChanged += new EventHandler(SizeChangedEvent);
		}

		/// <summary>
		/// Adds a band to the navigation panel. The band is associated with a caption which is used in the button.
		/// </summary>
		public void AddBand(string caption, CKT_ContentPanel content, Color ButtonColour, Color TextColour)
		{
			// A band's index is Controls.Count before it is added, so indices 0 to n-1 match
			// positions in Controls. RedrawBands casts every child to CKT_BandPanel, so no other
			// controls may be added here.
			this.AutoScroll = false;

			// assotiate this fastnavpanel with the new content
			content.FastNav = this;

			// get number of controls currently in the panel
			int count = Controls.Count;

			// create a panel to house the button and content
			CKT_BandPanel panel = new CKT_BandPanel(caption, content,  new CKT_RowTag(this, count), ButtonColour, TextColour );

			// add the panel
			Controls.Add(panel);

			// set layout of every band, as the new one takes space from the others
			RedrawBands();
		}

		/// <summary>
		/// Selects the band at the given index and notifies listeners.
		/// </summary>
		/// <param name="index">Index of the band to select</param>
		public void SelectBand(int index)
		{
			// hide/show required controls
			m_SelectedBand = index;
			// There is no range check. The event is raised even when the index is already
			// selected.
			RedrawBands();
			
			// notify parent
			if (OnBandPanelClick != null)
			{
				OnBandPanelClick(index);
			}
		}

		private void RedrawBands()
		{
			// iterate through bands recalculating sizes
			for (int i= 0; i < Controls.Count; i++)
			{
				// recalc the layout
				RecalcLayout((CKT_BandPanel)Controls[i], i);
			}
		}

		/// <summary>
		/// Example: with a client height of 300, three bands, button height 21 and band 1 selected,
		/// the free space is 300 - 63 = 237. Band 0 sits at y 0 with height 21, band 1 at y 21 with
		/// height 258, and band 2 at y 42 + 237 = 279 with height 21.
		/// </summary>
		private void RecalcLayout(CKT_BandPanel bandPanel, int index)
		{
			// calculate guide size for selected band button
			m_SelectedBandHeight = ClientRectangle.Height - (Controls.Count * m_ButtonHeight);

			// recalculate its position and size
			int y = 0;
			// Bands up to the selected one stack from the top. Later bands are pushed down by the
			// selected band's free space.
			if (index <= m_SelectedBand)
				y = m_ButtonHeight * index;
			else
				y = (m_ButtonHeight * index) + m_SelectedBandHeight;

			// recalculate its height
			int height = 0;
			if (m_SelectedBand == index)
				height = m_SelectedBandHeight + m_ButtonHeight;
			else
				height = m_ButtonHeight;

			// set the new dimensions
			bandPanel.Location = new System.Drawing.Point(0, y);
			bandPanel.Size = new System.Drawing.Size(ClientRectangle.Width, height);

			// set sub object locations/sizes
			bandPanel.Controls[0].Location = new Point(0, 0);
			bandPanel.Controls[0].Size = new Size (ClientRectangle.Width, m_ButtonHeight);

			// In collapsed bands the content starts at ButtonHeight, outside the band panel's
			// height. It is clipped from view, which is how only the selected band shows content.
			bandPanel.Controls[1].Location = new Point(0, m_ButtonHeight );
			bandPanel.Controls[1].Size = new Size (ClientRectangle.Width - 2, height - 8);

		}

		private void SizeChangedEvent(object sender, EventArgs e)
		{
			// Only the height follows the parent's client area. The width is left unchanged.
			Size = new Size(Size.Width, ((Control)sender).ClientRectangle.Size.Height);
			RedrawBands();
		}

	}
}
