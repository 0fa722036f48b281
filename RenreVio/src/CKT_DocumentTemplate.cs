using System;
using System.Drawing;
using System.Xml;

namespace RenreVio
{
	/// <summary>
	/// Data holder class for Document Template wizard information
	/// </summary>
	[Serializable]
	public class CKT_DocumentTemplate : IKT_DocumentTemplate, IKT_XMLPersist
	{
        /// <summary>
		/// Version history! DON'T alter without checking documentation
		/// </summary>
		private const int m_ClassVersion = 2;

		/// <summary>
		/// Stays -1 until ReadXML parses a version; it records what was read and is never compared
		/// with m_ClassVersion here.
		/// </summary>
		private int		m_FileClassVersion = -1;

		// Template Name
		private string		m_sDocTempName;
		// Class factory ID
		private string		m_sClassID;
		// Bitmap image
		private Bitmap		m_DocBitmap;
		// Has a workspace file
		private bool		m_bWorkspace;
		// File extension
		private string		m_sFileExtension;
		// Filter on submitted file types
		private string		m_sFileFilter;

		//! Standard Constructor
		public CKT_DocumentTemplate(){}

		//! Current file version
		public int FileClassVersion
		{
			get
			{
				return m_FileClassVersion;
			}
		}

		//! Name of document template 
		public string DocumentTemplateName 
		{
			get
			{
				return m_sDocTempName;
			}
			set
			{
				m_sDocTempName = value; 
			}
		}
		//! Class factory ID
		public string ClassID 
		{
			get
			{
				return m_sClassID; 
			}
			set
			{
				m_sClassID = value; 
			}
		}
		//! Has an associated workspace file
		public bool Workspace 
		{
			get
			{
				return m_bWorkspace;
			}
			set
			{
				m_bWorkspace = value; 
			}
		}
		//! Template image
		public Bitmap DocumentBitmap 
		{
			get
			{
				return m_DocBitmap; 
			}
			set
			{
				m_DocBitmap = value; 
			}
		}
		//! File extension for files supported by the plugin
		public string FileExtension 
		{
			get
			{
				return m_sFileExtension; 
			}
			set
			{
				m_sFileExtension = value; 
			}
		}
		//! File filter strings for files supported by the plugin
		public string FileFilter 
		{
			get
			{
				return m_sFileFilter; 
			}
			set
			{
				m_sFileFilter = value; 
			}
		}

		//! Initialisation
		public void Initialise( string DocumentTemplateName, string ClassID, Bitmap TemplateBitmap,
			bool Workspace, string FileExtension, string FileFilter )
		{
			m_sDocTempName = DocumentTemplateName;
			m_sClassID = ClassID;
			m_DocBitmap = TemplateBitmap;
			m_bWorkspace = Workspace;
			m_sFileExtension = FileExtension;
			m_sFileFilter = FileFilter;
		}

		#region IKT_XMLPersist implementation

		//! Read from XML
		public bool ReadXML(XmlReader xmlFileReader)
		{
			bool retVal = false;
			try
			{
				// Reading depends on attribute position, not name: Ver, TempName, CLSID, WS, EXT,
				// FF must stay in the order WriteXML writes them.
				if( xmlFileReader.IsStartElement( "DocumentTemplate" ) )
				{
					// Loop around attributes
					xmlFileReader.MoveToNextAttribute();
					// Version
					m_FileClassVersion = int.Parse(xmlFileReader.Value);
					xmlFileReader.MoveToNextAttribute();
					// Name
					m_sDocTempName = xmlFileReader.Value;
					xmlFileReader.MoveToNextAttribute();
					// UID
					m_sClassID = xmlFileReader.Value;
					xmlFileReader.MoveToNextAttribute();
					// Workspace
					Workspace = bool.Parse(xmlFileReader.Value);
					xmlFileReader.MoveToNextAttribute();
					// File extension
					FileExtension = xmlFileReader.Value;
					xmlFileReader.MoveToNextAttribute();
					// File Filter
					FileFilter = xmlFileReader.Value;

					// Moves past the element so the caller's reader is on the next node.
					xmlFileReader.Read();
					// True only when every attribute parsed; a missing element returns false with
					// no message.
					retVal = true;
				}
			}
			catch(Exception e)
			{
				CKT_ErrorObject.AddError(KT_ErrorSeverity.ID_EXCEPTION, e.Message, 
					"Read File", "DocTemplate.ReadXML", "RenreVio");
			}
			return retVal;
		}

		//! Write out to an XML file
		public bool WriteXML(XmlWriter xmlFileWriter)
		{
			bool retVal = false;
			try
			{
				xmlFileWriter.WriteStartElement("DocumentTemplate");
				// Always writes the current class version, whatever version was read in.
				xmlFileWriter.WriteAttributeString("Ver", m_ClassVersion.ToString());
				xmlFileWriter.WriteAttributeString("TempName",m_sDocTempName);
				xmlFileWriter.WriteAttributeString("CLSID",m_sClassID);
				// WriteAttributeString with a null value writes an empty attribute.
				xmlFileWriter.WriteAttributeString("WS",Workspace.ToString());
				xmlFileWriter.WriteAttributeString("EXT",FileExtension);
				xmlFileWriter.WriteAttributeString("FF",FileFilter);
				xmlFileWriter.WriteEndElement();

				retVal = true;

			}
			catch(Exception e)
			{
				CKT_ErrorObject.AddError(KT_ErrorSeverity.ID_EXCEPTION, e.Message, 
					"Write File", "DocTemplate.WriteXML", "RenreVio");
			}
			return retVal;
		}

		#endregion

	}
}
