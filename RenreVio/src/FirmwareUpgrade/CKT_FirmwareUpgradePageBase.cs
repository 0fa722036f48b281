/*
 * Runs a three-step wizard that picks a device program file and hands programming to a subclass.
 * The steps are tabs of a tab control whose headers are shrunk to 1x1 and shifted up, so the Next
 * and Back buttons are the only way between them. Step 2 takes the file name from the Browse
 * dialog or from typing. Program and step 2 Next are enabled only once Browse returns a file, or
 * once a typed name is found on disk when the box is left after an edit. Step 3 forwards Program
 * and Cancel to virtual methods for subclasses, which report progress into the status list through
 * UpdateStatus. The dialog's extension, filter and start folder come from fields that callers can
 * replace before Browse is used.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using System.IO;

namespace RenreVio.FirmwareUpgrade
{
	/// <summary>
	/// Summary description for CKT_FirmwareUpgradePage.
	/// </summary>
	[System.ComponentModel.DesignerAttribute(typeof(CKT_FirmwarePageDesigner))]
	public class CKT_FirmwareUpgradePageBase : CKT_ConfigPageBase, IKT_FirmwareUpgrade_StatusMessages
	{
		protected System.Windows.Forms.Button m_btBrowse;
		protected System.Windows.Forms.Button m_btProgram;
		protected System.Windows.Forms.Button m_btCancel;
		protected System.Windows.Forms.Label m_lblDeviceProgramName;
		protected System.Windows.Forms.Label m_lblStatus;
		protected System.Windows.Forms.OpenFileDialog m_openFileDialog;
		protected System.Windows.Forms.TextBox m_txtFileName;
		protected System.ComponentModel.IContainer components;
		protected System.Windows.Forms.ListBox m_lstStatus;
		/// <summary>
		/// Holds the three step tabs in order, and setting its SelectedTab is the only navigation
		/// between them.
		/// </summary>
		protected System.Windows.Forms.TabControl m_Wizard;
		protected System.Windows.Forms.TabPage m_tabStep1;
		protected System.Windows.Forms.TabPage m_tabStep2;
		protected System.Windows.Forms.TabPage m_tabStep3;
		protected System.Windows.Forms.Button m_btStep1_Next;
		protected System.Windows.Forms.Button m_btStep2_Next;
		protected System.Windows.Forms.Button m_btStep3_Back;
		protected System.Windows.Forms.Button m_btStep2Back;
		protected System.Windows.Forms.Label m_lblStep3Instructions1;
		protected System.Windows.Forms.Label m_lblStep3Instructions2;
		protected System.Windows.Forms.Label m_lblStep3Instructions4;
		protected System.Windows.Forms.Label m_lblStep3Instructions3;
		protected System.Windows.Forms.Label m_lblStep3Instructions5;
		protected System.Windows.Forms.Label m_lblStep2Instructions5;
		protected System.Windows.Forms.Label m_lblStep2Instructions4;
		protected System.Windows.Forms.Label m_lblStep2Instructions3;
		protected System.Windows.Forms.Label m_lblStep2Instructions2;
		protected System.Windows.Forms.Label m_lblStep2Instructions1;
		protected System.Windows.Forms.Label m_lblStep1Instructions5;
		protected System.Windows.Forms.Label m_lblStep1Instructions4;
		protected System.Windows.Forms.Label m_lblStep1Instructions3;
		protected System.Windows.Forms.Label m_lblStep1Instructions2;
		protected System.Windows.Forms.Label m_lblStep1Instructions1;

		/// <summary>
		/// Not read or written by any method shown here.
		/// </summary>
		protected IKT_Application m_AppTheApp = null;
		/// <summary>
		/// The next three fields feed the open file dialog and are applied afresh on each Browse
		/// click.
		/// </summary>
		protected string m_DefaultExtension = "HST";
		protected string m_DefaultFileFilter = "Device Program (*.HST)| *.HST|All files (*.*)|*.*";
		protected string m_DefaultStartingDirectory = "C:";
		/// <summary>
		/// Set by any edit of the file box, including the text Browse writes there, and cleared on
		/// Leave, so the existence check runs only after a change.
		/// </summary>
		protected bool	m_bValidateFilePath = false;

		public CKT_FirmwareUpgradePageBase() 
		{
			// Double buffering with all painting in WM_PAINT cuts flicker while the wizard is
			// redrawn.
			this.SetStyle( ControlStyles.AllPaintingInWmPaint |
						   ControlStyles.DoubleBuffer |
						   ControlStyles.UserPaint, true);

			//
			// Required for Windows.Forms Class Composition Designer support
			//
			InitializeComponent();

			// Program and Next on step 2 start disabled until a file is chosen by Browse or typed
			// and found on leaving the box.
			m_btProgram.Enabled=false;
			m_btStep2_Next.Enabled=false;
		}

		/// <summary>
		/// Releases the designer container only when disposing is true, then lets the base class
		/// release the rest.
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
			// Finalization is suppressed after the base dispose.
			GC.SuppressFinalize(this);
		}

		#region Web Form Designer generated code

		/// <summary>
		/// The file box, Browse and the file name label sit on step 2, while the status list,
		/// Program and Cancel sit on step 3; Cancel starts disabled and hidden. m_ToolTips is not
		/// created here, so it must already exist when this runs.
		/// </summary>
		void InitializeComponent()
		{
			this.m_openFileDialog = new System.Windows.Forms.OpenFileDialog();
			this.m_btBrowse = new System.Windows.Forms.Button();
			this.m_txtFileName = new System.Windows.Forms.TextBox();
			this.m_btProgram = new System.Windows.Forms.Button();
			this.m_btCancel = new System.Windows.Forms.Button();
			this.m_lblDeviceProgramName = new System.Windows.Forms.Label();
			this.m_lblStatus = new System.Windows.Forms.Label();
			this.m_lstStatus = new System.Windows.Forms.ListBox();
			this.m_Wizard = new System.Windows.Forms.TabControl();
			this.m_tabStep1 = new System.Windows.Forms.TabPage();
			this.m_lblStep1Instructions5 = new System.Windows.Forms.Label();
			this.m_lblStep1Instructions4 = new System.Windows.Forms.Label();
			this.m_lblStep1Instructions3 = new System.Windows.Forms.Label();
			this.m_lblStep1Instructions2 = new System.Windows.Forms.Label();
			this.m_lblStep1Instructions1 = new System.Windows.Forms.Label();
			this.m_btStep1_Next = new System.Windows.Forms.Button();
			this.m_tabStep2 = new System.Windows.Forms.TabPage();
			this.m_lblStep2Instructions5 = new System.Windows.Forms.Label();
			this.m_lblStep2Instructions4 = new System.Windows.Forms.Label();
			this.m_lblStep2Instructions3 = new System.Windows.Forms.Label();
			this.m_lblStep2Instructions2 = new System.Windows.Forms.Label();
			this.m_lblStep2Instructions1 = new System.Windows.Forms.Label();
			this.m_btStep2Back = new System.Windows.Forms.Button();
			this.m_btStep2_Next = new System.Windows.Forms.Button();
			this.m_tabStep3 = new System.Windows.Forms.TabPage();
			this.m_lblStep3Instructions5 = new System.Windows.Forms.Label();
			this.m_lblStep3Instructions4 = new System.Windows.Forms.Label();
			this.m_lblStep3Instructions3 = new System.Windows.Forms.Label();
			this.m_lblStep3Instructions2 = new System.Windows.Forms.Label();
			this.m_lblStep3Instructions1 = new System.Windows.Forms.Label();
			this.m_btStep3_Back = new System.Windows.Forms.Button();
			this.m_Wizard.SuspendLayout();
			this.m_tabStep1.SuspendLayout();
			this.m_tabStep2.SuspendLayout();
			this.m_tabStep3.SuspendLayout();
			this.SuspendLayout();
			// 
			// m_btBrowse
			// 
			this.m_btBrowse.Location = new System.Drawing.Point(464, 152);
			this.m_btBrowse.Name = "m_btBrowse";
			this.m_btBrowse.Size = new System.Drawing.Size(88, 32);
			this.m_btBrowse.TabIndex = 0;
			this.m_btBrowse.Text = "Browse";
			this.m_ToolTips.SetToolTip(this.m_btBrowse, "Browse PC for upgrade program");
			this.m_btBrowse.Click += new System.EventHandler(this.m_btBrowse_Click);
			// 
			// m_txtFileName
			// 
			this.m_txtFileName.Location = new System.Drawing.Point(8, 152);
			this.m_txtFileName.Name = "m_txtFileName";
			this.m_txtFileName.Size = new System.Drawing.Size(448, 26);
			this.m_txtFileName.TabIndex = 1;
			this.m_txtFileName.Text = "";
			this.m_ToolTips.SetToolTip(this.m_txtFileName, "Enter the File to Upgrade the device(s) with.");
			this.m_txtFileName.TextChanged += new System.EventHandler(this.m_txtFileName_TextChanged);
			this.m_txtFileName.Leave += new System.EventHandler(this.m_txtFileName_Leave);
			// 
			// m_btProgram
			// 
			this.m_btProgram.Location = new System.Drawing.Point(192, 462);
			this.m_btProgram.Name = "m_btProgram";
			this.m_btProgram.Size = new System.Drawing.Size(104, 32);
			this.m_btProgram.TabIndex = 2;
			this.m_btProgram.Text = "Program";
			this.m_ToolTips.SetToolTip(this.m_btProgram, "Program the device(s)");
			this.m_btProgram.Click += new System.EventHandler(this.m_btProgram_Click);
			// 
			// m_btCancel
			// 
			this.m_btCancel.Enabled = false;
			this.m_btCancel.Location = new System.Drawing.Point(296, 462);
			this.m_btCancel.Name = "m_btCancel";
			this.m_btCancel.Size = new System.Drawing.Size(104, 32);
			this.m_btCancel.TabIndex = 3;
			this.m_btCancel.Text = "Cancel";
			this.m_ToolTips.SetToolTip(this.m_btCancel, "Cancel the programming.");
			this.m_btCancel.Visible = false;
			this.m_btCancel.Click += new System.EventHandler(this.m_btCancel_Click);
			// 
			// m_lblDeviceProgramName
			// 
			this.m_lblDeviceProgramName.Location = new System.Drawing.Point(8, 128);
			this.m_lblDeviceProgramName.Name = "m_lblDeviceProgramName";
			this.m_lblDeviceProgramName.Size = new System.Drawing.Size(456, 23);
			this.m_lblDeviceProgramName.TabIndex = 5;
			this.m_lblDeviceProgramName.Text = "Enter \"Device Program\" filename (include Drive & Path)";
			// 
			// m_lblStatus
			// 
			this.m_lblStatus.Location = new System.Drawing.Point(8, 134);
			this.m_lblStatus.Name = "m_lblStatus";
			this.m_lblStatus.TabIndex = 6;
			this.m_lblStatus.Text = "Status";
			// 
			// m_lstStatus
			// 
			this.m_lstStatus.ItemHeight = 20;
			this.m_lstStatus.Location = new System.Drawing.Point(8, 158);
			this.m_lstStatus.Name = "m_lstStatus";
			this.m_lstStatus.ScrollAlwaysVisible = true;
			this.m_lstStatus.SelectionMode = System.Windows.Forms.SelectionMode.None;
			this.m_lstStatus.Size = new System.Drawing.Size(560, 304);
			this.m_lstStatus.TabIndex = 7;
			this.m_lstStatus.UseTabStops = false;
			// 
			// m_Wizard
			// 
			this.m_Wizard.Controls.Add(this.m_tabStep1);
			this.m_Wizard.Controls.Add(this.m_tabStep2);
			this.m_Wizard.Controls.Add(this.m_tabStep3);
			this.m_Wizard.ItemSize = new System.Drawing.Size(1, 1);
			this.m_Wizard.Location = new System.Drawing.Point(0, -5);
			this.m_Wizard.Name = "m_Wizard";
			this.m_Wizard.SelectedIndex = 0;
			this.m_Wizard.ShowToolTips = true;
			this.m_Wizard.Size = new System.Drawing.Size(576, 541);
			this.m_Wizard.TabIndex = 8;
			// 
			// m_tabStep1
			// 
			this.m_tabStep1.Controls.Add(this.m_lblStep1Instructions5);
			this.m_tabStep1.Controls.Add(this.m_lblStep1Instructions4);
			this.m_tabStep1.Controls.Add(this.m_lblStep1Instructions3);
			this.m_tabStep1.Controls.Add(this.m_lblStep1Instructions2);
			this.m_tabStep1.Controls.Add(this.m_lblStep1Instructions1);
			this.m_tabStep1.Controls.Add(this.m_btStep1_Next);
			this.m_tabStep1.Location = new System.Drawing.Point(4, 5);
			this.m_tabStep1.Name = "m_tabStep1";
			this.m_tabStep1.Size = new System.Drawing.Size(568, 532);
			this.m_tabStep1.TabIndex = 0;
			this.m_tabStep1.Text = "Step 1";
			// 
			// m_lblStep1Instructions5
			// 
			this.m_lblStep1Instructions5.Location = new System.Drawing.Point(8, 104);
			this.m_lblStep1Instructions5.Name = "m_lblStep1Instructions5";
			this.m_lblStep1Instructions5.Size = new System.Drawing.Size(544, 23);
			this.m_lblStep1Instructions5.TabIndex = 23;
			// 
			// m_lblStep1Instructions4
			// 
			this.m_lblStep1Instructions4.Location = new System.Drawing.Point(8, 80);
			this.m_lblStep1Instructions4.Name = "m_lblStep1Instructions4";
			this.m_lblStep1Instructions4.Size = new System.Drawing.Size(544, 23);
			this.m_lblStep1Instructions4.TabIndex = 22;
			// 
			// m_lblStep1Instructions3
			// 
			this.m_lblStep1Instructions3.Location = new System.Drawing.Point(8, 56);
			this.m_lblStep1Instructions3.Name = "m_lblStep1Instructions3";
			this.m_lblStep1Instructions3.Size = new System.Drawing.Size(544, 23);
			this.m_lblStep1Instructions3.TabIndex = 21;
			// 
			// m_lblStep1Instructions2
			// 
			this.m_lblStep1Instructions2.Location = new System.Drawing.Point(8, 32);
			this.m_lblStep1Instructions2.Name = "m_lblStep1Instructions2";
			this.m_lblStep1Instructions2.Size = new System.Drawing.Size(544, 23);
			this.m_lblStep1Instructions2.TabIndex = 20;
			// 
			// m_lblStep1Instructions1
			// 
			this.m_lblStep1Instructions1.Location = new System.Drawing.Point(8, 8);
			this.m_lblStep1Instructions1.Name = "m_lblStep1Instructions1";
			this.m_lblStep1Instructions1.Size = new System.Drawing.Size(544, 23);
			this.m_lblStep1Instructions1.TabIndex = 19;
			this.m_lblStep1Instructions1.Text = "Step 1.  Choose Device to Upgrade";
			// 
			// m_btStep1_Next
			// 
			this.m_btStep1_Next.Location = new System.Drawing.Point(456, 462);
			this.m_btStep1_Next.Name = "m_btStep1_Next";
			this.m_btStep1_Next.Size = new System.Drawing.Size(104, 32);
			this.m_btStep1_Next.TabIndex = 0;
			this.m_btStep1_Next.Text = "Next";
			this.m_ToolTips.SetToolTip(this.m_btStep1_Next, "Go to Next Step");
			this.m_btStep1_Next.Click += new System.EventHandler(this.m_btStep1_Next_Click);
			// 
			// m_tabStep2
			// 
			this.m_tabStep2.Controls.Add(this.m_lblStep2Instructions5);
			this.m_tabStep2.Controls.Add(this.m_lblStep2Instructions4);
			this.m_tabStep2.Controls.Add(this.m_lblStep2Instructions3);
			this.m_tabStep2.Controls.Add(this.m_lblStep2Instructions2);
			this.m_tabStep2.Controls.Add(this.m_lblStep2Instructions1);
			this.m_tabStep2.Controls.Add(this.m_btStep2Back);
			this.m_tabStep2.Controls.Add(this.m_btStep2_Next);
			this.m_tabStep2.Controls.Add(this.m_txtFileName);
			this.m_tabStep2.Controls.Add(this.m_btBrowse);
			this.m_tabStep2.Controls.Add(this.m_lblDeviceProgramName);
			this.m_tabStep2.Location = new System.Drawing.Point(4, 5);
			this.m_tabStep2.Name = "m_tabStep2";
			this.m_tabStep2.Size = new System.Drawing.Size(568, 532);
			this.m_tabStep2.TabIndex = 1;
			this.m_tabStep2.Text = "Step 2";
			// 
			// m_lblStep2Instructions5
			// 
			this.m_lblStep2Instructions5.Location = new System.Drawing.Point(8, 104);
			this.m_lblStep2Instructions5.Name = "m_lblStep2Instructions5";
			this.m_lblStep2Instructions5.Size = new System.Drawing.Size(544, 23);
			this.m_lblStep2Instructions5.TabIndex = 18;
			// 
			// m_lblStep2Instructions4
			// 
			this.m_lblStep2Instructions4.Location = new System.Drawing.Point(8, 80);
			this.m_lblStep2Instructions4.Name = "m_lblStep2Instructions4";
			this.m_lblStep2Instructions4.Size = new System.Drawing.Size(544, 23);
			this.m_lblStep2Instructions4.TabIndex = 17;
			// 
			// m_lblStep2Instructions3
			// 
			this.m_lblStep2Instructions3.Location = new System.Drawing.Point(8, 56);
			this.m_lblStep2Instructions3.Name = "m_lblStep2Instructions3";
			this.m_lblStep2Instructions3.Size = new System.Drawing.Size(544, 23);
			this.m_lblStep2Instructions3.TabIndex = 16;
			// 
			// m_lblStep2Instructions2
			// 
			this.m_lblStep2Instructions2.Location = new System.Drawing.Point(8, 32);
			this.m_lblStep2Instructions2.Name = "m_lblStep2Instructions2";
			this.m_lblStep2Instructions2.Size = new System.Drawing.Size(544, 23);
			this.m_lblStep2Instructions2.TabIndex = 15;
			// 
			// m_lblStep2Instructions1
			// 
			this.m_lblStep2Instructions1.Location = new System.Drawing.Point(8, 8);
			this.m_lblStep2Instructions1.Name = "m_lblStep2Instructions1";
			this.m_lblStep2Instructions1.Size = new System.Drawing.Size(544, 23);
			this.m_lblStep2Instructions1.TabIndex = 14;
			this.m_lblStep2Instructions1.Text = "Step 2. Select the upgrade file to send to the device(s)";
			// 
			// m_btStep2Back
			// 
			this.m_btStep2Back.Location = new System.Drawing.Point(352, 462);
			this.m_btStep2Back.Name = "m_btStep2Back";
			this.m_btStep2Back.Size = new System.Drawing.Size(104, 32);
			this.m_btStep2Back.TabIndex = 9;
			this.m_btStep2Back.Text = "Back";
			this.m_ToolTips.SetToolTip(this.m_btStep2Back, "Go to Previous Step");
			this.m_btStep2Back.Click += new System.EventHandler(this.m_btStep2Back_Click);
			// 
			// m_btStep2_Next
			// 
			this.m_btStep2_Next.Location = new System.Drawing.Point(456, 462);
			this.m_btStep2_Next.Name = "m_btStep2_Next";
			this.m_btStep2_Next.Size = new System.Drawing.Size(104, 32);
			this.m_btStep2_Next.TabIndex = 6;
			this.m_btStep2_Next.Text = "Next";
			this.m_ToolTips.SetToolTip(this.m_btStep2_Next, "Go to Next Step");
			this.m_btStep2_Next.Click += new System.EventHandler(this.m_btStep2_Next_Click);
			// 
			// m_tabStep3
			// 
			this.m_tabStep3.Controls.Add(this.m_lblStep3Instructions5);
			this.m_tabStep3.Controls.Add(this.m_lblStep3Instructions4);
			this.m_tabStep3.Controls.Add(this.m_lblStep3Instructions3);
			this.m_tabStep3.Controls.Add(this.m_lblStep3Instructions2);
			this.m_tabStep3.Controls.Add(this.m_lblStep3Instructions1);
			this.m_tabStep3.Controls.Add(this.m_btStep3_Back);
			this.m_tabStep3.Controls.Add(this.m_lblStatus);
			this.m_tabStep3.Controls.Add(this.m_lstStatus);
			this.m_tabStep3.Controls.Add(this.m_btCancel);
			this.m_tabStep3.Controls.Add(this.m_btProgram);
			this.m_tabStep3.Location = new System.Drawing.Point(4, 5);
			this.m_tabStep3.Name = "m_tabStep3";
			this.m_tabStep3.Size = new System.Drawing.Size(568, 532);
			this.m_tabStep3.TabIndex = 2;
			this.m_tabStep3.Text = "Step 3";
			// 
			// m_lblStep3Instructions5
			// 
			this.m_lblStep3Instructions5.Location = new System.Drawing.Point(8, 104);
			this.m_lblStep3Instructions5.Name = "m_lblStep3Instructions5";
			this.m_lblStep3Instructions5.Size = new System.Drawing.Size(544, 23);
			this.m_lblStep3Instructions5.TabIndex = 13;
			// 
			// m_lblStep3Instructions4
			// 
			this.m_lblStep3Instructions4.Location = new System.Drawing.Point(8, 80);
			this.m_lblStep3Instructions4.Name = "m_lblStep3Instructions4";
			this.m_lblStep3Instructions4.Size = new System.Drawing.Size(544, 23);
			this.m_lblStep3Instructions4.TabIndex = 12;
			// 
			// m_lblStep3Instructions3
			// 
			this.m_lblStep3Instructions3.Location = new System.Drawing.Point(8, 56);
			this.m_lblStep3Instructions3.Name = "m_lblStep3Instructions3";
			this.m_lblStep3Instructions3.Size = new System.Drawing.Size(544, 23);
			this.m_lblStep3Instructions3.TabIndex = 11;
			this.m_lblStep3Instructions3.Text = "Click Program to program the device(s).";
			// 
			// m_lblStep3Instructions2
			// 
			this.m_lblStep3Instructions2.Location = new System.Drawing.Point(8, 32);
			this.m_lblStep3Instructions2.Name = "m_lblStep3Instructions2";
			this.m_lblStep3Instructions2.Size = new System.Drawing.Size(544, 23);
			this.m_lblStep3Instructions2.TabIndex = 10;
			this.m_lblStep3Instructions2.Text = "Ensure device is the correct mode to receive the upgrade file.";
			// 
			// m_lblStep3Instructions1
			// 
			this.m_lblStep3Instructions1.Location = new System.Drawing.Point(8, 8);
			this.m_lblStep3Instructions1.Name = "m_lblStep3Instructions1";
			this.m_lblStep3Instructions1.Size = new System.Drawing.Size(544, 23);
			this.m_lblStep3Instructions1.TabIndex = 9;
			this.m_lblStep3Instructions1.Text = "Step 3) Program the Device(s)";
			// 
			// m_btStep3_Back
			// 
			this.m_btStep3_Back.Location = new System.Drawing.Point(352, 462);
			this.m_btStep3_Back.Name = "m_btStep3_Back";
			this.m_btStep3_Back.Size = new System.Drawing.Size(104, 32);
			this.m_btStep3_Back.TabIndex = 8;
			this.m_btStep3_Back.Text = "Back";
			this.m_ToolTips.SetToolTip(this.m_btStep3_Back, "Got to Previous Step");
			this.m_btStep3_Back.Click += new System.EventHandler(this.m_btStep3_Back_Click);
			// 
			// CKT_FirmwareUpgradePageBase
			// 
			this.BackColor = System.Drawing.SystemColors.Control;
			this.Controls.Add(this.m_Wizard);
			this.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.Name = "CKT_FirmwareUpgradePageBase";
			this.m_Wizard.ResumeLayout(false);
			this.m_tabStep1.ResumeLayout(false);
			this.m_tabStep2.ResumeLayout(false);
			this.m_tabStep3.ResumeLayout(false);
			this.ResumeLayout(false);

		}
		#endregion

		/// <summary>
		/// Dialog settings are copied from the default fields on every click, so a new filter or
		/// folder set between clicks takes effect next time.
		/// </summary>
		protected void m_btBrowse_Click(object sender, System.EventArgs e)
		{
			m_openFileDialog.InitialDirectory = m_DefaultStartingDirectory ;
			m_openFileDialog.DefaultExt = m_DefaultExtension ;
			m_openFileDialog.Filter =  m_DefaultFileFilter  ;
			m_openFileDialog.FilterIndex = 0;
			m_openFileDialog.CheckPathExists=true;
			m_openFileDialog.CheckFileExists=true;
			m_openFileDialog.Title = "Open 'Device Program' File";
			m_openFileDialog.RestoreDirectory = true;

			
			// RestoreDirectory is set, so the process working directory is put back after the
			// dialog closes.
			if(m_openFileDialog.ShowDialog() == DialogResult.OK)
			 {
				 // Writing the text raises TextChanged, so the next Leave of the box checks this
				 // name again.
				 m_txtFileName.Text	 = (string) m_openFileDialog.FileName.Clone();
				 m_btProgram.Enabled = true;
				 m_btStep2_Next.Enabled=true;
			 }

			//If no filename has been selected then disable program button
			if (m_txtFileName.Text.Length == 0) 
			{
				// If the dialog is cancelled while the box still holds text, the buttons keep
				// whatever state they had.
				m_btProgram.Enabled = false ;
				m_btStep2_Next.Enabled=false;
			}


			// The status list is cleared whenever Browse is used, even if no new file was picked.
			InitialiseStatusBox() ;
		}

		/// <summary>
		/// Write-only; the value becomes the dialog's DefaultExt on the next Browse.
		/// </summary>
		public string DefaultExtension
		{
			set 
			{
				m_DefaultExtension = value ;
			}
		}

		public string DefaultFileFilter
		{
			set 
			{
				// The All files entry is always appended, so callers pass only their own filter
				// pairs, e.g. "Device Program (*.HST)| *.HST".
				m_DefaultFileFilter = value + "|All files (*.*)|*.*" ;
			}
		}

		/// <summary>
		/// Write-only; used as the dialog's InitialDirectory on the next Browse.
		/// </summary>
		public string DefaultStartingDirectory
		{
			set 
			{
				m_DefaultStartingDirectory = value ;
			}
		}

		/// <summary>
		/// Sets all three dialog defaults in one call, for use from the next Browse onward.
		/// </summary>
		public void InitialiseFileType(string DefaultExtension, string DefaultFileFilter, string DefaultStartingDirectory) 
		{
			m_DefaultExtension = DefaultExtension  ;
			// Same rule as the DefaultFileFilter setter: the caller's filter gets the All files
			// entry appended.
			m_DefaultFileFilter = DefaultFileFilter + "|All files (*.*)|*.*" ;
			m_DefaultStartingDirectory = DefaultStartingDirectory ;
		}
			/// <summary>
			/// m_btProgram_Click
			/// </summary>
			/// <param name="sender"></param>
			/// <param name="e"></param>
		protected void m_btProgram_Click(object sender, System.EventArgs e)
		{
			// Forwards to the virtual method so a derived page supplies the programming work.
			m_btProgram_Clicked( sender,  e) ;
		}

		/// <summary>
		/// m_btCancel_Click
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		protected void m_btCancel_Click(object sender, System.EventArgs e)
		{
			// Forwards to the virtual method so a derived page supplies the cancel behaviour.
			btCancel_Clicked(sender, e) ; 
		}


		/// <summary>
		/// Subclasses override this to do the programming; the base version only shows a reminder
		/// box.
		/// </summary>
		protected internal virtual void m_btProgram_Clicked(object sender, System.EventArgs e) 
		{
			System.Windows.Forms.MessageBox.Show("Implement m_btProgram_Click in your derived Page please!!!") ;
		}


		/// <summary>
		/// Subclasses override this to stop programming; the base version only shows a reminder
		/// box.
		/// </summary>
		protected internal virtual  void btCancel_Clicked(object sender, System.EventArgs e)
		{
			System.Windows.Forms.MessageBox.Show("Implement btCancel_Clicked in your derived Page please!!!") ;
		}





		/// <summary>
		/// Only marks the name as needing a check; nothing is validated while typing.
		/// </summary>
		protected void m_txtFileName_TextChanged(object sender, System.EventArgs e)
		{
			m_bValidateFilePath = true;
		}


		/// <summary>
		/// For example, leaving the box after typing a path that does not exist disables Program
		/// and Next, adds a warning and puts focus back in the box. Leaving it empty disables both
		/// buttons with no warning. Leaving it unchanged keeps the buttons as they are.
		/// </summary>
		protected void m_txtFileName_Leave(object sender, System.EventArgs e)
		{
			//Check validity of filename before exiting
			if (m_bValidateFilePath) 
			{
				//Disable the buttones as if error then user is force to exit dialog
				m_btProgram.Enabled			= false ;
				m_btStep2_Next.Enabled		= false ;

				//If no filename has been selected then warn the user
				if (m_txtFileName.Text.Length != 0) 
				{
					// Only checks that the file exists; the file's contents are not inspected
					// here.
					if (! File.Exists(m_txtFileName.Text)) 
					{
						CKT_ErrorObject.AddError( KT_ErrorSeverity.ID_WARNING,"The current file "+ m_txtFileName.Text+" does not exist.\nPlease type in a valid file name or use the Browse option", "Edit Backup Directory Error" ) ;
						// Focus goes back to the box so the user can correct the name before
						// moving on.
						m_txtFileName.Focus() ;
					} 
					else 
					{
						// Both buttons are enabled together, so step 3 can be reached only when
						// Program is also usable.
						m_btProgram.Enabled		= true ;
						m_btStep2_Next.Enabled  = true;
					}
				}
			}
			// Cleared on every exit so the next Leave validates only if the text has changed again.
			m_bValidateFilePath = false;
		}


		/// <summary>
		/// InitialiseStatusBox
		/// </summary>
		public void InitialiseStatusBox()
		{
			//Clear the status 
			m_lstStatus.Items.Clear();

			// Lets the cleared list repaint before any slow work that follows.
			System.Windows.Forms.Application.DoEvents();
			}

		/// <summary>
		/// UpdateStatus
		/// </summary>
		/// <param name="NewText"></param>
		public void UpdateStatus(string NewText)
		{
			// Items.Add returns the new item's index; making it the top index scrolls the list to
			// the latest message.
			m_lstStatus.TopIndex = m_lstStatus.Items.Add(NewText);

			// Pumps pending messages so the new line is painted while the caller is still busy
			// programming.
			System.Windows.Forms.Application.DoEvents();

			
			// Show busy Wait cursor
			System.Windows.Forms.Cursor.Current = System.Windows.Forms.Cursors.WaitCursor;
		}

		/// <summary>
		/// Moves on to step 2 without any check.
		/// </summary>
		protected void m_btStep1_Next_Click(object sender, System.EventArgs e)
		{
			m_Wizard.SelectedTab = m_tabStep2;
		}

		protected void m_btStep2Back_Click(object sender, System.EventArgs e)
		{
			m_Wizard.SelectedTab = m_tabStep1;
		}

		/// <summary>
		/// Reachable only while this button is enabled, which requires a chosen or found file.
		/// </summary>
		protected void m_btStep2_Next_Click(object sender, System.EventArgs e)
		{
			m_Wizard.SelectedTab = m_tabStep3;
		}

		/// <summary>
		/// Returns to step 2 and leaves the file name and status list as they were.
		/// </summary>
		protected void m_btStep3_Back_Click(object sender, System.EventArgs e)
		{
			m_Wizard.SelectedTab = m_tabStep2;
		}

	}
}
