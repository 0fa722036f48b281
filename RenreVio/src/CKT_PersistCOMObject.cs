using System;

namespace RenreVio

{
	/// <summary>
	/// Group of items used to persist a class that implements the IKT_XMLPersist Interface
	/// 
	/// </summary>
    [Serializable]
    public class CKT_PersistCOMObject : IKT_XMLPersist
    {
        /// <summary>
        /// Written as the Ver attribute. ReadXML refuses any file whose version is greater than
        /// this value.
        /// </summary>
        private const Int32 m_ClassVersion = 1;

        CKT_UCOMISTREAMImpl m_IStreamImpl;
        Object m_objCOMObject;
        /// <summary>
        /// Holds the bytes of the last save or load. The checksum is always computed over this
        /// field, so it must be set before CalculateSerializationBytesChecksum is called.
        /// </summary>
        Byte[] m_SerializationBytes;


        /// <summary>
        /// Construtor. Pass in a reference to the COM object you intend to save
        /// </summary>
        /// <param name="ComObject">Reference to the object that implements the IPersistStream interface</param>
        public CKT_PersistCOMObject( ref Object ComObject) 
        {
            // A null argument leaves the object unset. WriteXML then saves nothing, and ReadXML
            // decodes the data but loads nothing.
            if (null != ComObject)
                m_objCOMObject = ComObject;

            m_SerializationBytes = null;
        }


        /// <summary>
        /// Construtor. Pass in a reference to the COM object you intend to save
        /// </summary>
        /// <param name="ComObject">Reference to the object that implements the IPersistStream interface</param>
        public CKT_PersistCOMObject( Object ComObject) 
        {
            if (null != ComObject)
                m_objCOMObject = ComObject;

            m_SerializationBytes = null;
        }

        /// <summary>
        /// Property Used to indicate/set the COM object which is to be persisted
        /// This property contains a reference to the object which will have either its
        /// Save or Load methods called
        /// </summary>
        public Object COMObjectToSerialize
        {
            get
            {
                return m_objCOMObject;
            }
            set
            {
                // Null is ignored, so the previously assigned object stays in place.
                if (null != value)
                    m_objCOMObject = value;
            }
        }

        /// <summary>
        /// Function to read the XML file for this object/COM object, and to load it's data
        /// The object is initialized by calling the C++ Object's Serialize Method
        /// The presecne of this method indicates that the class implementing the IKT_XMLPersist
        /// interface can be automatically read/or written.
        /// 
        /// The params are as follows
        /// </summary>
        /// <param name="xmlFileReader">A reference to the XML reader that can be used to read the file element
        /// associated with this class instance. The reader is set up on an element, when the reader is finished it
        /// should be at the end of the element. In particular this means that if the reader implements a reasonable
        /// API, it will have the functionality to return to the XML tag that started it's operation. This XML tag,
        /// indicates the element that "belongs" to this class instance, and hence starts it's information block.
        /// The function will look like this : while (xmlFileReader.Read()) ...............
        /// </param>
        public Boolean  ReadXML(System.Xml.XmlReader xmlFileReader)
        {
            Boolean bResult = false;
            String sData = "";

            try
            {
                // Cleared first, so a failed read never leaves bytes from an earlier call behind.
                m_SerializationBytes = null;

                // The attributes are read by position as Ver, Data, CRC, the order WriteXML writes
                // them. Reordering or adding attributes in WriteXML changes what is read here.
                if ((xmlFileReader.LocalName == "BusinessLayer") && (xmlFileReader.HasAttributes))
                {	//////////////////////////////////////////////////////////////////////////
			        // BusinessLayer :   This is basically ASSUMING that the class that	
			        //                   access this class reader, is one which has made 	
			        //                   an XML tag called BusinessLayer					
								xmlFileReader.MoveToNextAttribute();
								// A non-numeric version throws FormatException, which is logged by
								// the handler below.
								Int32 iVersion = Int32.Parse(xmlFileReader.Value); 
				        
								if (iVersion > m_ClassVersion)
								{
					        CKT_ErrorObject.AddError(KT_ErrorSeverity.ID_ERROR
												          ,"Invalid Class Version. Download a more recent version of software please."
											            ,"Read File");
								}
								else
								{

									//////////////////////////////////////////////////////////////////////////
									// Data :   This assumes that the next attribute of the XML element			
									//          contains the serialized data for this operation			
									//

									xmlFileReader.MoveToNextAttribute();
									sData = xmlFileReader.Value;

									//////////////////////////////////////////////////////////////////////////
									// Data :   This assumes that the next attribute of the XML element			
									//          contains the data CRC for this operation			
									//

									xmlFileReader.MoveToNextAttribute();
									String sCRC = xmlFileReader.Value;

									// Moves the reader past this element, so the caller continues
									// after it.
									xmlFileReader.Read();
					
									// Invalid Base64 in either attribute throws FormatException
									// before any checksum test.
									m_SerializationBytes = Convert.FromBase64String( sData );
				
									Byte[] bTemp = Convert.FromBase64String(sCRC);
								
								// The MD5 is recomputed over the decoded bytes and compared as
								// Base64 text. Any change to the Data or CRC attribute gives the
								// corrupted-data error, and the object is left unloaded.
								if (CalculateSerializationBytesChecksum() == sCRC)
								{

							
										if (null != m_SerializationBytes)
										{		
											m_IStreamImpl = new CKT_UCOMISTREAMImpl();

											if  (null != m_objCOMObject)
											{

												// An object that does not implement IPersistStream
												// returns false, and no error is logged.
												if (m_objCOMObject is IPersistStream)
												{
													// The setter writes the bytes and rewinds to
													// position 0, so Load reads from the start.
													m_IStreamImpl.COMData = m_SerializationBytes;
													IPersistStream pDevice = (IPersistStream)m_objCOMObject;
													pDevice.Load( m_IStreamImpl );
													bResult = true;
												}
											}
										}
								}
								else
								{
									CKT_ErrorObject.AddError(KT_ErrorSeverity.ID_ERROR
										,"Device Data appears to be Corrupted."
										,"Read File");
								}

								}

				}
				else
				{
					CKT_ErrorObject.AddError(KT_ErrorSeverity.ID_ERROR
						                      ,"Wrong Tag in File. Cannot Create Object"									
										              ,"Read File");
				}
			}
			catch (System.FormatException FmtExcp)
			{
			  CKT_ErrorObject.AddError(KT_ErrorSeverity.ID_EXCEPTION
				                        ,FmtExcp.Message
									              ,"Read File"
					                    ,"PersistComObject.ReadXML"
					                    ,"RenreVio");

			} 
			catch (System.Xml.XmlException XmlRdExcp)
			{
			  CKT_ErrorObject.AddError(KT_ErrorSeverity.ID_EXCEPTION
				                        ,XmlRdExcp.Message
									              ,"Read File"
						                  ,"PersistComObject.ReadXML"
						                  ,"RenreVio");
			} 
			catch ( System.Exception e )
			{
			  CKT_ErrorObject.AddError(KT_ErrorSeverity.ID_EXCEPTION
									            ,e.Message
									            ,"Read File"
											        ,"PersistCOMObject.ReadXML"
													    ,"RenreVio");
			} 

			// True only when Load returned without throwing.
			return (bResult);
		}

