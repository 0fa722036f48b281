using System;
using System.Xml;

namespace RenreVio
{
	/// <summary>
	/// Information about a type of device available in all packages
	/// </summary>
	[Serializable]
	public class CKT_DeviceType : IKT_DeviceType2
	{
		#region member variables
		private const int m_ClassVersion = 1;
		private string m_sDeviceTypeName = "";		
		private string m_sClassID = "";
		private bool   m_bAddable = false;
		/// <summary>
		/// Defaults to 32 when it is not set by a constructor or read from a file that has a Max
		/// attribute.
		/// </summary>
		private int m_MaxInstances = 32;
		#endregion

		#region Constructors
		/// <summary>
		/// constructor
		/// </summary>
		public CKT_DeviceType()
		{}

		/// <summary>
		/// constructor
		/// </summary>
		/// <param name="DeviceTypeName">string: User friendly name of device Type</param>
		/// <param name="ClassID">string: GUID of Class to create</param>
		/// <param name="AddableDevice">boolean: Can this thing be added to the meter (ie can you instantiate this device type through toobox/drag-drop)</param>
		public CKT_DeviceType(string DeviceTypeName, string ClassID, bool AddableDevice)
		{
			Initialise(DeviceTypeName, ClassID, AddableDevice);
		}

		/// <summary>
		/// constructor
		/// </summary>
		/// <param name="DeviceTypeName">string: User friendly name of device Type</param>
		/// <param name="ClassID">string: GUID of Class to create</param>
		/// <param name="AddableDevice">boolean: Can this thing be added to the meter (ie can you instantiate this device type through toobox/drag-drop)</param>
		/// <param name="MaxInstances">int: pretty simple - the max nbr of instances that can be created of this type of device. For example, only one G5 bulk SOE recorded can exist in a document</param>
		public CKT_DeviceType(string DeviceTypeName, string ClassID, bool AddableDevice, int MaxInstances)
		{
			Initialise(DeviceTypeName, ClassID, AddableDevice, MaxInstances);
		}
		#endregion

		#region Initialisation
		/// <summary>
		/// Initialisation function
		/// </summary>
		/// <param name="DeviceTypeName">string: User friendly name of device Type</param>
		/// <param name="ClassID">string: GUID of Class to create</param>
		/// <param name="AddableDevice">boolean: Can this thing be added to the meter (ie can you instantiate this device type through toobox/drag-drop)</param>

		public void Initialise(string DeviceTypeName, string ClassID, bool AddableDevice)
		{
			m_sDeviceTypeName = DeviceTypeName;
			m_sClassID = ClassID;
			m_bAddable = AddableDevice;
		}

		/// <summary>
		/// Initialisation function
		/// </summary>
		/// <param name="DeviceTypeName">string: User friendly name of device Type</param>
		/// <param name="ClassID">string: GUID of Class to create</param>
		/// <param name="AddableDevice">boolean: Can this thing be added to the meter (ie can you instantiate this device type through toobox/drag-drop)</param>
		/// <param name="MaxInstances">int: pretty simple - the max nbr of instances that can be created of this type of device. For example, only one G5 bulk SOE recorded can exist in a document</param>

		public void Initialise(string DeviceTypeName, string ClassID, bool AddableDevice, int MaxInstances)
		{
			m_sDeviceTypeName = DeviceTypeName;
			m_sClassID = ClassID;
			m_bAddable = AddableDevice;
			m_MaxInstances = MaxInstances;
		}
		#endregion

		#region Properties
		/// <summary>
		/// get - set the device type name for serialisation
		/// </summary>
		public string DeviceTypeName 
		{
			get{return m_sDeviceTypeName;}
			set{m_sDeviceTypeName = value;}
		}

		/// <summary>
		/// get - set the device type ClassID for serialisation
		/// </summary>
		public string ClassID
		{
			get{return m_sClassID;}
			set{m_sClassID = value;}
		}

