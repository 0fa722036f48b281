/*
 * Shows a topmost, centred message form with the display's current horizontal DPI and a fixed list
 * of steps for setting the display to 96 dpi. The text is filled in when the form loads, and with
 * the control box hidden the Exit button closes it.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using System.Resources;

namespace RenveNia.ShuttingDown
{
	/// <summary>
	/// Simple form used to warn a user that their screen resolution does not 
	/// meet the minimum requirements.
	/// </summary>
	public class CKT_IncorrectDpi : System.Windows.Forms.Form
	{
		private System.Windows.Forms.Button m_btExit;
		private System.Windows.Forms.ListBox m_lstDescription;
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;

		public CKT_IncorrectDpi()
		{
			InitializeComponent();
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			// InitializeComponent never creates a container, so components stays null here and
			// this check skips it.
			if(disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose( disposing );
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.m_btExit = new System.Windows.Forms.Button();
			this.m_lstDescription = new System.Windows.Forms.ListBox();
			this.SuspendLayout();
			// 
			// m_btExit
			// 
			this.m_btExit.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((System.Byte)(0)));
			this.m_btExit.Location = new System.Drawing.Point(220, 320);
			this.m_btExit.Name = "m_btExit";
			this.m_btExit.Size = new System.Drawing.Size(160, 37);
			this.m_btExit.TabIndex = 0;
			this.m_btExit.Text = "Exit";
			this.m_btExit.Click += new System.EventHandler(this.m_btExit_Click);
			// 
			// m_lstDescription
			// 
			this.m_lstDescription.BackColor = System.Drawing.SystemColors.Control;
			this.m_lstDescription.BorderStyle = System.Windows.Forms.BorderStyle.None;
			this.m_lstDescription.Font = new System.Drawing.Font("Microsoft Sans Serif", 10.2F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((System.Byte)(0)));
			this.m_lstDescription.ItemHeight = 20;
			this.m_lstDescription.Location = new System.Drawing.Point(8, 8);
			this.m_lstDescription.Name = "m_lstDescription";
			this.m_lstDescription.SelectionMode = System.Windows.Forms.SelectionMode.None;
			this.m_lstDescription.Size = new System.Drawing.Size(584, 300);
			this.m_lstDescription.TabIndex = 2;
			// 
			// CKT_IncorrectDpi
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(6, 15);
			this.ClientSize = new System.Drawing.Size(600, 360);
			this.ControlBox = false;
			this.Controls.Add(this.m_lstDescription);
			this.Controls.Add(this.m_btExit);
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "CKT_IncorrectDpi";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Text = "Incorrect Graphics Device Setting.";
			this.TopMost = true;
			this.Load += new System.EventHandler(this.CKT_IncorrectDpi_Load);
			this.ResumeLayout(false);

		}
		#endregion

		private void m_btExit_Click(object sender, System.EventArgs e)
		{
			this.Close();
		}

		private void CKT_IncorrectDpi_Load(object sender, System.EventArgs e)
		{
			// The Graphics is created from this form so that DpiX reports the DPI of the form's
			// own display, and the using block disposes it once the lines are added.
			using (Graphics graphics = this.CreateGraphics())
			{
				// For a display at 120 dpi, this line reads "This computer is running at a screen
				// resolution of 120dpi.".
				m_lstDescription.Items.Add("This computer is running at a screen resolution of " + graphics.DpiX.ToString() + "dpi.  ");
				m_lstDescription.Items.Add("Privenia requires the computer to be set to Normal 96 dpi");
				m_lstDescription.Items.Add("Please set your PC to 96dpi.");
				m_lstDescription.Items.Add("To change your display setting:");
				m_lstDescription.Items.Add("1)  Go.  Start->Settings->Control Panel");
				m_lstDescription.Items.Add("2)  Choose 'Display'");
				m_lstDescription.Items.Add("3)  Choose the 'Settings' tab");
				m_lstDescription.Items.Add("4)  Click 'Advanced'");
				m_lstDescription.Items.Add("5)  Change the 'Display' value to 'Normal Size (96DPI)'");
				m_lstDescription.Items.Add("6)  Accept the prompt");
				m_lstDescription.Items.Add("7)  Click OK");
				m_lstDescription.Items.Add("8)  At the prompt click 'Yes'");
				m_lstDescription.Items.Add("9)  Click 'Close'");
				m_lstDescription.Items.Add("10) Click 'Yes' to reboot the computer");
			}
		}

	}
}
