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
			return true;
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
				app.Close();
			}
		}
	}
}
