/*
 * Draws a list box whose rows alternate between two background colours, with a separate colour and
 * white text for the selected row. The arrow keys and the mouse wheel move the selection one row
 * at a time. Pushing past the first or last row raises OnColouredListBox_OffTopOfList or
 * OnColouredListBox_OffBottomOfList instead. WndProc blocks background erasing, so only owner
 * drawing paints the rows.
 */
using System;
using System.Drawing;
using System.Runtime.InteropServices;
using System.ComponentModel;
using System.Windows.Forms;

namespace RenreVio.Controls.ListBoxes
{
	public class CKT_ColouredListbox : System.Windows.Forms.ListBox
	{
        #region Scrolling

        private const int SB_LINEUP = 0;
        private const int SB_LINELEFT = 0;
        private const int SB_LINEDOWN = 1;
        private const int WM_ERASEBKGND = 0x0014;
        private const int WM_MOUSEWHEEL = 0x020A;
        private const int WM_VSCROLL = 0x115;
        private const int WM_KEYDOWN = 0x0100;


        [DllImport("user32.dll", EntryPoint = "SendMessage", CharSet = CharSet.Auto)]
        static extern int SendMessage(IntPtr hWnd, int wMsg, IntPtr wParam, IntPtr lParam);
        #endregion

        public event ColouredListBox_OffBottomOfList OnColouredListBox_OffBottomOfList;
        public event ColouredListBox_OffTopOfList OnColouredListBox_OffTopOfList;

        private System.ComponentModel.Container components = null;
		private Color m_OddColour = Color.Ivory;
		private Color m_EvenColour = Color.LightSeaGreen;
		private Color m_SelectedColour = Color.DarkBlue;
        /// <summary>
        /// Initialised true and not changed in this class, so WM_ERASEBKGND never reaches the base
        /// control.
        /// </summary>
        private bool m_BlockEraseBackGnd = true;

        public CKT_ColouredListbox()
		{
			InitializeComponent();
			// Owner drawing sends every row through OnMeasureItem and OnDrawItem.
			this.DrawMode = DrawMode.OwnerDrawVariable;
		}

        protected override void Dispose( bool disposing )
		{
			if( disposing && (components != null) )
			{
				components.Dispose();
			}
			base.Dispose( disposing );
			GC.SuppressFinalize(this);
		}
		public Color OddColour
		{
			set	{ m_OddColour = value; }
			get {return m_OddColour;}
		}
		public Color EvenColour
		{
			set	{ m_EvenColour = value; }
			get {return m_EvenColour;}
		}
		public Color SelectedColour
		{
			set	{ m_SelectedColour = value; }
			get {return m_SelectedColour;}
  		}

	#region Component Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			components = new System.ComponentModel.Container();
		}
	#endregion
		protected override void OnDrawItem(DrawItemEventArgs e)
		{
			// NoMatches marks a draw request with no item behind it, and nothing is painted then.
			if(ListBox.NoMatches != e.Index)
			{
				if(DrawItemState.Selected == (e.State & DrawItemState.Selected))
				{
					using ( Brush brush = new SolidBrush(m_SelectedColour) )
					{
						// The fill runs from x = 0 over the full control Width so the colour band
						// covers the whole row. The text is then drawn inside e.Bounds.
						e.Graphics.FillRectangle(brush, 0, e.Bounds.Top, Width, e.Bounds.Height);
					}

                    using ( Font font = new Font(FontFamily.GenericSansSerif, 12) )
                    using ( Brush textBrush = new SolidBrush(Color.WhiteSmoke) )
                    {
                        e.Graphics.DrawString(Items[e.Index].ToString(), font, textBrush, (RectangleF)e.Bounds);
                    }
                }
				else
				{
                    int RemainderOfContainingDivide;
                    // Only the remainder matters: rows 0, 2, 4 use m_OddColour, and rows 1, 3, 5
                    // use m_EvenColour.
                    int Quotient = Math.DivRem(e.Index, 2, out RemainderOfContainingDivide);

					if(0 == RemainderOfContainingDivide)
					{
						Brush brush = new SolidBrush(m_OddColour);
							try
							{
								e.Graphics.FillRectangle(brush, 0, e.Bounds.Top, Width, e.Bounds.Height);
							}
							finally
							{
								if(null != brush)
									brush.Dispose();
							}

						using ( Font font = new Font(FontFamily.GenericSansSerif, 12) )
						using ( Brush textBrush = new SolidBrush(ForeColor) )
						{
							e.Graphics.DrawString(Items[e.Index].ToString(), font, textBrush, (RectangleF)e.Bounds);
						}
					}
					else
					{
						Brush brush = new SolidBrush(m_EvenColour);
							try
							{
								e.Graphics.FillRectangle(brush, 0, e.Bounds.Top, Width, e.Bounds.Height);
							}
							finally
							{
								if(null != brush)
									brush.Dispose();
							}

						using ( Font font = new Font(FontFamily.GenericSansSerif, 12) )
						using ( Brush textBrush = new SolidBrush(ForeColor) )
						{
							e.Graphics.DrawString(Items[e.Index].ToString(), font, textBrush, (RectangleF)e.Bounds);
						}
					}
				}
			}
		}