		/// <summary>
		/// Write XML data to the writer tree node selcted
		/// </summary>
		/// <param name="xmlFileWriter">Working Writer object</param>
		/// <returns></returns>
		public Boolean WriteXML(System.Xml.XmlWriter xmlFileWriter)
		{
			Boolean bResult = false;
			try
			{
				// A new stream on every save, so bytes from an earlier save are not appended.
				m_IStreamImpl = new CKT_UCOMISTREAMImpl();

				if  (null != m_objCOMObject)
				{

					if (m_objCOMObject is IPersistStream)
					{
						m_SerializationBytes=null;

						IPersistStream pDevice = (IPersistStream)m_objCOMObject;

						// The second argument is fClearDirty. Passing 0 asks the object to keep
						// its own dirty flag unchanged.
						pDevice.Save( m_IStreamImpl, 0 );
						// COMData trims the buffer to the written length, so the array holds only
						// the saved bytes.
						m_SerializationBytes = m_IStreamImpl.COMData;
					}
				}

				// When no object was saved, bytes left from an earlier ReadXML or WriteXML are
				// written again. When there are none, no element is written, yet the method still
				// returns true.
				if (null != m_SerializationBytes)
				{
					xmlFileWriter.WriteStartElement("BusinessLayer");
					// The attribute order must match the positional reads in ReadXML.
					xmlFileWriter.WriteAttributeString("Ver", m_ClassVersion.ToString());
					xmlFileWriter.WriteAttributeString("Data", Convert.ToBase64String(m_SerializationBytes));
					xmlFileWriter.WriteAttributeString("CRC",  CalculateSerializationBytesChecksum() );
					xmlFileWriter.WriteEndElement();
				}

				bResult = true;
			}
			catch ( System.Exception e )
			{
			  CKT_ErrorObject.AddError(KT_ErrorSeverity.ID_EXCEPTION
									,e.Message
									,"Write File"
									,"PersistCOMObject.WriteXML"
									,"RenreVio");
			} 
			return (bResult);
		}

		/// <summary>
		/// Calculates the checksum of the serialized bytes as a Base64 string
		/// </summary>
		private String CalculateSerializationBytesChecksum()
		{
			String sResult = "";
			try
			{
				// A 16-byte MD5 hash encodes to a 24-character Base64 string. Null bytes make
				// ComputeHash throw, which is logged.
				System.Security.Cryptography.MD5 crc = new System.Security.Cryptography.MD5CryptoServiceProvider();
				Byte[] iCRC = crc.ComputeHash( m_SerializationBytes ) ;
				
				sResult = Convert.ToBase64String( iCRC );
			}
			catch ( System.Exception e )
			{
				CKT_ErrorObject.AddError(KT_ErrorSeverity.ID_EXCEPTION
					,e.Message
					,""
					,"PersistCOMObject.CalculateSerializationBytesChecksum"
					,"RenreVio");
			}

			// An empty string is returned on failure, and it never equals a stored checksum.
			return (sResult);
		}

	}

}
