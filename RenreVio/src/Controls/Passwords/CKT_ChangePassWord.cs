/*
 * A dialog that asks for a new password twice and keeps it only when both entries match and are
 * not empty. OK is enabled only while both boxes hold text. Pressing Enter in the first box moves
 * to the second, and Enter in the second runs the same check as OK. The OK and Cancel handlers set
 * m_AllowCloseForm, which the Closing handler uses to decide whether the form may close. The
 * accepted text is read back through NewPassword.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

using RenreVio.Controls.TextBoxes;

namespace RenreVio.Controls.Passwords
{
    public class CKT_ChangePassWord : System.Windows.Forms.Form
    {
        private RenreVio.Controls.TextBoxes.CKT_AlphaNumericSpecialTextBox txtPassword1;
        private RenreVio.Controls.TextBoxes.CKT_AlphaNumericSpecialTextBox txtPassword2;
        private System.Windows.Forms.Button btnOK;
        private System.Windows.Forms.Button btnCancel;
        private System.Windows.Forms.Label lblPassword;
        private System.Windows.Forms.Label lblConfirmation;
		private string m_PassWord; 
        private byte m_PasswordChars = 12;
        private bool m_AllowCloseForm = true;

        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.Container components = null;

        public CKT_ChangePassWord()
        {
            //
            // Required for Windows Form Designer support
            //
            InitializeComponent();

            SetStyle(ControlStyles.DoubleBuffer | ControlStyles.AllPaintingInWmPaint | ControlStyles.UserPaint | ControlStyles.ResizeRedraw, true);
        }

        /// <summary>
        /// Keeps the stored limit and both boxes' MaxLength in step. As a byte, the value ranges
        /// from 0 to 255.
        /// </summary>
        public byte MaxPasswordCharsCount
        {
            set
            {
                m_PasswordChars = value;
                txtPassword1.MaxLength = value;
                txtPassword2.MaxLength = value;
            }
            get { return m_PasswordChars; }
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose( bool disposing )
        {
            if( disposing )
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose( disposing );
            GC.SuppressFinalize(this);
        }

        private void InitializeComponent()
        {
            this.txtPassword1 = new RenreVio.Controls.TextBoxes.CKT_AlphaNumericSpecialTextBox();
            this.txtPassword2 = new RenreVio.Controls.TextBoxes.CKT_AlphaNumericSpecialTextBox();
            this.btnOK = new System.Windows.Forms.Button();
            this.btnCancel = new System.Windows.Forms.Button();
            this.lblPassword = new System.Windows.Forms.Label();
            this.lblConfirmation = new System.Windows.Forms.Label();
            this.SuspendLayout();

            this.txtPassword1.AllowLowerCase = false;
            this.txtPassword1.CharacterCasing = CharacterCasing.Upper;
            this.txtPassword1.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
            this.txtPassword1.Location = new System.Drawing.Point(8, 24);
            this.txtPassword1.MaxLength = 12;
            this.txtPassword1.Name = "txtPassword1";
            this.txtPassword1.PasswordChar = '*';
            this.txtPassword1.Size = new System.Drawing.Size(128, 22);
            this.txtPassword1.TabIndex = 1;
            this.txtPassword1.Text = "";
            this.txtPassword1.OnEnterKeyPressed += new CKT_AlphaNumericSpecialTextBox.EnterKeyPressed(txtPassword_OnEnterKeyPressed);
            this.txtPassword1.TextChanged += new System.EventHandler(this.txtPassword1_TextChanged);

            this.txtPassword2.AllowLowerCase = false;
            this.txtPassword2.CharacterCasing = CharacterCasing.Upper;
            this.txtPassword2.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
            this.txtPassword2.Location = new System.Drawing.Point(8, 72);
            this.txtPassword2.MaxLength = 12;
            this.txtPassword2.Name = "txtPassword2";
            this.txtPassword2.PasswordChar = '*';
            this.txtPassword2.Size = new System.Drawing.Size(128, 22);
            this.txtPassword2.TabIndex = 2;
            this.txtPassword2.Text = "";
            this.txtPassword2.OnEnterKeyPressed += new CKT_AlphaNumericSpecialTextBox.EnterKeyPressed(txtPassword2_OnEnterKeyPressed);
            this.txtPassword2.TextChanged += new System.EventHandler(this.txtPassword2_TextChanged);

            this.btnOK.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.btnOK.Enabled = false;
            this.btnOK.Location = new System.Drawing.Point(8, 104);
            this.btnOK.Name = "btnOK";
            this.btnOK.TabIndex = 3;
            this.btnOK.Text = "OK";
            this.btnOK.Click += new System.EventHandler(this.btnOK_Click);

            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnCancel.Location = new System.Drawing.Point(88, 104);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.TabIndex = 4;
            this.btnCancel.Text = "Cancel";
            this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);

            this.lblPassword.Location = new System.Drawing.Point(8, 8);
            this.lblPassword.Name = "lblPassword";
            this.lblPassword.Size = new System.Drawing.Size(144, 16);
            this.lblPassword.TabIndex = 4;
            this.lblPassword.Text = "Please enter new Password";

            this.lblConfirmation.Location = new System.Drawing.Point(8, 56);
            this.lblConfirmation.Name = "lblConfirmation";
            this.lblConfirmation.Size = new System.Drawing.Size(160, 16);
            this.lblConfirmation.TabIndex = 5;
            this.lblConfirmation.Text = "Please confirm your Password";

            this.AcceptButton = this.btnOK;
            this.AutoScale = false;
            this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
            this.ClientSize = new System.Drawing.Size(178, 135);
            this.CancelButton = this.btnCancel;
            this.ControlBox = false;
            this.Controls.Add(this.lblConfirmation);
            this.Controls.Add(this.lblPassword);
            this.Controls.Add(this.btnCancel);
            this.Controls.Add(this.btnOK);
            this.Controls.Add(this.txtPassword2);
            this.Controls.Add(this.txtPassword1);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "CKT_ChangePassWord";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "New Password";
            this.Closing += new System.ComponentModel.CancelEventHandler(this.CKT_ChangePassWord_Closing);
            this.ResumeLayout(false);
        }

        private void btnCancel_Click(object sender, System.EventArgs e)
        {
            m_AllowCloseForm = true;
            DialogResult = DialogResult.Cancel;
            Close();
        }

        private void btnOK_Click(object sender, System.EventArgs e)
        {
            // Both boxes force upper case, so "abc" typed in one and "ABC" in the other compare
            // equal. On a mismatch both boxes are cleared. DialogResult None and m_AllowCloseForm
            // false keep the dialog open even though btnOK's DialogResult is OK.
            if (txtPassword1.Text != txtPassword2.Text)
            {
                DialogResult = DialogResult.None;
                MessageBox.Show("Your Passwords do not match", "Password Mismatch");
                txtPassword1.Text = "";
                txtPassword1.Focus();
                txtPassword2.Text = "";
                m_AllowCloseForm = false;
            }
            else if (txtPassword1.Text.Length == 0 || txtPassword2.Text.Length == 0)
            {
                DialogResult = DialogResult.None;
                MessageBox.Show("Passwords are not allowed to be Blank", "Password Blank");
                m_AllowCloseForm = false;
            }
            else
            {
                m_PassWord = txtPassword1.Text;
                DialogResult = DialogResult.OK;
                m_AllowCloseForm = true;
                Close();
            }
        }

        private void txtPassword_OnEnterKeyPressed(object sender)
        {
            txtPassword2.Focus();
        }

        private void txtPassword2_OnEnterKeyPressed(object sender)
        {
            // Passes a null sender and null arguments; the handler reads neither.
            btnOK_Click(null, null);
        }

        private void txtPassword1_TextChanged(object sender, System.EventArgs e)
        {
            CheckOKButton();
        }

        private void txtPassword2_TextChanged(object sender, System.EventArgs e)
        {
            CheckOKButton();
        }

        private void CheckOKButton()
        {
            if ("" != txtPassword1.Text && "" != txtPassword2.Text)
                btnOK.Enabled = true;
            else
                btnOK.Enabled = false;
        }

        private void CKT_ChangePassWord_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // Once a failed OK sets the flag false, closing stays blocked until a later OK
            // succeeds or Cancel is pressed.
            if (!m_AllowCloseForm)
                e.Cancel = true;
        }

        /// <summary>
        /// Null until OK succeeds with matching, non-empty text.
        /// </summary>
        public string NewPassword
        {
            get { return m_PassWord; }
        }
    }
}