		/// <summary>
		/// get - set the Addable Device for serialisation
		/// </summary>
		public bool AddableDevice
		{
			get{return m_bAddable;}
			set{m_bAddable = value;}
		}

		/// <summary>
		/// the max number of instances of this device type in a document
		/// </summary>
		public int MaxInstancesInDocument 
		{
			get{return m_MaxInstances;}
		}
		#endregion

		#region IKT_XMLPersist Members

		/// <summary>
		/// Read back the information into the object from the XML File
		/// </summary>
		/// <param name="xmlFileReader">XmlReader : the XML File in Node reader mode</param>
		/// <returns>bool : true = succeed.</returns>
		public bool ReadXML(XmlReader xmlFileReader)
		{
			bool retVal = false;
			try
			{
				if(xmlFileReader.IsStartElement("DeviceType"))
				{                    

					// Attributes are read by position, not by name, so the order in WriteXML must
					// stay Ver, DeviceName, CLSID, Add, Max.
					xmlFileReader.MoveToNextAttribute();

					// Version 1 files have no file Version attribute
					if(xmlFileReader.AttributeCount == 3) 					
					{
						this.m_sDeviceTypeName = xmlFileReader.Value;
						xmlFileReader.MoveToNextAttribute();
						this.m_sClassID = xmlFileReader.Value;
						xmlFileReader.MoveToNextAttribute();
						// bool.Parse accepts the "True"/"False" text that ToString writes; any
						// other value throws and the read returns false.
						this.m_bAddable = bool.Parse(xmlFileReader.Value);
					}
					else
					{
						// Start with VER - drop it off since no versioning required here
						Int32.Parse(xmlFileReader.Value);
						xmlFileReader.MoveToNextAttribute();
						this.m_sDeviceTypeName = xmlFileReader.Value;
						xmlFileReader.MoveToNextAttribute();
						this.m_sClassID = xmlFileReader.Value;
						xmlFileReader.MoveToNextAttribute();
						this.m_bAddable = bool.Parse(xmlFileReader.Value);
						xmlFileReader.MoveToNextAttribute();
						this.m_MaxInstances = Int32.Parse(xmlFileReader.Value);
					}

					// Moves past the DeviceType element so the next reader starts at the following
					// node.
					xmlFileReader.Read();
					retVal = true;
				}				
			}
			catch(Exception ex)
			{
				CKT_ErrorObject.AddError(KT_ErrorSeverity.ID_EXCEPTION, ex.Message, "Reading File", "DeviceType.ReadXML", "RenreVio");
			}
			return retVal;
		}

		/// <summary>
		/// Save details about object to the XML File
		/// </summary>
		/// <param name="xmlFileWriter">XmlWriter : the XML file</param>
		/// <returns>bool true = success</returns>
		public bool WriteXML(XmlWriter xmlFileWriter)
		{
			bool retVal = false;
			try
			{
				// Write Header
				xmlFileWriter.WriteStartElement("DeviceType");
				xmlFileWriter.WriteAttributeString("Ver", CKT_DeviceType.m_ClassVersion.ToString());
				xmlFileWriter.WriteAttributeString("DeviceName", m_sDeviceTypeName);
				xmlFileWriter.WriteAttributeString("CLSID", m_sClassID);
				// Writes "True" or "False", which matches what bool.Parse expects on read.
				xmlFileWriter.WriteAttributeString("Add", this.m_bAddable.ToString());
				xmlFileWriter.WriteAttributeString("Max", this.m_MaxInstances.ToString());
				xmlFileWriter.WriteEndElement();
                
				retVal = true;
			}
			catch(Exception ex)
			{
				CKT_ErrorObject.AddError(KT_ErrorSeverity.ID_EXCEPTION, ex.Message, "Writing File", "DeviceType.WriteXML", "RenreVio");
			}
			return retVal;
		}

		#endregion
	}

}
