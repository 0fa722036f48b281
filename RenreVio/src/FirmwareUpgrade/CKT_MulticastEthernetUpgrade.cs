using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Windows.Forms;

namespace RenreVio.FirmwareUpgrade
{
	/// <summary>
	/// Upgrade page for units that take their program from a UDP multicast group: the chosen file
	/// is sent to the group and port given to Initialise, as the target name, then the file in
	/// blocks, then an empty datagram that ends the transfer.
	/// </summary>
	public class CKT_MulticastEthernetUpgrade : CKT_FirmwareUpgradePageBase
	{
		/// <summary>
		/// Size of the file blocks sent.
		/// </summary>
		private const int BLOCK_SIZE = 1024;

		#region other Variables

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
		public CKT_MulticastEthernetUpgrade(IKT_Application theApplication)
		{
			m_AppTheApp = theApplication;
		}

		/// <summary>
		/// Initialises the control
		/// </summary>
		/// <param name="TargetName">string: Name of Program to Upgrade</param>
		/// <param name="ipAddress">string: multicast group the units listen on, eg 225.0.0.39</param>
		/// <param name="port">int UDP port of the group eg 7000</param>
		public void Initialise(string TargetName, string ipAddress, int port)
		{
			m_sTargetName = TargetName;
			m_sIP_Address = ipAddress;
			m_iPort = port;
		}

		#endregion constructors and initialisation functions

		#region Protected functions

		/// <summary>
		/// Sends the chosen file to the multicast group, reporting each step.
		/// </summary>
		protected internal override void m_btProgram_Clicked(System.Object sender, System.EventArgs e)
		{
			try
			{
				if (DialogResult.Yes == MessageBox.Show("Are you sure you want to program the device(s) Yes\\No?\nAccepting will turn all devices Offline.", "Program Ethernet Device", MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button2))
				{
					IKT_Document theDoc = m_AppTheApp.ActiveDocument;
					if (theDoc != null && theDoc is IKT_Document5)
					{
						((IKT_Document5)theDoc).GoOffline(null);
					}
					InitialiseStatusBox();
					UpdateStatus("Reading " + m_txtFileName.Text);
					byte[] program = File.ReadAllBytes(m_txtFileName.Text);
					IPEndPoint group = new IPEndPoint(IPAddress.Parse(m_sIP_Address), m_iPort);
					UpdateStatus("Transfering File to " + group);
					using (UdpClient client = new UdpClient())
					{
						byte[] target = Encoding.ASCII.GetBytes(m_sTargetName);
						client.Send(target, target.Length, group);
						for (int offset = 0; offset < program.Length; offset += BLOCK_SIZE)
						{
							byte[] block = new byte[Math.Min(BLOCK_SIZE, program.Length - offset)];
							Array.Copy(program, offset, block, 0, block.Length);
							client.Send(block, block.Length, group);
						}
						client.Send(new byte[0], 0, group);
					}
					UpdateStatus("File sent to " + group);
				}
			}
			catch (Exception ex)
			{
				UpdateStatus("Failed to Upgrade Unit");
				UpdateStatus(ex.Message);
			}
		}

		#endregion protected functions
	}
}
