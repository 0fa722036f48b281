/*
 * Shows a message in a borderless rich text box with an OK button that closes the form, and sizes
 * the form to fit the text. The constructor sets the title and hands the message to
 * ParseErrorMessage. That method splits the message at "\n" into lines. The line count sets the
 * text box height, and ResizeWidth sets the text box width from the widest measured line. The
 * form's size and the button's position are then worked out from those two values.
 */
using System;
using System.Drawing;
using System.Collections;
using System.ComponentModel;
using System.Windows.Forms;


namespace RenreVio
{
	/// <summary>
	/// This is a Normal Custom Message Box that can be used to show better messages to the user
	/// </summary>
	public class CKT_ZMessageBox : System.Windows.Forms.Form
	{
		private System.Windows.Forms.Button m_btOK;
		private System.Windows.Forms.RichTextBox richTextBox1;
		private System.Windows.Forms.ImageList m_imgList;
		private System.ComponentModel.IContainer components;

		KT_ErrorSeverity m_Severity = KT_ErrorSeverity.ID_INFORMATION;

		/// <summary>
		/// Default constructor for the class that implements the custommessage box
		/// </summary>
		/// <param name="Severity">The severity of the error- may have neglible use for this class at this time</param>
		/// <param name="ErrorMessage">The Error message to dispar in the Message Box</param>
		/// <param name="BoxTitle">What should be displayed in the title bar of the dialog</param>
		public CKT_ZMessageBox(KT_ErrorSeverity Severity, String ErrorMessage, String BoxTitle)
		{
			InitializeComponent();
			m_Severity = Severity;
			this.Text = BoxTitle;

			ParseErrorMessage( ErrorMessage );
		}



		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if (null != components)
				{
					components.Dispose();
				}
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
            this.components = new System.ComponentModel.Container();
            System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(CKT_ZMessageBox));
            this.m_btOK = new System.Windows.Forms.Button();
            this.richTextBox1 = new System.Windows.Forms.RichTextBox();
            this.m_imgList = new System.Windows.Forms.ImageList(this.components);
            this.SuspendLayout();
            // 
            // m_btOK
            // 
            this.m_btOK.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
            this.m_btOK.Location = new System.Drawing.Point(232, 208);
            this.m_btOK.Name = "m_btOK";
            this.m_btOK.Size = new System.Drawing.Size(80, 32);
            this.m_btOK.TabIndex = 0;
            this.m_btOK.Text = "OK";
            this.m_btOK.Click += new System.EventHandler(this.m_btOK_Click);
            // 
            // richTextBox1
            // 
            this.richTextBox1.BackColor = System.Drawing.SystemColors.Control;
            this.richTextBox1.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.richTextBox1.Location = new System.Drawing.Point(32, 16);
            this.richTextBox1.Name = "richTextBox1";
            this.richTextBox1.Size = new System.Drawing.Size(504, 176);
            this.richTextBox1.TabIndex = 2;
            this.richTextBox1.Text = "richTextBox1";
            // 
            // m_imgList
            // 
            this.m_imgList.ColorDepth = System.Windows.Forms.ColorDepth.Depth32Bit;
            this.m_imgList.ImageSize = new System.Drawing.Size(16, 16);
            this.m_imgList.TransparentColor = System.Drawing.Color.Transparent;
            // 
            // CKT_ZMessageBox
            // 
            this.AutoScaleBaseSize = new System.Drawing.Size(8, 19);
            this.ClientSize = new System.Drawing.Size(560, 247);
            this.ControlBox = false;
            this.Controls.Add(this.richTextBox1);
            this.Controls.Add(this.m_btOK);
            this.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "CKT_ZMessageBox";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Error";
            this.TopMost = true;
            this.ResumeLayout(false);

		}
		#endregion

		private void m_btOK_Click(object sender, System.EventArgs e)
		{
			this.Close();
		}

		private void ParseErrorMessage( String ErrorMessage )
		{
			ArrayList arrAllLines = new ArrayList(10);

			try
			{
				// The first "\n" splits off the first line. If the message has none, the whole
				// message is the only line and the loop below never runs, because the index stays
				// -1.
				Int32 iNewLineIndex = ErrorMessage.IndexOf("\n");
				Int32 iStringStart = 0;

				if (-1 != iNewLineIndex)
				{
					arrAllLines.Add( ErrorMessage.Substring(0, iNewLineIndex) );
					iNewLineIndex++;
				}
				else
				{
					arrAllLines.Add(ErrorMessage);
				}
				
				iStringStart = iNewLineIndex;

				while (-1!= iNewLineIndex)
				{
					iNewLineIndex = ErrorMessage.IndexOf("\n", iNewLineIndex);

					if (-1 != iNewLineIndex)
					{
						// The text between two adjacent "\n" is empty and is skipped, so blank
						// lines add no height. Example: "ab\n\ncd" gives the two lines "ab" and
						// "cd".
						if (iNewLineIndex > iStringStart)
							arrAllLines.Add( ErrorMessage.Substring( iStringStart, iNewLineIndex-iStringStart) );

						iNewLineIndex++;
						iStringStart = iNewLineIndex;
					}
					else
					{
						arrAllLines.Add( ErrorMessage.Substring(iStringStart, ErrorMessage.Length-iStringStart) );
					}

					if (iNewLineIndex > ErrorMessage.Length)
						iNewLineIndex = -1;
				}
			}
			catch ( System.Exception )
			{
			}


			
			// Each line gets 23 pixels, so two lines give a 46-pixel box. A null message throws
			// inside the try, which leaves the list empty and the height 0.
			this.richTextBox1.Height = 23 * arrAllLines.Count;
			
			this.richTextBox1.Text = ErrorMessage;
			// The 16 + 5 matches the gap between the text box and the button's top set below.
			this.Height = this.richTextBox1.Height + 16 + 5 + this.m_btOK.Height + 20 + 20;

			this.ResizeWidth( arrAllLines );
			this.Width = 64 + this.richTextBox1.Width;

			this.m_btOK.Location = new System.Drawing.Point( (int)( this.Width/2 - this.m_btOK.Width/2f), this.richTextBox1.Height + 16 + 5 );
		}

		private float ResizeWidth( System.Collections.ArrayList lines )
		{
			System.Drawing.Graphics g = this.richTextBox1.CreateGraphics();
			float fMax = 0;
			float fLength;

			foreach ( Object linesy in lines )
			{
				fLength = g.MeasureString( linesy.ToString(), this.richTextBox1.Font).Width;
				if ( fLength > fMax )
					fMax = fLength;
			}

			g.Dispose();
			// The measured float width is truncated to whole pixels, and the form adds 64 to it.
			this.richTextBox1.Width = (Int32)fMax;

			return( fMax );
		}

    }
}
