using System;
using System.Drawing;
using System.Windows.Forms;
using RenreVio.UtilityClasses;

namespace RenreVio.Controls.Rotaries
{
	/// <summary>
	/// The pot's construction and mouse handling: a left-button drag moves the value one click for
	/// every FudgeFactor pixels along the pot's direction, a click on a ROTATE pot turns it to the
	/// clicked angle, and the right button offers Reset on a resettable pot.
	/// </summary>
	public partial class CKT_RotaryPot
	{
		public CKT_RotaryPot()
		{
			InitializeComponent();
			this.SetStyle(ControlStyles.UserPaint | ControlStyles.SupportsTransparentBackColor | ControlStyles.AllPaintingInWmPaint | ControlStyles.DoubleBuffer, true);
			m_FreezePainting = new CKT_FreezePaintingHelper(this);
			m_MaxNumberofClicks = 2;
			m_fudgeFactor = 1;
			m_LargeIncrement = 5;
			m_LargestIncrement = 10;
			m_bAllowKeysToBeUsed = true;
			m_bResettable = true;
			m_pKnob = new Point(base.Width / 2, base.Height / 2);
			base.GotFocus += new EventHandler(CKT_RotaryPot_GotLostFocus);
			base.LostFocus += new EventHandler(CKT_RotaryPot_GotLostFocus);
			base.GotFocus += new EventHandler(CKT_RotaryPot_GotFocus);
		}

		private void CKT_RotaryPot_MouseDown(object sender, MouseEventArgs e)
		{
			this.Focus();
			if (MouseButtons.Left == e.Button)
			{
				m_bMouseIsDown = true;
				m_ActualMouseDownStart = Cursor.Position;
				m_MouseDownStart = new Point(e.X, e.Y);
				m_InitialValue = m_ClickValue;
				if (ROTARYPOT_ROTATION_ID.ROTATE == m_KnobDirection)
				{
					// The angle is measured clockwise from straight down, round the knob centre.
					double angle = Math.Atan2(m_pKnob.X - e.X, e.Y - m_pKnob.Y);
					if (0 > angle)
					{
						angle += 2 * PI;
					}
					DragTo((int)Math.Round(angle / (2 * PI) * (m_MaxNumberofClicks - 1)));
				}
			}
			else if (MouseButtons.Right == e.Button && m_bResettable)
			{
				if (null == m_miReset)
				{
					m_miReset = new MenuItem(this.Text, new EventHandler(ResetAll_Click));
					m_PopUpMenu.MenuItems.Add(m_miReset);
				}
				m_PopUpMenu.Show(this, new Point(e.X, e.Y));
			}
		}

		/// <summary>
		/// Moving up raises the value.
		/// </summary>
		private void CKT_RotaryPot_MouseMoveUpDown(object sender, MouseEventArgs e)
		{
			if (m_bMouseIsDown)
			{
				DragTo(m_InitialValue + (m_MouseDownStart.Y - e.Y) / m_fudgeFactor);
			}
		}

		/// <summary>
		/// Moving right raises the value.
		/// </summary>
		private void CKT_RotaryPot_MouseMoveLeftRight(object sender, MouseEventArgs e)
		{
			if (m_bMouseIsDown)
			{
				DragTo(m_InitialValue + (e.X - m_MouseDownStart.X) / m_fudgeFactor);
			}
		}

		/// <summary>
		/// Takes the value the mouse has reached, clamped to 0 to MaxNumberofClicks-1, and raises
		/// the events in the order the keys do, the amount being the change, as the keys give it.
		/// </summary>
		private void DragTo(int NewValue)
		{
			NewValue = Math.Max(0, Math.Min(m_MaxNumberofClicks - 1, NewValue));
			if (NewValue != m_ClickValue)
			{
				int clicks = NewValue - m_ClickValue;
				m_ClickValue = NewValue;
				m_Angle = (int)(((float)m_ClickValue / (m_MaxNumberofClicks - 1)) * m_MaxAngle);
				if (OnPotValueChanged != null) OnPotValueChanged(m_ClickValue);
				if (OnIndexedPotValueChanged != null) OnIndexedPotValueChanged(m_PotIndex, m_ClickValue);
				if (OnPotValueChangedAmount != null) OnPotValueChangedAmount(clicks);
				if (OnIndexedPotValueChangedAmount != null) OnIndexedPotValueChangedAmount(m_PotIndex, clicks);
				this.Invalidate();
			}
		}
	}
}
