/*
 * A TextBox that filters each typed character through a replaceable regular expression and rejects
 * '.' and ',' outright. It also consumes Enter to raise its own event and can force upper case.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using System.Text.RegularExpressions;

namespace RenreVio.Controls.TextBoxes
{
	[ToolboxBitmap(typeof(RenreVio.Controls.TextBoxes.CKT_AlphaNumericSpecialTextBox))]
	[ToolboxItem(true)]
	public class CKT_AlphaNumericSpecialTextBox : TextBox
	{
		public delegate void EnterKeyPressed (object sender);

		public CKT_AlphaNumericSpecialTextBox()
		{
			this.InitializeComponent();
		}


		public event EnterKeyPressed OnEnterKeyPressed;

		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				m_AllowedChars = null;
			}
			base.Dispose( disposing );
			GC.SuppressFinalize(this);
		}
		private void InitializeComponent()
		{
			this.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.CKT_AlphaNumericSpecialTextBox_KeyPress);
		}

		public Regex CharacterMatch
		{
			set {this.m_AllowedChars = value;}
		}

		public string CharacterMatchStringVersion
		{
			set {this.m_AllowedChars = new Regex (value);}
		}

		#region Member Variables
		/// <summary>
		/// Tested against each typed character as a one-character string, so control keys such as
		/// backspace reach the box only if the pattern also matches them.
		/// </summary>
		private Regex m_AllowedChars = new Regex ("[A-Za-z0-9+-/*&{}!?':\b\r ]");
		private bool m_bAllowLowerCase = true;
		#endregion

		private void CKT_AlphaNumericSpecialTextBox_KeyPress(object sender, System.Windows.Forms.KeyPressEventArgs e)
		{
            // Checked before the pattern, so these two are rejected even when a replacement
            // pattern would allow them.
            if (e.KeyChar == '.' || e.KeyChar == ',') // Don't allow a decimal point !
            {
                e.Handled = true;
            }
			else if  ( false == m_AllowedChars.IsMatch (Convert.ToString(e.KeyChar)))
			{
				e.Handled = true;
			}
		}

		protected override bool ProcessDialogKey(Keys keyData)
		{
			// Returning true consumes Enter whether or not a handler is attached, so base
			// dialog-key handling never sees it.
			if  ((keyData == Keys.Return) || keyData == Keys.Enter)
			{
				if (OnEnterKeyPressed != null)
				{
					OnEnterKeyPressed(this);
				}
				return true;
			}
			else
			{
				return base.ProcessDialogKey (keyData);
			}
		}

		public bool AllowLowerCase
		{
			get { return m_bAllowLowerCase; }
			set 
			{ 
				m_bAllowLowerCase = value;
				// Upper casing makes the box convert typed letters to upper case.
				if (value)
				{
					base.CharacterCasing = CharacterCasing.Normal;
				}
				else
				{
					base.CharacterCasing = CharacterCasing.Upper;
				}
			}
		}

	}
}
