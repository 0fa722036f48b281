/*
 * Drives the comms manager's page inside the System Configuration dialog through scripted dialog
 * handlers, then checks the port list the manager keeps. Each test creates a CKT_Application
 * inside a MessageBoxes scope and registers handlers keyed by form type name. Each handler fills
 * in and closes its dialog when a menu click or ShowDialog brings it up. The port list is read
 * from the manager's private field through Field, and LastPort treats the end of that list as the
 * newest port.
 */
using System;
using System.Collections;
using System.Diagnostics;
using System.IO;
using System.Windows.Forms;
using System.Xml;
using ExampleAddIn;
using RenreVio;
using RenreVioCommsLib;
using RenveNia;
using Xunit;

namespace Tests
{
	/// <summary>
	/// The comms manager's page in System Configuration, with the example comms type.
	/// </summary>
	public class CommsTests : AddInTest
	{
		/// <summary>Selects the tree node with this text in a configuration dialog.</summary>
		static void SelectNode(Form dialog, string Text)
		{
			TreeView tree = MessageBoxes.Find<TreeView>(dialog);
			// The copied list grows as children are appended at the bottom of the loop, and Count
			// is read again on each pass, so this is a breadth-first walk over the whole tree. The
			// walk returns at the first node whose text matches; if none matches, nothing is
			// selected.
			ArrayList nodes = new ArrayList(tree.Nodes);
			for (int i = 0; i < nodes.Count; i++)
			{
				TreeNode node = (TreeNode)nodes[i];
				if (node.Text == Text)
				{
					tree.SelectedNode = node;
					return;
				}
				nodes.AddRange(node.Nodes);
			}
		}

		/// <summary>
		/// Reads the manager's private port list by reflection; the cast only holds while that
		/// field is an ArrayList.
		/// </summary>
		static ArrayList Ports(CKT_Application app)
		{
			return (ArrayList)Field(app.CommsManager, "m_arrSystemPorts");
		}

		/// <summary>The port added last.</summary>
		static CKT_Port LastPort(CKT_Application app)
		{
			// With no ports, the index is -1 and ArrayList throws ArgumentOutOfRangeException.
			return (CKT_Port)Ports(app)[Ports(app).Count - 1];
		}

