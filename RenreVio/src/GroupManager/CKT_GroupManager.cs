using System;
using System.Collections;
using System.Xml;

namespace RenreVio.GroupManager
{
	/// <summary>
	/// Persists every registered group manager inside one DocumentGroupManager element, in
	/// registration order.
	/// </summary>
	public class CKT_GroupManager : IKT_DocumentGroupManager
	{
		public event FileLoadingFinished OnFileLoadingFinished;
		private const int m_ClassVersion = 1;
		private ArrayList m_GroupManagers = new ArrayList(32);

		public CKT_GroupManager()
		{
		}

		public void Dispose()
		{
			GC.SuppressFinalize(this);
		}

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
				// Without the start element or any attributes, false is returned and the reader is
				// left where it was.
				if(xmlFileReader.IsStartElement("DocumentGroupManager") && xmlFileReader.HasAttributes)
				{
					// File Version
					xmlFileReader.MoveToNextAttribute(); // Version
					// The version is parsed so a malformed value fails the read, but it does not
					// otherwise change how the file is read.
					int FileVersion = Int32.Parse(xmlFileReader.Value);
						
					xmlFileReader.Read(); // Move off header node
					
					// Read in GroupManagers
					retVal = true;
					foreach(IKT_GroupManager theManager in m_GroupManagers)
					{
						// Children are read back in the order they were registered, so
						// registration order must match the order used when the file was written.
						// One that fails makes the whole read fail.
						retVal = theManager.ReadXML(xmlFileReader) && retVal;
					}
				}				
			}
			catch(Exception ex)
			{
				CKT_ErrorObject.AddError(KT_ErrorSeverity.ID_EXCEPTION, ex.Message, "Read File", "GroupManager.ReadXML", "RenreVio");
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
				xmlFileWriter.WriteStartElement("DocumentGroupManager");
				xmlFileWriter.WriteAttributeString("Ver", CKT_GroupManager.m_ClassVersion.ToString());

				// Write out all children
				foreach(IKT_GroupManager theManager in m_GroupManagers)
				{
					theManager.WriteXML(xmlFileWriter);
				}
                
				// Write End
				xmlFileWriter.WriteEndElement();
				retVal = true;
			}
			catch(Exception ex)
			{
				CKT_ErrorObject.AddError(KT_ErrorSeverity.ID_EXCEPTION, ex.Message, "Write File", "GroupManager.WriteXML", "RenreVio");
			}
			return retVal;
		}
		#endregion

		#region IKT_DocumentGroupManager methods and variables

		/// <summary>
		/// Register a created group with the document
		/// </summary>
		/// <param name="newGroupManager">IKT_GroupManager : other new group of items</param>
		public void RegisterGroupManager(IKT_GroupManager newGroupManager)
		{
			// Duplicates are not checked, so a manager registered twice is written and read twice.
			m_GroupManagers.Add(newGroupManager);
		}

		/// <summary>
		/// Remove a Groupmanager from the manager
		/// </summary>
		/// <param name="oldGroupManager">IKT_GroupManager : the object to remove</param>
		public void UnRegisterGroupManager(IKT_GroupManager oldGroupManager)
		{
			// Removes only the first matching entry and does nothing if it is absent.
			m_GroupManagers.Remove(oldGroupManager);
		}
        
		#endregion
	}
}
