/*
 * Renders one clickable icon in a vertical icon strip, placed from its index and from the owning
 * panel's margin and spacing. The constructor wires the hover handlers and the caller's click
 * handler. Moving the pointer onto the icon raises it by one pixel with a light border, and
 * leaving puts it back. Dispose detaches the stored click handler. CKT_RowTag pairs a navigation
 * panel with an index as a small value type.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace RenreVio.Controls.FastNavBar
{
    public class CKT_PanelIcon : PictureBox
    {
        private Int32 m_Index;
        private CKT_IconPanel m_IconPanel;
        private EventHandler m_onClickEvent = null;
        private Color m_bckgColor;
        private bool m_bMouseEnter = false;

        /// <summary>
        /// Centres the icon across the width of m_IconPanel.FastNav and stacks it by index. For
        /// example, a width of 100, a 32-pixel image, Margin 8, IconSpacing 40 and Index 2 give a
        /// Location of (34, 88). Parent must be non-null before this runs.
        /// </summary>
        public CKT_PanelIcon(CKT_IconPanel Parent, Image Image, Int32 Index, EventHandler onClickEvent)
		{
			InitializeComponent();
			m_Index = Index;
            m_IconPanel = Parent;
            base.Image = Image;
            Visible = true;
            Location = new Point(m_IconPanel.FastNav.Size.Width / 2 - Image.Size.Width / 2, m_IconPanel.Margin + m_Index * m_IconPanel.IconSpacing);
            Size = Image.Size;
            Tag = this;
            // The handler is kept so that Dispose can unsubscribe the same delegate.
            m_onClickEvent = onClickEvent;
            Click += m_onClickEvent;
            m_bckgColor = BackColor;
        }

        protected override void Dispose(bool disposing) 
        {
            try 
            {
                // If disposing equals true, dispose all managed 
                // and unmanaged resources. 
                if(disposing) 
                {
                    Tag = null;
                    Image = null;
                    Click -= m_onClickEvent;
                    m_onClickEvent = null;
                }
                base.Dispose(disposing);
                GC.SuppressFinalize(this);
            }
            catch(Exception ex) 
            {
                // Errors during disposal are logged here and not rethrown.
                CKT_ErrorObject.AddError(KT_ErrorSeverity.ID_EXCEPTION, ex.Message, "Error Disposing PanalIcon");
            }
        }

        // Properties
        public Int32 Index
        {
            set { m_Index = value; }
            get { return m_Index; }
        }

        public CKT_IconPanel IconPanel
        {
            set { m_IconPanel = value; }
            get { return m_IconPanel; }
        }

        private void InitializeComponent()
        {
            MouseEnter += new System.EventHandler(this.CKT_PanelIcon_MouseEnter);
            MouseMove += new System.Windows.Forms.MouseEventHandler(this.CKT_PanelIcon_MouseMove);
            MouseLeave += new System.EventHandler(this.CKT_PanelIcon_MouseLeave);
        }

        private void CKT_PanelIcon_MouseEnter(object sender, System.EventArgs e)
        {
        }

        private void CKT_PanelIcon_MouseLeave(object sender, System.EventArgs e)
        {
            // Undoes the shift only if MouseMove applied it, so Location returns to the position
            // set in the constructor.
            if (m_bMouseEnter)
            {
                BackColor = m_bckgColor;
                BorderStyle = BorderStyle.None;
                Location += new Size(1, 1);
                m_bMouseEnter = false;
            }
        }

        private void CKT_PanelIcon_MouseMove(object sender, System.Windows.Forms.MouseEventArgs args)
        {
            // The highlight starts only while the pointer is more than two pixels from the right
            // and bottom edges. The flag stops the one-pixel up-left shift from being applied
            // twice.
            if (args.X < Size.Width-2)
            {
                if (args.Y < Size.Height-2)
                {
                    if (!m_bMouseEnter)
                    {
                        BackColor = Color.LightCyan;
                        BorderStyle = BorderStyle.FixedSingle;
                        Location -= new Size(1, 1);
                        m_bMouseEnter = true;
                    }
                }
            }
        }
    }

    internal struct CKT_RowTag
    {
        private CKT_FastNavPanel m_FastNav;
        private Int32 m_Index;

        public CKT_RowTag(CKT_FastNavPanel FastNav, Int32 index)
        {
            m_FastNav = FastNav;
            m_Index = index;
        }

        public CKT_FastNavPanel FastNav
        {
            set { m_FastNav = value; }
            get { return m_FastNav; }
        }

        public Int32 Index
        {
            set { m_Index = value; }
            get { return m_Index; }
        }
    }
}
