using System;
using System.Collections;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.NetworkInformation;
using System.Net.Sockets;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using RenreVio.FirmwareUpgrade;
using RenveNia;
using Xunit;

namespace Tests
{
	/// <summary>
	/// The firmware upgrade dialog, as the example add-in opens it, with a TFTP server and a
	/// multicast receiver standing in for the units. Runs only in a loopback-only namespace.
	/// </summary>
	public class FirmwareTests : ProgramTest
	{
		static bool LoopbackOnly()
		{
			// Returns false at the first adapter that is not loopback. With no adapters at all,
			// the loop does not run and the result is true.
			foreach (NetworkInterface adapter in NetworkInterface.GetAllNetworkInterfaces())
			{
				if (NetworkInterfaceType.Loopback != adapter.NetworkInterfaceType)
				{
					return false;
				}
			}
			return true;
		}

		static void Run(string command, string arguments)
		{
			// Runs a command and waits for it to exit. Its output is redirected away from the
			// test's console, and its exit code is not checked.
			ProcessStartInfo psi = new ProcessStartInfo(command, arguments);
			psi.UseShellExecute = false;
			psi.RedirectStandardOutput = true;
			psi.RedirectStandardError = true;
			using (Process process = Process.Start(psi))
			{
				process.WaitForExit();
			}
		}

		/// <summary>Shows the dialog's page for this device and runs Test on it.</summary>
		void WithPage(string device, Action<CKT_FirmwareUpgradePageBase> Test)
		{
			// The handler looks only at the children of the tree's first root node. The page
			// matching the device name is selected and passed to Test, and the dialog is then
			// closed. If no node matches, Test never runs.
			using (MessageBoxes boxes = new MessageBoxes(DialogResult.Yes))
			{
				CKT_Application app = new CKT_Application();
				boxes.Answers["CKT_FirmwareUpgrade"] = form =>
				{
					TreeView tree = MessageBoxes.Find<TreeView>(form);
					foreach (TreeNode node in tree.Nodes[0].Nodes)
					{
						if (node.Text == device)
						{
							tree.SelectedNode = node;
							Test((CKT_FirmwareUpgradePageBase)node.Tag);
						}
					}
					form.Close();
				};
				using (CKT_FirmwareUpgrade firmware = new CKT_FirmwareUpgrade(app))
				{
					firmware.ShowDialog(app);
				}
				app.Close();
			}
		}