		protected override void OnMeasureItem(MeasureItemEventArgs e)
		{
			// Every row gets the control's ItemHeight, which keeps rows uniform under variable
			// owner draw.
			e.ItemHeight = ItemHeight;
        }

        /// <summary>
        /// Takes the low 16 bits of the parameter as X and the high 16 bits as Y, both signed. From
        /// a WM_MOUSEWHEEL WParam, Y is the wheel delta. Reading bytes 0 and 2 relies on a
        /// little-endian byte order.
        /// </summary>
        void GetXY(IntPtr Param, out int X, out int Y)
        {
            int value = unchecked((int)Param.ToInt64());
            byte[] bytes = BitConverter.GetBytes(value);
            X = BitConverter.ToInt16(bytes, 0); ;
            Y = BitConverter.ToInt16(bytes, 2);
        }

        protected override void WndProc(ref Message m)
        {
            switch (m.Msg)
            {
                // Returning before base.WndProc swallows the message, so the default background
                // erase does not run.
                case WM_ERASEBKGND: if (m_BlockEraseBackGnd) return; break;
                case WM_MOUSEWHEEL:
                    int X;
                    int Y;
                    GetXY(m.WParam, out X, out Y);
                    // A positive delta moves up a row, and zero or negative moves down. At index 0
                    // the off-top event fires instead. With no selection (-1), scrolling up does
                    // nothing.
                    if (0<Y)
                    {
                        if (SelectedIndex == 0)
                        {
                            if (OnColouredListBox_OffTopOfList != null)
                                OnColouredListBox_OffTopOfList();
                        }
                        else if (0 < SelectedIndex) SelectedIndex -= 1;
                    }
                    else
                    {
                        if (Items.Count - 1 > SelectedIndex) SelectedIndex += 1;
                        else
                        {
                            // Reached at the last row, or on an empty list where both sides are
                            // -1. The index is reset to its end value before the off-bottom event.
                            SelectedIndex = Items.Count - 1;
                            if (OnColouredListBox_OffBottomOfList != null)
                                OnColouredListBox_OffBottomOfList();
                        }
                    }
                    // The message is handled fully here, so the base list box does not also
                    // scroll.
                    return;
            }
            base.WndProc(ref m);
        }

        /// <summary>
        /// Up/Left and Down/Right step the selection by one, with the same end-of-list events as
        /// the wheel. Returning true stops the base control from moving the selection a second
        /// time. Any other key goes to the base handler.
        /// </summary>
        protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
        {
            if (Keys.Up == keyData || Keys.Left == keyData)
            {
                if (SelectedIndex == 0)
                {
                    if (OnColouredListBox_OffTopOfList != null)
                        OnColouredListBox_OffTopOfList();
                }
                else if (0<SelectedIndex)
                    SelectedIndex -= 1;
                return true;
            }
            else if (Keys.Down == keyData || Keys.Right == keyData)
            {
                if (Items.Count - 1 > SelectedIndex) SelectedIndex += 1;
                else
                {
                    SelectedIndex = Items.Count - 1;
                    if (OnColouredListBox_OffBottomOfList != null)
                        OnColouredListBox_OffBottomOfList();
                }
                return true;
            }
            return base.ProcessCmdKey(ref msg, keyData);
        }
    }
}
