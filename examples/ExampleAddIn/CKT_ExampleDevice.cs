using System;
using System.Collections;
using System.Drawing;
using System.Windows.Forms;
using System.Xml;
using RenreVio;

namespace ExampleAddIn
{
	/// <summary>
	/// The example device: a window holding one level, saved with the document together with
	/// the port the unit is assigned to and the window's place.
	/// </summary>
	public class CKT_ExampleDevice : CKT_SceneManagerBase
	{
		public const string DEVICE_TYPE_NAME = "Example Device";
		public const int MAX_INSTANCES = 4;
		private NumericUpDown m_nudLevel = new NumericUpDown();
		private decimal m_SavedLevel = 0;
		private CKT_FormState m_FormState;

		public CKT_ExampleDevice()
		{
			DeviceType = new CKT_DeviceType(DEVICE_TYPE_NAME, "ExampleAddIn.CKT_ExampleDevice", true, MAX_INSTANCES);
			UnitName = "Unit";
			DevicePortConfiguration.DeviceType = DEVICE_TYPE_NAME;
			DevicePortConfiguration.UnitName = UnitName;
			DevicePortConfiguration.CommsDeviceTypes = new ArrayList(new string[] { CKT_ExampleSerialType.TYPE_NAME });
			Text = DEVICE_TYPE_NAME;
			Label lblLevel = new Label();
			lblLevel.Text = "Level";
			lblLevel.Location = new Point(8, 12);
			lblLevel.Size = new Size(60, 20);
			m_nudLevel.Location = new Point(72, 10);
			Controls.Add(lblLevel);
			Controls.Add(m_nudLevel);
			m_FormState = new CKT_FormState(this);
			UpdateMenuItems();
		}

		/// <summary>
		/// The device's state.
		/// </summary>
		public decimal Level
		{
			get { return m_nudLevel.Value; }
			set { m_nudLevel.Value = value; }
		}

		protected override bool CheckIfDirty()
		{
			return base.CheckIfDirty() || m_SavedLevel != m_nudLevel.Value;
		}

		/// <summary>
		/// Reads the ExampleDevice element that follows the device type and the window state in
		/// it, leaving the reader on its end tag.
		/// </summary>
		public override bool ReadXML(XmlReader xmlFileReader)
		{
			if (!xmlFileReader.IsStartElement("ExampleDevice"))
			{
				return false;
			}
			m_SavedLevel = decimal.Parse(xmlFileReader.GetAttribute("Level"));
			m_nudLevel.Value = m_SavedLevel;
			DevicePortConfiguration.AssignedPort = xmlFileReader.GetAttribute("Port");
			xmlFileReader.Read();
			return m_FormState.ReadXML(xmlFileReader);
		}

		/// <summary>
		/// Writes the device type, then the level, the assigned port and the window state.
		/// </summary>
		public override bool WriteXML(XmlWriter xmlFileWriter)
		{
			((IKT_XMLPersist)DeviceType).WriteXML(xmlFileWriter);
			xmlFileWriter.WriteStartElement("ExampleDevice");
			xmlFileWriter.WriteAttributeString("Level", m_nudLevel.Value.ToString());
			xmlFileWriter.WriteAttributeString("Port", DevicePortConfiguration.AssignedPort);
			m_FormState.WriteXML(xmlFileWriter);
			xmlFileWriter.WriteFullEndElement();
			m_SavedLevel = m_nudLevel.Value;
			IsDirty = false;
			return true;
		}
	}
}