		static void Program(CKT_FirmwareUpgradePageBase page, string file)
		{
			((TextBox)Field(page, "m_txtFileName")).Text = file;
			// Calls the page's private Program click handler with a null sender, as the button
			// would.
			typeof(CKT_FirmwareUpgradePageBase).GetMethod("m_btProgram_Click", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(page, new object[] { null, EventArgs.Empty });
		}

		static string Status(CKT_FirmwareUpgradePageBase page)
		{
			return string.Join("|", new ArrayList(((ListBox)Field(page, "m_lstStatus")).Items).ToArray());
		}

		[Fact]
		public void TestConnectionChecksTheAddressAndPings()
		{
			Assert.True(LoopbackOnly());
			// The starting values are the opposite of what is asserted, so a page that is not
			// found fails the test.
			bool good = false, malformed = true;
			WithPage("Helix XPORT", page =>
			{
				TextBox address = (TextBox)Field(page, "m_IpAddressBox");
				Button next = (Button)Field(page, "m_btStep1_Next");
				// A four-part address enables the Next button. The three-part address "127.0.1"
				// leaves it disabled.
				address.Text = "127.0.0.1";
				MessageBoxes.Click(page, "Test Connection");
				good = next.Enabled;
				address.Text = "127.0.1";
				MessageBoxes.Click(page, "Test Connection");
				malformed = next.Enabled;
			});
			Assert.True(good);
			Assert.False(malformed);
		}

		[Fact]
		public void XportProgramIsSentByTftpAsX2()
		{
			Assert.True(LoopbackOnly());
			string served = Path.Combine(m_Dir, "served");
			Directory.CreateDirectory(served);
			// The served directory is made writable for everyone so the server can create the
			// received file in it. The -c flag lets clients create files, and -L keeps the server
			// in the foreground so Kill stops it.
			Run("chmod", "777 " + served);
			// A name with a space reaches tftp whole.
			string rom = Path.Combine(m_Dir, "Unit 1.ROM");
			byte[] program = new byte[3000];
			// The fixed seed gives the same file contents on every run.
			new Random(7).NextBytes(program);
			File.WriteAllBytes(rom, program);
			ProcessStartInfo psi = new ProcessStartInfo("in.tftpd", "-4 -L -c -u root -s " + served);
			psi.UseShellExecute = false;
			psi.RedirectStandardOutput = true;
			psi.RedirectStandardError = true;
			string status = null;
			bool found = false, missing = true;
			using (Process server = Process.Start(psi))
			{
				Environment.CurrentDirectory = AppDomain.CurrentDomain.BaseDirectory;
				WithPage("Helix XPORT", page =>
				{
					// A name changed without a key press, as Delete or a paste does, is checked on leaving.
					TextBox name = (TextBox)Field(page, "m_txtFileName");
					// The leave handler is called directly. An existing file enables the Program
					// button, and a missing one disables it.
					MethodInfo leave = typeof(CKT_FirmwareUpgradePageBase).GetMethod("m_txtFileName_Leave", BindingFlags.NonPublic | BindingFlags.Instance);
					name.Text = rom;
					leave.Invoke(page, new object[] { name, EventArgs.Empty });
					found = ((Button)Field(page, "m_btProgram")).Enabled;
					name.Text = rom + ".gone";
					leave.Invoke(page, new object[] { name, EventArgs.Empty });
					missing = ((Button)Field(page, "m_btProgram")).Enabled;
					((TextBox)Field(page, "m_IpAddressBox")).Text = "127.0.0.1";
					Program(page, rom);
					status = Status(page);
				});
				string received = Path.Combine(served, "X2");
				// Polls for up to 100 times 100 ms, until X2 exists with the full length. The
				// server is then stopped and the contents compared.
				for (int i = 0; i < 100 && !(File.Exists(received) && new FileInfo(received).Length == program.Length); i++)
				{
					Thread.Sleep(100);
				}
				server.Kill();
				Assert.Equal(program, File.ReadAllBytes(received));
			}
			Assert.True(found);
			Assert.False(missing);
			Assert.Contains("Transfering File to 127.0.0.1", status);
			Assert.Contains("File sent to 127.0.0.1", status);
		}

		[Fact]
		public void Dn9331ProgramIsSentToTheMulticastGroup()
		{
			Assert.True(LoopbackOnly());
			// Multicast is enabled on lo, and the whole multicast range is routed through it, so
			// the group's packets stay on loopback.
			Run("ip", "link set lo multicast on");
			Run("ip", "route replace 224.0.0.0/4 dev lo");
			string gz = Path.Combine(m_Dir, "Unit.GZ");
			byte[] program = new byte[2500];
			new Random(9).NextBytes(program);
			File.WriteAllBytes(gz, program);
			MemoryStream received = new MemoryStream();
			string target = null, status = null;
			using (UdpClient unit = new UdpClient())
			{
				// Reuse lets the port be bound alongside other listeners. The 5 s timeout makes a
				// Receive that gets nothing throw instead of blocking forever.
				unit.Client.SetSocketOption(SocketOptionLevel.Socket, SocketOptionName.ReuseAddress, true);
				unit.Client.Bind(new IPEndPoint(IPAddress.Any, 7000));
				unit.JoinMulticastGroup(IPAddress.Parse("225.0.0.39"));
				unit.Client.ReceiveTimeout = 5000;
				Thread receiver = new Thread(() =>
				{
					IPEndPoint from = new IPEndPoint(IPAddress.Any, 0);
					// The first datagram carries the target name. Each later one is a block of the
					// file, appended until an empty datagram ends the loop.
					target = System.Text.Encoding.ASCII.GetString(unit.Receive(ref from));
					for (byte[] block = unit.Receive(ref from); block.Length > 0; block = unit.Receive(ref from))
					{
						received.Write(block, 0, block.Length);
					}
				});
				receiver.Start();
				WithPage("DN9331", page =>
				{
					Program(page, gz);
					status = Status(page);
				});
				// Waits for the receiver, after the dialog has closed, before the received bytes
				// are compared.
				receiver.Join();
			}
			Assert.Equal("ramdisk", target);
			Assert.Equal(program, received.ToArray());
			Assert.Contains("File sent to 225.0.0.39:7000", status);
		}
	}
}