		[Fact]
		public void PortsAreAddedAssignedDeletedAndKeptAcrossARestart()
		{
			// Deleting the settings file first means the port counts below start from whatever the
			// program creates with no saved ports. File.Delete does not throw when the file is
			// absent.
			string settings = Path.Combine(BaseDir, "ElgarComms.XML");
			File.Delete(settings);
			ArrayList serialPorts = new ArrayList();
			// The configuration handler calls through this variable, so each PerformClick below
			// runs whichever script step holds at that moment.
			Action<Form> step = null;
			using (MessageBoxes boxes = new MessageBoxes(DialogResult.Yes))
			{
				boxes.Answers["CKT_SystemConfiguration"] = form => step(form);
				boxes.Answers["CKT_Port"] = form =>
				{
					MessageBoxes.Find<TextBox>(form).Text = "Rack";
					MessageBoxes.Find<ComboBox>(form, c => c.Items.Contains(CKT_ExampleSerialType.TYPE_NAME)).SelectedItem = CKT_ExampleSerialType.TYPE_NAME;
					ComboBox comPort = MessageBoxes.Find<ComboBox>(form, c => c.Items.Contains("Not Assigned"));
					// Keeps every entry the port dialog offers, so the check below can compare
					// them with the host's serial devices.
					serialPorts.AddRange(comPort.Items);
					comPort.SelectedItem = "COM 1";
					MessageBoxes.Click(form, "OK");
				};
				CKT_Application app = new CKT_Application();
				MenuItem newFile;
				app.GetMenuItem(KT_AppMenuItem.NewFile, out newFile);
				newFile.MenuItems[0].PerformClick();
				IKT_Device device;
				Assert.True(app.GlobalDeviceList.CreateDevice(CKT_ExampleDevice.DEVICE_TYPE_NAME, out device));
				// Adding a device gives the routing page's device grid a row 0 to assign a port
				// to.
				app.ActiveDocument.AddDevice(device);
				Control page = (Control)app.CommsManager;
				MenuItem tools;
				app.GetMenuItem(KT_AppMenuItem.ID_TOOLS, out tools);
				// The last entry of the Tools menu is taken to be System Configuration.
				MenuItem systemConfiguration = tools.MenuItems[tools.MenuItems.Count - 1];

				step = form =>
				{
					SelectNode(form, "Routing");
					// Add Port raises the port dialog, which the CKT_Port handler above answers
					// with "Rack", the example serial type and COM 1.
					MessageBoxes.Click(page, "Add Port");
					DataGrid devices = (DataGrid)Field(page, "m_dgDeviceList");
					devices.CurrentRowIndex = 0;
					((ComboBox)Field(page, "m_cbAssign")).SelectedItem = "Rack";
					MessageBoxes.Click(form, "OK");
				};
				systemConfiguration.PerformClick();
				int ports = Ports(app).Count;
				Assert.Equal("Rack", LastPort(app).PortName);
				Assert.Equal("COM 1", LastPort(app).CommsSettings);
				Assert.Equal("COM 1", ((CKT_SerialCommsDevice)Field(LastPort(app), "m_CommsDevice")).Settings.PortName);
				// COM 1 is in the offered list exactly when /dev/ttyS0 exists on the host.
				Assert.Equal(File.Exists("/dev/ttyS0"), serialPorts.Contains("COM 1"));
				Assert.Equal("Rack", ((IKT_Device2)device).DevicePortConfiguration.AssignedPort);

				// The deletion drops the count by one while the dialog is open. The Cancel that
				// follows must restore the port, which the two asserts after the click check.
				step = form =>
				{
					SelectNode(form, "Routing");
					((DataGrid)Field(page, "m_dgPortList")).CurrentRowIndex = ports - 1;
					MessageBoxes.Click(page, "Delete Port");
					Assert.Equal(ports - 1, Ports(app).Count);
					MessageBoxes.Click(form, "Cancel");
				};
				systemConfiguration.PerformClick();
				Assert.Equal(ports, Ports(app).Count);
				Assert.False(LastPort(app).IsDisposed);
				app.ActiveDocument.DocumentName = Path.Combine(m_Dir, "Assigned.KTG");
				app.ActiveDocument.SaveFile();
				app.Close();

				// A second application instance reads the saved settings back, so the port must
				// survive the restart with its name and type.
				CKT_Application restarted = new CKT_Application();
				Assert.Equal("Rack", LastPort(restarted).PortName);
				Assert.Equal(CKT_ExampleSerialType.TYPE_NAME, LastPort(restarted).CommsPortType);
				restarted.Close();
			}
		}
			[Fact]
		public void DetectDevicesFindsAndNamesTheUnit()
		{
			// The unit runs under mono and gets its name as a quoted argument, because the name
			// contains spaces.
			ProcessStartInfo psi = new ProcessStartInfo("mono", "\"" + Path.Combine(BaseDir, "EthernetUnit.exe") + "\" \"Stage Rack 1\"");
			psi.UseShellExecute = false;
			psi.RedirectStandardOutput = true;
			using (Process unit = Process.Start(psi))
			using (MessageBoxes boxes = new MessageBoxes(DialogResult.Yes))
			{
				// Blocks until the unit writes its first line, so the search does not start before
				// the unit is listening.
				unit.StandardOutput.ReadLine();
				// The search runs on a thread of its own and must reach the dialog's controls through it.
				Control.CheckForIllegalCrossThreadCalls = true;
				ArrayList found = new ArrayList();
				ArrayList named = new ArrayList();
				CKT_Application app = new CKT_Application();
				Control page = (Control)app.CommsManager;
				// Refresh fills the Ethernet list, and that list is copied before naming starts.
				// The naming search then runs while a Forms timer, ticking on the dialog's own
				// thread every 100 ms, polls for the Exit button to become enabled. At that point,
				// the list is copied again and the dialog closed.
				boxes.Answers["CKT_FindPortNames"] = form =>
				{
					ListBox ethernet = (ListBox)Field(form, "m_lbxEthernetPorts");
					MessageBoxes.Click(form, "Refresh Device Lists");
					found.AddRange(ethernet.Items);
					MessageBoxes.Click(form, "Find Ethernet Device Names");
					Timer finished = new Timer();
					finished.Interval = 100;
					int ticks = 0;
					finished.Tick += delegate
					{
						// A search that has not finished in 30 s is given up.
						if (MessageBoxes.Find<Button>(form, b => b.Text == "Exit").Enabled || 300 < ++ticks)
						{
							finished.Dispose();
							named.AddRange(ethernet.Items);
							form.Close();
						}
					};
					finished.Start();
				};
				boxes.Answers["CKT_SystemConfiguration"] = form =>
				{
					SelectNode(form, "Routing");
					// Detect Devices opens the port-name dialog modally, so this click returns
					// only after the handler above has closed it.
					MessageBoxes.Click(page, "Detect Devices");
					MessageBoxes.Click(form, "Cancel");
				};
				((Form)app.SystemConfig).ShowDialog(app);
				// The flag is static, so it is reset here before later tests run.
				Control.CheckForIllegalCrossThreadCalls = false;
				Assert.Contains("127.0.0.1", found.ToArray());
				Assert.Contains("Stage Rack 1", named.ToArray());
				app.Close();
				unit.Kill();
			}
		}
			[Fact]
		public void PortsAreExportedAndImported()
		{
			string file = Path.Combine(m_Dir, "Ports.PRT");
			using (MessageBoxes boxes = new MessageBoxes(DialogResult.Yes))
			{
				boxes.Answers["CKT_Port"] = form =>
				{
					MessageBoxes.Find<TextBox>(form).Text = "Export";
					MessageBoxes.Find<ComboBox>(form, c => c.Items.Contains(CKT_ExampleSerialType.TYPE_NAME)).SelectedItem = CKT_ExampleSerialType.TYPE_NAME;
					MessageBoxes.Click(form, "OK");
				};
				// One handler serves both the export and the import file dialogs. It types the
				// path into the editable combo box and clicks whichever of Save or Open the dialog
				// shows.
				boxes.Answers["DialogForm"] = form =>
				{
					MessageBoxes.Find<ComboBox>(form, c => c.DropDownStyle == ComboBoxStyle.DropDown).Text = file;
					MessageBoxes.Find<Button>(form, b => b.Text == "Save" || b.Text == "Open").PerformClick();
				};
				CKT_Application app = new CKT_Application();
				Control page = (Control)app.CommsManager;
				int exported = 0;
				boxes.Answers["CKT_SystemConfiguration"] = form =>
				{
					SelectNode(form, "Routing");
					MessageBoxes.Click(page, "Add Port");
					MessageBoxes.Click(page, "Export");
					// Records the count with the new port present. Deleting that port and then
					// importing must bring the count back to this value.
					exported = Ports(app).Count;
					((DataGrid)Field(page, "m_dgPortList")).CurrentRowIndex = exported - 1;
					MessageBoxes.Click(page, "Delete Port");
					MessageBoxes.Click(page, "Import");
					MessageBoxes.Click(form, "OK");
				};
				((Form)app.SystemConfig).ShowDialog(app);
				Assert.Contains("Name=\"Export\"", File.ReadAllText(file));
				Assert.Equal(exported, Ports(app).Count);
				Assert.Equal("Export", LastPort(app).PortName);
				Assert.Equal(CKT_ExampleSerialType.TYPE_NAME, LastPort(app).CommsPortType);
				Assert.NotEmpty((ArrayList)Field(LastPort(app).Clone(), "m_arrCommsDeviceTypeList"));

				// A port whose saved type can no longer be created does not load as a good one.
				XmlTextReader reader = new XmlTextReader(new StringReader(File.ReadAllText(file).Replace("CommsDeviceCLSID=\"ExampleAddIn.", "CommsDeviceCLSID=\"Missing.")));
				while (reader.Read() && !reader.IsStartElement("PORT"))
				{
				}
				Assert.False(new CKT_Port((IKT_CommsManagerPort)app.CommsManager).ReadXML(reader));
				app.Close();
			}
		}
	}
}
