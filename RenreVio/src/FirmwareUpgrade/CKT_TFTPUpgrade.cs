/*
 * Sends a firmware file to an Ethernet device by launching the Windows tftp.exe client from a
 * wizard page built on the firmware upgrade base page. The constructor builds the controls and
 * keeps Step 1's Next button disabled until Test Connection validates and pings the address typed
 * into the IP box. The Program button asks for confirmation, takes the active document offline,
 * and finds a short form of the chosen file path. It then checks the IP text again, builds the
 * tftp command line and starts the process, with progress reported in the status list. Cancel only
 * clears a flag held in a field.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using System.Diagnostics;
using System.Resources;
using System.Runtime.InteropServices;
using System.Text;
using RenreVio.Controls.TextBoxes;

namespace RenreVio.FirmwareUpgrade
{
	/// <summary>
	/// Sends an upgrade file to an XPORT Ethernet device using TFTP.
	/// The IP address of the device is entered and tested before the file is sent.
	/// </summary>
	public class CKT_TFTPUpgrade : CKT_FirmwareUpgradePageBase
	{
		#region windows variables

		private RenreVio.Controls.TextBoxes.CKT_IPAddressBox m_IpAddressBox;
		private System.Windows.Forms.Button m_btTestConnection;

		#endregion windows variables

		#region Visual DLL Variables

		/// <summary>
		/// Win32 call that writes the 8.3 short form of a path into the buffer and returns its
		/// length in characters, or 0 on failure.
		/// </summary>
		[DllImport("kernel32.dll", EntryPoint = "GetShortPathName", CharSet = CharSet.Auto, SetLastError = true)]
		public static extern long GetShortPathName([MarshalAs(UnmanagedType.LPTStr)] string lpszLongPath, [MarshalAs(UnmanagedType.LPTStr)] StringBuilder lpszShortPath, [MarshalAs(UnmanagedType.U4)] int cchBuffer);

		#endregion

		#region other Variables

		//controls if this program should continue processing or stop..
		protected bool m_bContinueProcessing = true;
		// Variables for initialisation
		protected string m_sTargetName = "";
		protected string m_sIP_Address = "";
		protected int m_iPort = 0;

		#endregion

		#region constructors and initialisation functions

		/// <summary>
		/// constructor
		/// </summary>
		/// <param name="theApplication">IKT_Application : application object which this falls under</param>
		public CKT_TFTPUpgrade(IKT_Application theApplication)
		{
			// The application object is kept so the Program handler can reach its active document
			// and take it offline.
			m_AppTheApp = theApplication;

			// Windows generated
			InitializeComponent();

			// Next stays disabled until m_btTestConnection_Click gets a successful ping.
			m_btStep1_Next.Enabled = false;
			m_lblStep1Instructions1.Text = "Step 1.  Choose IP  Address of XPORT to Upgrade";
		}

		/// <summary>
		/// Initialises the control
		/// </summary>
		/// <param name="TargetName">string: Name of Program to Upgrade</param>
		/// <param name="ipAddress">string: IP Address String eg 10.0.0.6</param>
		/// <param name="port">int Tcp/IP Port to communicate on eg 9805</param>
		public void Initialise(string TargetName, string ipAddress, int port)
		{
			// These values are only stored; the handlers shown take the address from
			// m_IpAddressBox instead.
			m_sTargetName = TargetName;
			m_sIP_Address = ipAddress;
			m_iPort = port;
		}

		#endregion constructors and initialisation functions

		#region Protected functions

		/// <summary>
		/// Perform operations for when Program button clicked
		/// </summary>
		protected internal override void m_btProgram_Clicked(System.Object sender, System.EventArgs e)
		{
			try
			{				
				// Button2 is the default, so pressing Enter at this prompt answers No.
				if (DialogResult.Yes == MessageBox.Show("Are you sure you want to program the device(s) Yes\\No?\nAccepting will turn all devices Offline.", "Program Ethernet Device", MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button2))
				{
					Application.DoEvents();
					CKT_StaticFunctions.CursorWaiting();
					// First we put the documents Offline
					IKT_Document theDoc = m_AppTheApp.ActiveDocument;
					// Only documents that implement IKT_Document5 can be taken offline; any other
					// document is left as it is.
					if (theDoc != null && theDoc is IKT_Document5)
					{
						((IKT_Document5)theDoc).GoOffline(null);
					}
					System.Threading.Thread.Sleep(500);
					Cursor.Current = Cursors.Default;

					//get the Short filename value						
					StringBuilder lpShortPath = new StringBuilder("                                                                                                                                                                                                      "); //provide enough room for the filename - well over 80 will be needed!
					// GetShortPathName returns 0 on failure, and the long name is then used as it
					// stands.
					int iShortBufLen = 200;
					// tftp takes its arguments space-separated, so the path is sent in quotes; the
					// short 8.3 form is used where there is one, and the long name otherwise.
					if (Environment.OSVersion.Platform == PlatformID.Unix)
						lpShortPath = new StringBuilder(m_txtFileName.Text); // no kernel32 or 8.3 names here
					else if (0 == GetShortPathName(m_txtFileName.Text, lpShortPath, iShortBufLen))
						lpShortPath = new StringBuilder(m_txtFileName.Text);

					// Cancel is enabled only while the send is in progress; the finally block
					// disables it again on every exit path.
					m_btCancel.Enabled = true;
					InitialiseStatusBox();
					Cursor.Current = Cursors.WaitCursor;
					UpdateStatus("Connecting to Device.");
					System.Threading.Thread.Sleep(200);

					// Only a valid IP address may be passed on to tftp
					System.Net.IPAddress validAddress;
					// The address is checked after the status box has been reset. An invalid entry
					// therefore leaves "Connecting to Device." followed by the error, and the
					// return still runs the finally block.
					if (!System.Net.IPAddress.TryParse(m_IpAddressBox.Text, out validAddress))
					{
						UpdateStatus("Invalid IP Address entered.");
						return;
					}

					StringBuilder psArguments = new StringBuilder("-i ");
					psArguments.Append(m_IpAddressBox.Text);
					psArguments.Append(" PUT ");
					psArguments.Append("\"" + lpShortPath.ToString() + "\"");
					psArguments.Append(" X2");

					UpdateStatus("Preparing to send File");
					System.Threading.Thread.Sleep(200);

					UpdateStatus("Transfering File to " + m_IpAddressBox.Text);
					System.Threading.Thread.Sleep(500);

					// Process.Start returns as soon as tftp is launched. The "File sent" status
					// that follows is therefore shown without waiting for the transfer or reading
					// tftp's exit code.
					Process.Start("tftp.exe", psArguments.ToString());

					UpdateStatus("File sent to " + m_IpAddressBox.Text);
					System.Threading.Thread.Sleep(100);
				}
			}
			catch (Exception ex)
			{
				// Failures are reported in the page's status list rather than through
				// CKT_ErrorObject.
				UpdateStatus("Failed to Upgrade Unit");
				UpdateStatus(ex.Message);
			}
			finally
			{
				Cursor.Current = Cursors.Default;
				m_btCancel.Enabled = false;
			}
		}		

		#endregion protected functions

		#region Windows generated code

		/// <summary>
		/// Windows generated - Required method for Designer support - do not modify
		/// the contents of this method with the code editor
		/// </summary>
		private void InitializeComponent()
		{
			this.m_IpAddressBox = new RenreVio.Controls.TextBoxes.CKT_IPAddressBox();
			this.m_btTestConnection = new System.Windows.Forms.Button();
			m_Wizard.SuspendLayout();
			m_tabStep1.SuspendLayout();
			m_tabStep2.SuspendLayout();
			m_tabStep3.SuspendLayout();
			this.SuspendLayout();
			// 
			// m_btBrowse
			// 
			m_btBrowse.Name = "m_btBrowse";
			m_ToolTips.SetToolTip(this.m_btBrowse, "Browse PC for upgrade program");
			// 
			// m_btProgram
			// 
			m_btProgram.Name = "m_btProgram";
			m_ToolTips.SetToolTip(this.m_btProgram, "Program the device(s)");
			// 
			// m_btCancel
			// 
			m_btCancel.Name = "m_btCancel";
			m_ToolTips.SetToolTip(this.m_btCancel, "Cancel the programming.");
			// 
			// m_lblDeviceProgramName
			// 
			m_lblDeviceProgramName.Name = "m_lblDeviceProgramName";
			// 
			// m_lblStatus
			// 
			m_lblStatus.Name = "m_lblStatus";
			// 
			// m_txtFileName
			// 
			m_txtFileName.Name = "m_txtFileName";
			// 
			// m_lstStatus
			// 
			m_lstStatus.Name = "m_lstStatus";
			// 
			// m_Wizard
			// 
			m_Wizard.Name = "m_Wizard";
			// 
			// m_tabStep1
			// 
			m_tabStep1.Controls.Add(this.m_btTestConnection);
			m_tabStep1.Controls.Add(this.m_IpAddressBox);
			m_tabStep1.Name = "m_tabStep1";
			m_tabStep1.Controls.SetChildIndex(this.m_IpAddressBox, 0);
			m_tabStep1.Controls.SetChildIndex(this.m_btTestConnection, 0);
			m_tabStep1.Controls.SetChildIndex(this.m_btStep1_Next, 0);
			m_tabStep1.Controls.SetChildIndex(this.m_lblStep1Instructions1, 0);
			m_tabStep1.Controls.SetChildIndex(this.m_lblStep1Instructions2, 0);
			m_tabStep1.Controls.SetChildIndex(this.m_lblStep1Instructions3, 0);
			m_tabStep1.Controls.SetChildIndex(this.m_lblStep1Instructions4, 0);
			m_tabStep1.Controls.SetChildIndex(this.m_lblStep1Instructions5, 0);
			// 
			// m_tabStep2
			// 
			m_tabStep2.Name = "m_tabStep2";
			// 
			// m_tabStep3
			// 
			m_tabStep3.Name = "m_tabStep3";
			// 
			// m_btStep1_Next
			// 
			m_btStep1_Next.Name = "m_btStep1_Next";
			m_ToolTips.SetToolTip(this.m_btStep1_Next, "Go to Next Step");
			// 
			// m_btStep2_Next
			// 
			m_btStep2_Next.Name = "m_btStep2_Next";
			m_ToolTips.SetToolTip(this.m_btStep2_Next, "Go to Next Step");
			// 
			// m_btStep3_Back
			// 
			m_btStep3_Back.Name = "m_btStep3_Back";
			m_ToolTips.SetToolTip(this.m_btStep3_Back, "Got to Previous Step");
			// 
			// m_btStep2Back
			// 
			m_btStep2Back.Name = "m_btStep2Back";
			m_ToolTips.SetToolTip(this.m_btStep2Back, "Go to Previous Step");
			// 
			// m_lblStep3Instructions1
			// 
			m_lblStep3Instructions1.Name = "m_lblStep3Instructions1";
			// 
			// m_lblStep3Instructions2
			// 
			m_lblStep3Instructions2.Name = "m_lblStep3Instructions2";
			// 
			// m_lblStep3Instructions4
			// 
			m_lblStep3Instructions4.Name = "m_lblStep3Instructions4";
			// 
			// m_lblStep3Instructions3
			// 
			m_lblStep3Instructions3.Name = "m_lblStep3Instructions3";
			// 
			// m_lblStep3Instructions5
			// 
			m_lblStep3Instructions5.Name = "m_lblStep3Instructions5";
			// 
			// m_lblStep2Instructions5
			// 
			m_lblStep2Instructions5.Name = "m_lblStep2Instructions5";
			// 
			// m_lblStep2Instructions4
			// 
			m_lblStep2Instructions4.Name = "m_lblStep2Instructions4";
			// 
			// m_lblStep2Instructions3
			// 
			m_lblStep2Instructions3.Name = "m_lblStep2Instructions3";
			// 
			// m_lblStep2Instructions2
			// 
			m_lblStep2Instructions2.Name = "m_lblStep2Instructions2";
			// 
			// m_lblStep2Instructions1
			// 
			m_lblStep2Instructions1.Name = "m_lblStep2Instructions1";
			// 
			// m_lblStep1Instructions5
			// 
			this.m_lblStep1Instructions5.Name = "m_lblStep1Instructions5";
			this.m_lblStep1Instructions5.Text = "Enter IP Address of XPORT to upgrade";
			// 
			// m_lblStep1Instructions4
			// 
			m_lblStep1Instructions4.Name = "m_lblStep1Instructions4";
			// 
			// m_lblStep1Instructions3
			// 
			m_lblStep1Instructions3.Name = "m_lblStep1Instructions3";
			// 
			// m_lblStep1Instructions2
			// 
			m_lblStep1Instructions2.Name = "m_lblStep1Instructions2";
			// 
			// m_lblStep1Instructions1
			// 
			m_lblStep1Instructions1.Name = "m_lblStep1Instructions1";
			// 
			// m_IpAddressBox
			// 
			this.m_IpAddressBox.Location = new System.Drawing.Point(8, 128);
			this.m_IpAddressBox.MaxLength = 15;
			this.m_IpAddressBox.Name = "m_IpAddressBox";
			this.m_IpAddressBox.Size = new System.Drawing.Size(224, 26);
			this.m_IpAddressBox.TabIndex = 24;
			this.m_IpAddressBox.Text = "";
			this.m_ToolTips.SetToolTip(this.m_IpAddressBox, "Enterthe  IP adress for the device you want to update");
			// 
			// m_btTestConnection
			// 
			this.m_btTestConnection.Location = new System.Drawing.Point(160, 184);
			this.m_btTestConnection.Name = "m_btTestConnection";
			this.m_btTestConnection.Size = new System.Drawing.Size(168, 32);
			this.m_btTestConnection.TabIndex = 25;
			this.m_btTestConnection.Text = "Test Connection";
			this.m_ToolTips.SetToolTip(this.m_btTestConnection, "Test the the PC can communicate with a device at an IP adrress");
			this.m_btTestConnection.Click += new System.EventHandler(this.m_btTestConnection_Click);
			// 
			// CKT_MulticastEthernetUpgrade
			// 
			this.Name = "CKT_MulticastEthernetUpgrade";
			m_Wizard.ResumeLayout(false);
			m_tabStep1.ResumeLayout(false);
			m_tabStep2.ResumeLayout(false);
			m_tabStep3.ResumeLayout(false);
			this.ResumeLayout(false);

		}
		#endregion Windows generated code

		#region hand crafted code and event handlers
		protected internal override void btCancel_Clicked(System.Object sender, System.EventArgs e)
		{
			try
			{
				m_bContinueProcessing = false;
			}
			catch (Exception ex)
			{
				CKT_ErrorObject.AddError(KT_ErrorSeverity.ID_EXCEPTION, ex.Message, "Error Cancelling the device programming");
			}
		}

		/// <summary>
		/// Tests the typed address in two stages: a format check, then a ping. Only a successful
		/// ping enables Step 1's Next; every failure disables it again.
		/// </summary>
		private void m_btTestConnection_Click(object sender, System.EventArgs e)
		{
			bool success = true;

			Comms.CKT_EthernetPing theEthernetPing = new Comms.CKT_EthernetPing();

			// Check that the iP Address is in the correct format
			if (theEthernetPing.isIPAddress(this.m_IpAddressBox.Text)==false)
			{
				System.Windows.Forms.MessageBox.Show("Invalid IP Adress entered.  " + "\nPlease enter a valid IP address.", "Test Ethernet Connection", MessageBoxButtons.OK, MessageBoxIcon.Error);
				m_btStep1_Next.Enabled = false;
				success = false;
			}

			if (success)
			{
				System.Windows.Forms.Cursor.Current = Cursors.WaitCursor;
				// The ping gets a timeout of 10 and 3 repeats, passed as CKT_EthernetPing expects
				// them.
				theEthernetPing.Timeout = 10;
				theEthernetPing.Repeats = 3;
				short pingResult = theEthernetPing.ping(this.m_IpAddressBox.Text);
				System.Windows.Forms.Cursor.Current = Cursors.Default;

				// A nonzero ping result counts as success, and zero counts as failure.
				if (pingResult != 0)
				{
					System.Windows.Forms.MessageBox.Show("Connection Test Successful", "Test Ethernet Connection", MessageBoxButtons.OK, MessageBoxIcon.Information);
					m_btStep1_Next.Enabled = true;
				}
				else
				{
					System.Windows.Forms.MessageBox.Show("Connection Test Un-Successful", "Test Ethernet Connection", MessageBoxButtons.OK, MessageBoxIcon.Error);
					m_btStep1_Next.Enabled = false;
				}
			}
		}
		#endregion hand crafted code and event handlers
	}
}
