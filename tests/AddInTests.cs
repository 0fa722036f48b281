/*
 * Runs the example add-ins through the real application. The AddInTest constructor registers both
 * add-ins in config.xml before each test, and Devices collects the open example device windows.
 * The tests start CKT_Application under MessageBoxes, which records dialogs and can answer them.
 * They drive the menus and check loading, instance limits, removal, the window list, and a save
 * followed by a reopen.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using ExampleAddIn;
using RenreVio;
using RenveNia;
using Xunit;

namespace Tests
{
	/// <summary>
	/// A test with the example add-in registered in the program's config.xml with
	/// KTUpdateConfig, as an installer does.
	/// </summary>
	public abstract class AddInTest : ProgramTest
	{
		/// <summary>
		/// This is the directory the tests run from, where ExampleAddIn.dll is expected.
		/// </summary>
		protected static string BaseDir = AppDomain.CurrentDomain.BaseDirectory;

		protected AddInTest()
		{
			// The device add-in entry carries the DLL path, while the comms entry has only its
			// ProgID and name.
			KTUpdateConfigTests.RunTool(BaseDir, "Plugins", Path.Combine(BaseDir, "ExampleAddIn.dll"), "ExampleAddIn.CKT_ExampleAddIn", "Example Device", "false");
			KTUpdateConfigTests.RunTool(BaseDir, "CommsPlugins", "ExampleAddIn.CKT_ExampleCommsAddIn", "Example Serial", "false");
		}

		/// <summary>The example devices whose windows are open.</summary>
		protected static List<CKT_ExampleDevice> Devices()
		{
			List<CKT_ExampleDevice> devices = new List<CKT_ExampleDevice>();
			foreach (Form form in Application.OpenForms)
			{
				// Disposed windows are skipped, so only live devices are counted.
				if (form is CKT_ExampleDevice && !form.IsDisposed)
				{
					devices.Add((CKT_ExampleDevice)form);
				}
			}
			return devices;
		}
	}

	/// <summary>
	/// The device jobs, through the example add-in.
	/// </summary>
	public class AddInTests : AddInTest
	{
		[Fact]
		public void StartUpLoadsBothAddInsAndReportsAWrongOne()
		{
			// Adds a plugin entry with no real DLL behind it. Only the example add-in is expected
			// to load, and only the "Loading Add Ins" box is expected to show.
			KTUpdateConfigTests.RunTool(BaseDir, "Plugins", "/nowhere", "Missing.AddIn", "Missing", "false");
			using (MessageBoxes boxes = new MessageBoxes())
			{
				CKT_Application app = new CKT_Application();
				Assert.Equal(new string[] { "Loading Add Ins" }, boxes.Shown.ToArray());
				Assert.Single(app.AddIns.Items);
				Assert.Equal(CKT_ExampleDevice.DEVICE_TYPE_NAME, Menu(app, KT_AppMenuItem.ID_TOOLS_ADD_DEVICE).MenuItems[0].Text);
				Assert.Single((ArrayList)Field(app.CommsManager, "m_arrCommsDeviceTypes"));
				app.Close();
			}
		}

		[Fact]
		public void DevicesAreAddedWithinTheirLimitsRemovedListedAndSaved()
		{
			string file = Path.Combine(m_Dir, "Devices.KTG");
			List<int> offered = new List<int>();
			// The answer lambda reads choose when it runs, so changing it later changes the next
			// answer.
			int choose = 3;
			using (MessageBoxes boxes = new MessageBoxes())
			{
				boxes.Answers["CKT_AddMultipleDevices"] = form =>
				{
					ComboBox count = MessageBoxes.Find<ComboBox>(form);
					offered.Add(count.Items.Count);
					count.SelectedIndex = choose - 1;
					MessageBoxes.Click(form, "OK");
				};
				CKT_Application app = new CKT_Application();
				int others = Devices().Count;
				Menu(app, KT_AppMenuItem.NewFile).MenuItems[0].PerformClick();
				MenuItem addExample = Menu(app, KT_AppMenuItem.ID_TOOLS_ADD_DEVICE).MenuItems[0];
				addExample.PerformClick();
				choose = 1;
				addExample.PerformClick();
				// The first add is offered 4 and picks 3. The second is offered 1 (4 − 3) and
				// picks it, making 4 devices, and the menu item is then disabled.
				Assert.Equal(new int[] { CKT_ExampleDevice.MAX_INSTANCES, 1 }, offered.ToArray());
				Assert.False(addExample.Enabled);
				Assert.Equal(4, ((IKT_Document3)app.ActiveDocument).DeviceCount);

				MenuItem window = Menu(app, KT_AppMenuItem.ID_WINDOW);
				Assert.Equal(4, window.MenuItems.Count);
				window.MenuItems[0].PerformClick();
				Assert.False(window.MenuItems[0].Checked);

				MenuItem tools = Menu(app, KT_AppMenuItem.ID_TOOLS);
				// OnPopup is protected, so reflection raises the Tools popup as opening the menu
				// would, before a Remove Device entry is clicked.
				typeof(MenuItem).GetMethod("OnPopup", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(tools, new object[] { EventArgs.Empty });
				Menu(app, KT_AppMenuItem.ID_TOOLS_REMOVE_DEVICE).MenuItems[0].PerformClick();
				Assert.Equal(3, ((IKT_Document3)app.ActiveDocument).DeviceCount);
				Assert.Equal(3, window.MenuItems.Count);
				Assert.True(addExample.Enabled);

				// The 3 example devices plus 29 test devices make 32, at which point Add Device is
				// expected to be disabled.
				for (int i = 0; i < 29; i++)
				{
					app.ActiveDocument.AddDevice(new TestDevice());
				}
				Assert.False(Menu(app, KT_AppMenuItem.ID_TOOLS_ADD_DEVICE).Enabled);

				app.ActiveDocument.DocumentName = file;
				// One device is set to level 7 before saving; after reopening, some device must
				// hold 7 again.
				Devices()[0].Level = 7;
				Assert.True(app.ActiveDocument.SaveFile());
				Menu(app, KT_AppMenuItem.ID_FILE_CLOSE).PerformClick();
				// Closing the document must close all of its device windows.
				Assert.Equal(others, Devices().Count);

				app.OpenDocument(file);
				Assert.Equal(3, ((IKT_Document3)app.ActiveDocument).DeviceTypeInstanceCount(CKT_ExampleDevice.DEVICE_TYPE_NAME));
				Assert.Contains(Devices(), device => device.Level == 7);
				app.Close();
			}
		}
	}
}
