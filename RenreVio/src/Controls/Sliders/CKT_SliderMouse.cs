using System;
using System.Drawing;
using System.Windows.Forms;

namespace RenreVio.Controls.Sliders
{
	/// <summary>
	/// The slider's mouse handling: a left-button drag moves the value one click for every
	/// FudgeFactor pixels, along the slider's direction; the right button offers Reset.
	/// </summary>
	public partial class CKT_Slider
	{
		private void CKT_Slider_MouseDown(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			this.Focus();
			if (MouseButtons.Left == e.Button)
			{
				m_bMouseIsDown = true;
				m_MouseDownStart = new Point(e.X, e.Y);
				m_InitialValue = m_ClickValue;
				Cursor.Current = Cursors.Hand;
			}
			else if (MouseButtons.Right == e.Button)
			{
				if (null == m_miReset)
				{
					m_miReset = new MenuItem("Reset", new EventHandler(ResetAll_Click));
					m_PopUpMenu.MenuItems.Add(m_miReset);
				}
				m_PopUpMenu.Show(this, new Point(e.X, e.Y));
			}
		}

		/// <summary>
		/// Moving up raises the value.
		/// </summary>
		private void CKT_Slider_MouseMoveUpDown(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			if (m_bMouseIsDown)
			{
				DragTo(m_InitialValue + (m_MouseDownStart.Y - e.Y) / m_fudgeFactor);
			}
		}

		/// <summary>
		/// Moving right raises the value.
		/// </summary>
		private void CKT_Slider_MouseMoveLeftRight(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			if (m_bMouseIsDown)
			{
				DragTo(m_InitialValue + (e.X - m_MouseDownStart.X) / m_fudgeFactor);
			}
		}

		/// <summary>
		/// Takes the value the drag has reached, clamped to 0 to MaxNumberofClicks-1, and tells
		/// the listeners when it changed.
		/// </summary>
		private void DragTo(int NewValue)
		{
			NewValue = Math.Max(0, Math.Min(m_MaxNumberofClicks - 1, NewValue));
			if (NewValue != m_ClickValue)
			{
				m_ClickValue = NewValue;
				CalculatePercentage();
				FireValueChangedEvent();
				this.Invalidate();
			}
		}
	}
}
