using System;
using System.IO;
using System.Windows.Forms;
using System.Xml;
using RenreVio;
using RenveNia;
using Xunit;

namespace Tests
{
	/// <summary>
	/// A device of the kind add-ins supply: it saves its own state after its device type.
	/// </summary>
	public class TestDevice : CKT_SceneManagerBase
	{
		public string State = "";
		public bool Fails;

		public TestDevice()
		{
			DeviceType = new CKT_DeviceType("TestDevice", "Tests.TestDevice", true, 2);
		}

		public override bool ReadXML(XmlReader xmlFileReader)
		{
			State = xmlFileReader.GetAttribute("Value");
			xmlFileReader.Read();
			return true;
		}

		public override bool WriteXML(XmlWriter xmlFileWriter)
		{
			((IKT_XMLPersist)DeviceType).WriteXML(xmlFileWriter);
			xmlFileWriter.WriteStartElement("TestState");
			xmlFileWriter.WriteAttributeString("Value", State);
			xmlFileWriter.WriteFullEndElement();
			return !Fails;
		}
	}

	/// <summary>
	/// The library's documents and device lists, hosted by the program's main window.
	/// </summary>
	public class DocumentTests : ProgramTest
	{
		[Fact]
		public void DocumentWithDevicesRoundTripsAndKeepsItsLimits()
		{
			string file = Path.Combine(m_Dir, "Devices.KTG");
			using (new MessageBoxes())
			{
				CKT_Application app = new CKT_Application();
				app.GlobalDeviceList.AddDeviceType(new TestDevice().DeviceType);
				MenuItem addTestDevice = Menu(app, KT_AppMenuItem.ID_TOOLS_ADD_DEVICE).MenuItems[0];

				Menu(app, KT_AppMenuItem.NewFile).MenuItems[0].PerformClick();
				IKT_Document document = app.ActiveDocument;
				TestDevice device = new TestDevice();
				device.State = "42";
				Assert.True(document.AddDevice(device));
				Assert.True(addTestDevice.Enabled);
				Assert.True(document.AddDevice(new TestDevice()));
				Assert.False(addTestDevice.Enabled);
				Assert.Equal(2, ((IKT_Document3)document).DeviceCount);

				document.DocumentName = file;
				Assert.True(document.SaveFile());
				Assert.True(app.ActiveDocument.CloseDocument());

				IKT_Document reopened = app.OpenDocument(file);
				Assert.Equal(2, ((IKT_Document3)reopened).DeviceTypeInstanceCount("TestDevice"));
				Assert.Contains("42", File.ReadAllText(file));

				// A device that fails to write fails the save, and the document stays unsaved.
				TestDevice failing = new TestDevice();
				failing.Fails = true;
				reopened.AddDevice(failing);
				Assert.False(reopened.SaveFile());
				Assert.True(reopened.IsDirty);
				app.Close();
			}
		}

		[Fact]
		public void DevicesAndDocumentsCloseWithNobodyListeningAndUnknownDevicesAreNotCreated()
		{
			using (MessageBoxes boxes = new MessageBoxes())
			{
				CKT_Application app = new CKT_Application();
				// An add-in's own device list, with no document told of removals.
				CKT_Devices devices = new CKT_Devices(app);
				TestDevice listed = new TestDevice();
				devices.New(listed);
				devices.Close(listed);
				Assert.Equal(0, devices.Count);

				// A device disposed through IDisposable, as a using block does, is disposed.
				TestDevice device = new TestDevice();
				((IDisposable)device).Dispose();
				Assert.True(device.IsDisposed);

				// A type whose class cannot be created gives no device and an error, not an exception.
				app.GlobalDeviceList.AddDeviceType(new CKT_DeviceType("Ghost", "No.Such.Device", true, 1));
				IKT_Device ghost;
				Assert.False(app.GlobalDeviceList.CreateDevice("Ghost", out ghost));
				Assert.Null(ghost);
				Assert.Contains("Creating a new device.", boxes.Shown);

				// A document whose close nobody listens for still closes.
				Menu(app, KT_AppMenuItem.NewFile).MenuItems[0].PerformClick();
				IKT_Document document = app.ActiveDocument;
				((IKT_Document_Events)document).OnDocumentClose -= (DocumentClose)Delegate.CreateDelegate(typeof(DocumentClose), app, typeof(CKT_Application).GetMethod("OnDocumentClose", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance));
				Assert.True(document.CloseDocument());
				Assert.True(((Form)document).IsDisposed);
				Assert.DoesNotContain("Closing Document", boxes.Shown);
				Assert.DoesNotContain("Error Closing Document", boxes.Shown);
				app.Close();
			}
		}
	}
}
