/*
 * Keeps the devices of one document in two lists. User-removable devices appear in the Tools >
 * Remove Device submenu and are saved to XML. Non-user-removable devices are tracked only for
 * dirtiness and port settings. Adding a device links it to the application and the owner form and
 * updates the Add Device and Remove Device menus, while closing one shuts it down, raises
 * OnRemoveDevice and disposes it. The Remove Device submenu is rebuilt from the list whenever
 * Tools opens, and ReadXML, WriteXML and PortConfigurations move the list's contents in and out.
 * The application has to be supplied, through the constructor or theApplication, before devices
 * are added or closed, because those paths use its menu items.
 */
using System;
using System.Xml;
using System.Text;
using System.Collections;
using System.Windows.Forms;

namespace RenreVio
{
	/// <summary>
	/// CKT_Devices Class
	/// </summary>
	[Serializable()]
	public class CKT_Devices : RenreVio.IKT_Devices3 
    {
		#region Delegates
		/// <summary>
		/// Signature of OnRemoveDevice. Close raises it after Shutdown but before the device leaves
		/// the list, so handlers still find the device in this collection.
		/// </summary>
		public delegate void RemoveDevice(IKT_Device OldDevice);
		#endregion

		/// <summary>
		/// Written as the Ver attribute of DeviceList; ReadXML accepts only version 1.
		/// </summary>
		private const int m_ClassVersion = 1;
		private IKT_Application m_appTheApp = null;
		private	ArrayList	  m_arrDeviceList;
		/// <summary>
		/// Holds devices added through AddNonUserRemovableDevice. They never show in the Remove
		/// Device submenu and WriteXML does not save them, but IsDirty, PortConfigurations and
		/// UpdateCommsInformation include them.
		/// </summary>
		private ArrayList	  m_arrNonRemovableDeviceList;
		/// <summary>
		/// Latches true once the IsDirty getter finds a dirty device. It is reset to false only by
		/// the setter, by WriteXML, and by ReadXML after each loaded device.
		/// </summary>
		bool				  m_bIsDirty = false;
		private MenuItem	  m_miRemoveDevice, m_miAddDevice, m_miTools;
		private Form		  m_OwnerDoc=null;
		/// <summary>
		/// Menu items built by OnmiRemoveDevicePopulate, kept so their Click handlers can be
		/// unhooked and the items disposed on the next rebuild or in Dispose.
		/// </summary>
		private ArrayList	  m_RemoveDeviceMenuList;
		public EventHandler	  CheckVisibilityDelegate;
                
        //=============================================================
        // constructor
        //=============================================================
        public CKT_Devices()
		{

			// The parameterless constructor leaves the application and menu items null, so
			// theApplication must be set before New, Close or CloseAll run.
			m_arrDeviceList = new ArrayList();
			m_arrNonRemovableDeviceList = new ArrayList();
			m_RemoveDeviceMenuList = new ArrayList();
		}
		/// <summary>
		/// Sizes the list to the device limit and, when an application is given, fetches the Tools,
		/// Add Device and Remove Device menus. GetMenuItem must return non-null items or the Popup
		/// hookup throws.
		/// </summary>
		public CKT_Devices(IKT_Application Application)
		{
			m_arrDeviceList = new ArrayList(ELGARCONSTANTS.MAX_NUMBER_OF_DEVICES);
			m_arrNonRemovableDeviceList = new ArrayList();
			m_RemoveDeviceMenuList = new ArrayList();
			m_appTheApp = Application;

			if (m_appTheApp != null)
			{
				m_appTheApp.GetMenuItem(KT_AppMenuItem.ID_TOOLS_ADD_DEVICE, out m_miAddDevice);
				m_appTheApp.GetMenuItem(KT_AppMenuItem.ID_TOOLS_REMOVE_DEVICE, out m_miRemoveDevice);
				m_appTheApp.GetMenuItem(KT_AppMenuItem.ID_TOOLS, out m_miTools);
				// Rebuilds the Remove Device submenu every time Tools opens, so the submenu
				// mirrors the current device list.
				m_miTools.Popup += new EventHandler(OnmiRemoveDevicePopulate);
				// Nothing to remove yet; New turns this back on.
				m_miRemoveDevice.Enabled = false;
			}
			m_bIsDirty = false;
        }
		
		/// <summary>
		/// Adds a user-removable device without checking the device limit; the limit is applied
		/// only by disabling Add Device in CheckNumberOfDevices afterwards. If an owner form is
		/// set, it takes ownership of a Form device or of a UserControl device's SystemController
		/// form. An IKT_Device3 gets the owner as its HostDocument, which requires the owner form
		/// to implement IKT_Document.
		/// </summary>
		public void New(IKT_Device Device)
		{
			Cursor crCursor = Cursor.Current;
			Cursor.Current = Cursors.WaitCursor;
			Device.theApplication = m_appTheApp;

			m_arrDeviceList.Add(Device);
			m_miRemoveDevice.Enabled = true;
			m_bIsDirty = true;
			if (m_OwnerDoc != null)
			{
				if (Device is Form)
				{
					m_OwnerDoc.AddOwnedForm((Form)Device);
				}
				else if (Device is UserControl && Device is IKT_NonFormDevice)
				{
					Form frm = ((IKT_NonFormDevice)Device).SystemController;
					if (frm != null)
					{
						m_OwnerDoc.AddOwnedForm(frm);
					}
					frm = null;
				}

				if (Device is IKT_Device3)
				{
					((IKT_Device3)Device).HostDocument = (IKT_Document)m_OwnerDoc;
				}
			}
			Application.DoEvents();
			Cursor.Current = crCursor;
			crCursor = null;
			CheckNumberOfDevices();

		}
		#region Properties
		public IKT_Application theApplication
		{    
			get 
            {
				return m_appTheApp;
            }
			set
            {
				// Unhooks the popup handler from the old Tools menu first, so switching
				// applications doesn't leave the handler on the old menu.
				if (m_appTheApp != null)
				{
					m_miTools.Popup-=new EventHandler(OnmiRemoveDevicePopulate);
					m_miTools = null;
				}

				m_appTheApp = value;

				if (m_appTheApp != null)
				{
					m_appTheApp.GetMenuItem(KT_AppMenuItem.ID_TOOLS_REMOVE_DEVICE, out m_miRemoveDevice);
					m_appTheApp.GetMenuItem(KT_AppMenuItem.ID_TOOLS_ADD_DEVICE, out m_miAddDevice);
					bool bResult  = m_appTheApp.GetMenuItem(KT_AppMenuItem.ID_TOOLS, out m_miTools);

					m_miTools.Popup += new EventHandler(OnmiRemoveDevicePopulate);
					// Remove Device starts disabled even if devices are already listed; New or the
					// popup rebuild enables it again.
					m_miRemoveDevice.Enabled = false;
				}
			}
		}
		/// <summary>
		/// Counts only user-removable devices; NonUserRemovableDeviceCount gives the others.
		/// </summary>
		public int Count
		{
			get { return m_arrDeviceList.Count; }
		}
		public bool IsDirty
		{
			get 
			{ 
				// Scans each device, then each non-user-removable device, only while the cached
				// flag is false. The first dirty one latches the flag, so later reads skip the
				// scan until the flag is reset.
				try
                {
                    if (!m_bIsDirty)
                    {
                        foreach (IKT_Device device in m_arrDeviceList)
                        {
                            if (device.IsDirty)
                            {
                                this.m_bIsDirty = true;
                                break;
                            }
                        }
                        if (!this.m_bIsDirty)
                        {
                            foreach (IKT_NonUserRemovableDevice nonRemovableDevice in m_arrNonRemovableDeviceList)
                            {
                                if (nonRemovableDevice.IsDirty)
                                {
                                    this.m_bIsDirty = true;
                                    break;
                                }
                            }
                        }
                    }
                }
                catch(StackOverflowException e)
                {
                    CKT_ErrorObject.AddError(KT_ErrorSeverity.ID_EXCEPTION, e.Message, "Devices Have Changed? Request");
                }
				return m_bIsDirty;

			}
			set
            {
				m_bIsDirty = value;
			}
		}
		#endregion

		#region Public Methods
		/// <summary>
		/// Each Close removes the device it closes, so index 0 always names the next remaining
		/// device and the counter only bounds the number of passes. For A, B, C it closes A, then
		/// B, then C.
		/// </summary>
		public void CloseAll()
		{
            try
            {
				for (int i=m_arrDeviceList.Count-1; i>=0; i--)
				{
					Close((IKT_Device)m_arrDeviceList[0]);
				}
				m_miRemoveDevice.Enabled = false;
                // Clears any entries Close left behind, then asks each Add Device type item to
                // recheck its status.
                m_arrDeviceList.Clear();
                // Check Add Device MenuItems
                CheckAddDeviceTypeMenuItems();
            }
			catch(Exception ex)
			{
                CKT_ErrorObject.AddError(KT_ErrorSeverity.ID_EXCEPTION, ex.Message, "Error Closing Document", "CloseAll()", "RenreVio.DLL");
			}
		}
		/// <summary>
		/// A device that isn't in the list is left alone; only the Remove Device state is
		/// rechecked.
		/// </summary>
		public void Close(IKT_Device ClosingDevice)
		{
            try
            {
				if (m_arrDeviceList.Contains(ClosingDevice))
				{
					// Order matters here. The device shuts down, loses its owner link, is
					// announced through OnRemoveDevice while still listed, is removed, has its
					// form closed, and is finally disposed.
					ClosingDevice.Shutdown();
					if (m_OwnerDoc != null)
					{
						if (ClosingDevice is Form)
						{
							m_OwnerDoc.RemoveOwnedForm((Form)ClosingDevice);
						}
					}
					if (OnRemoveDevice != null)
					{
						OnRemoveDevice(ClosingDevice);
					}
					m_arrDeviceList.Remove(ClosingDevice);
					if (ClosingDevice is Form)
					{
						((Form)ClosingDevice).Close();
					}

					// Errors from Dispose are swallowed, so the device stays removed and the
					// collection is still marked dirty.
					try
					{
						ClosingDevice.Dispose();
						ClosingDevice = null;
					}
					catch(Exception) //don't care if problem destroying.
					{
					}

					m_bIsDirty = true;
				}
				if(m_arrDeviceList.Count == 0)
				{
					// The last device is gone, so Remove Device is greyed out.
					m_miRemoveDevice.Enabled = false;
				}
            }
			catch(Exception ex)
			{
				CKT_ErrorObject.AddError(KT_ErrorSeverity.ID_EXCEPTION, ex.Message, "Error Closing Document", "CloseAll()", "RenreVio.DLL");
			}
		}

		/// <summary>
		/// Expects the reader on the DeviceList start element with Ver as its first attribute, and
		/// closes all current devices first. Each DeviceType child is checked against the
		/// application's global device list, created from its ClassID, given the application and
		/// host document, left to read its own settings, and added through New. Reading stops at
		/// the DeviceList end tag, at a DocumentGroupManager start tag, at an EmptyList child or at
		/// an unknown element.
		/// </summary>
		public bool ReadXML(XmlReader xmlFileReader)
		{
			if (m_arrDeviceList.Count != 0)
			{
				CloseAll();
			}
			bool bReturn = false;
            try
            {
				// If the reader is positioned anywhere else, nothing is read and false is
				// returned.
				if (xmlFileReader.Name == "DeviceList" && xmlFileReader.HasAttributes)  //it really should
				{
					xmlFileReader.MoveToNextAttribute();
					int nVersion = int.Parse(xmlFileReader.Value);
					xmlFileReader.Read();
					if (1 == nVersion)
					{
						while ((!(xmlFileReader.NodeType == XmlNodeType.EndElement && xmlFileReader.Name == "DeviceList" || xmlFileReader.IsStartElement("DocumentGroupManager"))))
						{
							if (xmlFileReader.IsStartElement("EmptyList"))
							{
								xmlFileReader.Read();
								// An empty list is written as a lone EmptyList element, so there
								// is nothing after it to read.
								bReturn = true;
								break;
							}
							else if (xmlFileReader.IsStartElement("DeviceType"))
							{
								CKT_DeviceType typeToLoad = new CKT_DeviceType();
								bReturn = typeToLoad.ReadXML(xmlFileReader);
								if (bReturn)
								{
									// A type not registered in the global device list is reported
									// and not created, but its end element is still consumed
									// below.
									bReturn = m_appTheApp.GlobalDeviceList.DeviceTypeExist(typeToLoad.DeviceTypeName);
									if (!bReturn)
									{
										StringBuilder strError = new StringBuilder("Unknown Device Type :" );
											strError.Append(typeToLoad.DeviceTypeName);
											strError.Append(" please download Device Type from the website");

										CKT_ErrorObject.AddError(KT_ErrorSeverity.ID_ERROR, strError.ToString(), "Read File");	
									}
								}
								if (bReturn)
								{
									// Create the item and get information
									Type typDevice  =CKT_StaticFunctions.GetTypeFromProgID(typeToLoad.ClassID);
									// The ClassID becomes a Type through GetTypeFromProgID; an
									// object that isn't an IKT_Device is dropped without an error.
									object objTest =  Activator.CreateInstance(typDevice);
									if  (objTest is IKT_Device)
									{
										IKT_Device theDevice = (IKT_Device)objTest;
										theDevice.theApplication = theApplication;
										// The host document is set before the device reads its
										// XML, so the device has it while loading; New sets it
										// again.
										if (theDevice is IKT_Device3)
										{
											((IKT_Device3)theDevice).HostDocument = (IKT_Document)m_OwnerDoc;
										}
										// The device is added whatever its ReadXML returns.
										// bReturn keeps only the outcome of the latest step, so
										// the method reports on the last DeviceType read.
										bReturn = theDevice.ReadXML(xmlFileReader);
										New(theDevice);
									}
								}
								xmlFileReader.ReadEndElement();
								// New marks the collection dirty, so a freshly loaded list is
								// reset to clean here.
								m_bIsDirty = false;
							}
							else
							{
								CKT_ErrorObject.AddError(KT_ErrorSeverity.ID_ERROR, "Unknown XML Node. Invalid File. File only partially loaded.", "Read File");
								bReturn = false;
								break;
							} 

						}
					}
					else
					{
						CKT_ErrorObject.AddError(KT_ErrorSeverity.ID_ERROR, "Unknown File Version", "Read File");
						bReturn = false;
					}
				}
			}
            catch(Exception e)
            {
                // Prefers the inner exception message, which holds the cause when
                // Activator.CreateInstance wraps a constructor failure in
                // TargetInvocationException.
                string strMessage = (e.InnerException != null) ? e.InnerException.Message : e.Message;
                CKT_ErrorObject.AddError(KT_ErrorSeverity.ID_EXCEPTION, strMessage, "Read File", "Devices.ReadXML", "RenreVio");
				bReturn = false;
            }
			finally
			{
				// Runs even after a failure, so the Add Device type items match whatever was
				// loaded.
				CheckAddDeviceTypeMenuItems();
			}
            return bReturn;
		}
		/// <summary>
		/// Writes DeviceList with Ver, then either an EmptyList element or each user-removable
		/// device's own XML; non-user-removable devices are not written. The result reflects the
		/// last device written, and the dirty flag is cleared unless an exception occurs.
		/// </summary>
		public bool WriteXML(XmlWriter xmlFileWriter)
		{
			bool bReturn = true;
            try
            {
				xmlFileWriter.WriteStartElement("DeviceList");
				xmlFileWriter.WriteAttributeString("Ver", m_ClassVersion.ToString());

				if (m_arrDeviceList.Count == 0)
				{
					// No items so write a tag for this
					xmlFileWriter.WriteStartElement("EmptyList");
					xmlFileWriter.WriteEndElement();
				}
				else
				{
					IEnumerator myEnumerator = m_arrDeviceList.GetEnumerator();
					while ( myEnumerator.MoveNext() )
					{
						IKT_Device thedevice = (IKT_Device)myEnumerator.Current;
						bReturn = thedevice.WriteXML(xmlFileWriter);
					}
				}

				xmlFileWriter.WriteEndElement();
				m_bIsDirty = false;
			}
            catch(Exception e)
            {
                string strMessage = (e.InnerException != null) ? e.InnerException.Message : e.Message;
                CKT_ErrorObject.AddError(KT_ErrorSeverity.ID_EXCEPTION, strMessage, "Write File", "Devices.WriteXML", "RenreVio");
				bReturn = false;
            }
			return bReturn;
		}
		#endregion

		#region Private Event Method Handlers
		/// <summary>
		/// Rebuilds the submenu from scratch: old items are unhooked, removed and disposed. Then
		/// one item per device is added in list order, labelled with the type name and unit name,
		/// or with Unknown when the type has no name.
		/// </summary>
		protected void OnmiRemoveDevicePopulate(object sender, EventArgs e)
		{
            try
            {
				if (m_miRemoveDevice != null && m_RemoveDeviceMenuList != null)
				{
					foreach(MenuItem removeMenuItem in m_RemoveDeviceMenuList)
					{
						removeMenuItem.Click -= new EventHandler(OnmiRemoveDevice);
					}
					m_miRemoveDevice.MenuItems.Clear();

					// Disposes from the front, so each pass removes index 0 until the list is
					// empty.
					while (m_RemoveDeviceMenuList.Count != 0)
					{
						((MenuItem)(m_RemoveDeviceMenuList[0])).Dispose();
						m_RemoveDeviceMenuList.RemoveAt(0);
					}
					m_RemoveDeviceMenuList.Clear();


					if (0 < m_arrDeviceList.Count)
					{
						m_miRemoveDevice.Enabled = true;
						foreach(IKT_Device removeDevice in m_arrDeviceList)
						{
							StringBuilder strBuild = new StringBuilder();
							if (removeDevice.DeviceType.DeviceTypeName == null)
							{
								strBuild.Append("Unknown: ");
								strBuild.Append(removeDevice.UnitName);
							}
							else
							{
								strBuild.Append(removeDevice.DeviceType.DeviceTypeName);
								strBuild.Append(": ");
								strBuild.Append(removeDevice.UnitName);
							}
							MenuItem removeMenuItem= new MenuItem(strBuild.ToString(), new EventHandler(OnmiRemoveDevice));
							m_RemoveDeviceMenuList.Add(removeMenuItem);
							m_miRemoveDevice.MenuItems.Add( removeMenuItem);
						}
					}
				}
			}
			catch(Exception ex)
			{
				CKT_ErrorObject.AddError(KT_ErrorSeverity.ID_EXCEPTION, ex.Message, "Error Removing Device", "RemoveDevice", "RenreVio.DLL");
			}
		}
		/// <summary>
		/// The clicked item's Index is its submenu position, which the popup rebuild made equal to
		/// the device's list position. With A, B, C listed, clicking the second item closes B.
		/// </summary>
		protected void OnmiRemoveDevice(object sender, EventArgs e) 
		{
            try
            {
				if (sender is MenuItem)
				{
					MenuItem mnuItem = (MenuItem)sender;
                    Cursor.Current = Cursors.WaitCursor;
					Cursor.Hide();
					Cursor.Show();
					IKT_Device testDevice = (IKT_Device)m_arrDeviceList[mnuItem.Index];
					Close(testDevice);
					testDevice = null;
					m_bIsDirty = true;

					mnuItem = null;
					CheckNumberOfDevices();
					Application.DoEvents();
				}
			}
			catch(Exception ex)
			{
				CKT_ErrorObject.AddError(KT_ErrorSeverity.ID_EXCEPTION, ex.Message, "Error Removing Device", "Remove Device", "RenreVio.DLL");
			}
			finally
			{
				// Restores the default cursor even when closing the device failed.
				Cursor.Current = Cursors.Default;
				Cursor.Hide();
				Cursor.Show();
			}
		}
		#endregion
		#region IKT_Devices Members

		/// <summary>
		/// Get throws ArgumentOutOfRangeException for a bad index, but set silently ignores any
		/// index outside 0 to Count-1.
		/// </summary>
		public IKT_Device this[int Index]
		{
			get
			{
				return ((IKT_Device)(m_arrDeviceList[Index]));
			}
			set
			{
				if(0 <= Index && m_arrDeviceList.Count > Index)
					m_arrDeviceList[Index] = value;
			}
		}

		/// <summary>
		/// Write-only. Only devices added after it is set are handed to the owner form; earlier
		/// devices get no owner.
		/// </summary>
		public Form OwnerDocument
		{
			set
			{
				m_OwnerDoc = value;
			}
		}
		#endregion
        #region Events
        public event RemoveDevice OnRemoveDevice;
        #endregion
        /// <summary>
        /// Add Device stays enabled only while the count is below the limit. With a limit of N,
        /// adding the Nth device disables it, and removing one through the menu re-enables it.
        /// </summary>
        public void CheckNumberOfDevices()
		{
			if (ELGARCONSTANTS.MAX_NUMBER_OF_DEVICES > m_arrDeviceList.Count)
			{
				m_miAddDevice.Enabled = true;
				CheckAddDeviceTypeMenuItems();
			}
			else
			{
				m_miAddDevice.Enabled = false;
			}
		}
		/// <summary>
		/// Every child of the Add Device menu must be a CKT_AddDeviceMenuItem; any other menu item
		/// makes the foreach cast throw InvalidCastException.
		/// </summary>
		private void CheckAddDeviceTypeMenuItems()
		{
			if (m_miAddDevice.MenuItems.Count !=0)
			{
				foreach (DeviceMenuItem.CKT_AddDeviceMenuItem TestMenu in m_miAddDevice.MenuItems)
				{
					TestMenu.CheckStatus();
				}
			}
		}
		#region IDisposable Members

		/// <summary>
		/// Unhooks the Tools popup handler, disposes the generated Remove Device items and drops
		/// all references. The devices themselves are not shut down or disposed, and members that
		/// use the lists throw NullReferenceException after this runs.
		/// </summary>
		public void Dispose()
		{
			if (null != m_miTools)
			{
				m_miTools.Popup-=new EventHandler(OnmiRemoveDevicePopulate);
				m_miTools = null;
			}
			m_miRemoveDevice = null; 
			m_miAddDevice = null;

			if (m_appTheApp != null)
			{
				m_appTheApp = null;
			}

			if (m_RemoveDeviceMenuList != null)
			{
				while (m_RemoveDeviceMenuList.Count != 0)
				{
					((MenuItem)(m_RemoveDeviceMenuList[0])).Dispose();
					m_RemoveDeviceMenuList.RemoveAt(0);
				}
				m_RemoveDeviceMenuList.Clear();
				m_RemoveDeviceMenuList = null;
			}

			if (m_arrDeviceList != null)
			{
				m_arrDeviceList.Clear();
				m_arrDeviceList = null;
			}

			if (m_arrNonRemovableDeviceList != null)
			{
				m_arrNonRemovableDeviceList.Clear();
				m_arrNonRemovableDeviceList = null;
			}
		}

		#endregion
		public System.Collections.IEnumerator GetEnumerator()
		{
			return m_arrDeviceList.GetEnumerator();
		}
		/// <summary>
		/// Counts user-removable devices whose type name matches exactly, using ordinal,
		/// case-sensitive string equality; no match gives 0.
		/// </summary>
		public short DeviceTypeInstanceCount(string DeviceTypeName)
		{
			short nInstances =0;
			if (m_arrDeviceList.Count != 0)
			{
				foreach(IKT_Device thedevice in m_arrDeviceList)
				{
					if (DeviceTypeName == thedevice.DeviceType.DeviceTypeName)
					{
						nInstances++;
					}
				}
			}
			return nInstances;
		}
		#region IKT_Devices2 Members

		/// <summary>
		/// Mirrors New for the second list, but it does not set the device's application, touch the
		/// menus or check the limit, and it always returns true.
		/// </summary>
		public bool AddNonUserRemovableDevice(IKT_NonUserRemovableDevice newDevice)
		{
			Cursor crCursor = Cursor.Current;
			Cursor.Current = Cursors.WaitCursor;

			m_arrNonRemovableDeviceList.Add(newDevice);
			m_bIsDirty = true;
			if (m_OwnerDoc != null)
			{
				if (newDevice is Form)
				{
					m_OwnerDoc.AddOwnedForm((Form)newDevice);
				}
				else if (newDevice is UserControl && newDevice is IKT_NonFormDevice)
				{
					Form frm = ((IKT_NonFormDevice)newDevice).SystemController;
					if (frm != null)
					{
						m_OwnerDoc.AddOwnedForm(frm);
					}
					frm = null;
				}

				if (newDevice is IKT_Device3)
				{
					((IKT_Device3)newDevice).HostDocument = (IKT_Document)m_OwnerDoc;
				}
			}
			Application.DoEvents();
			Cursor.Current = crCursor;
			crCursor = null;

			return true;
		}

		/// <summary>
		/// Removing a device that isn't listed changes nothing in the list, yet the collection is
		/// still marked dirty. The result is true even when an error was logged.
		/// </summary>
		public bool RemoveNonUserRemovableDevice(IKT_NonUserRemovableDevice OldDevice)
		{
            try
            {
				Cursor.Current = Cursors.WaitCursor;
				Cursor.Hide();
				Cursor.Show();
				m_arrNonRemovableDeviceList.Remove(OldDevice);
				m_bIsDirty = true;
				Application.DoEvents();
			}
			catch(Exception ex)
			{
				CKT_ErrorObject.AddError(KT_ErrorSeverity.ID_EXCEPTION, ex.Message, "Error Removing Device", "Remove Device", "RenreVio.DLL");
			}
			finally
			{
				Cursor.Current = Cursors.Default;
				Cursor.Hide();
				Cursor.Show();
			}
 			return true;
		}
		public int NonUserRemovableDeviceCount
		{
			get
			{
				return m_arrNonRemovableDeviceList.Count;
			}
		}
		public ArrayList PortConfigurations
		{
			get
			{
                try 
                {
                    // Each device that implements IKT_Device2 or IKT_Device3 is stamped with its
                    // list position before its configuration is added, so positions can skip. For
                    // A (IKT_Device2), B (neither) and C (IKT_Device3) the stamps are 0 and 2. The
                    // IKT_Device2 test comes first, so a device implementing both is treated as
                    // IKT_Device2.
                    if (m_arrDeviceList != null)
                    {
                        ArrayList returnArray = new ArrayList(m_arrDeviceList.Count + m_arrNonRemovableDeviceList.Count);

                        for (int i = 0; i < m_arrDeviceList.Count; i++)
                        {
                            if (m_arrDeviceList[i] is IKT_Device2)
                            {
                                ((IKT_DocumentUnitPortConfiguration)((IKT_Device2)m_arrDeviceList[i]).DevicePortConfiguration).UnitPositionInDeviceList = (short)i;
                                returnArray.Add(((IKT_Device2)m_arrDeviceList[i]).DevicePortConfiguration);
                            }
                            else if (m_arrDeviceList[i] is IKT_Device3)
                            {
                                ((IKT_DocumentUnitPortConfiguration)((IKT_Device3)m_arrDeviceList[i]).DevicePortConfiguration).UnitPositionInDeviceList = (short)i;
                                returnArray.Add(((IKT_Device3)m_arrDeviceList[i]).DevicePortConfiguration);
                            }
                        }
                        returnArray.Sort(new CKT_DevicePortConfigurationComparer());

                        // Each non-user-removable configuration is inserted at index 0, so they
                        // end up ahead of the sorted ones in reverse list order: X, Y gives Y, X,
                        // then the rest.
                        for (int i = 0; i < m_arrNonRemovableDeviceList.Count; i++)
                        {
                            returnArray.Insert(0, ((IKT_NonUserRemovableDevice)m_arrNonRemovableDeviceList[i]).DevicePortConfiguration);
                        }
                        return returnArray;
                    }
                    return null;
                }
                catch(Exception e)
                {
                    CKT_ErrorObject.AddError(KT_ErrorSeverity.ID_EXCEPTION, e.Message, "Get Port Configurations");
                    return null;
                }

			}
			set
			{
                try
                {
                    int i;
                    // Takes configurations off the front of value for the non-user-removable
                    // devices from last to first, which undoes the getter's reversal: Y, X gives Y
                    // to the second device and X to the first. RemoveAt and Sort change the
                    // caller's ArrayList.
                    for (i = m_arrNonRemovableDeviceList.Count - 1; i >= 0; i--)
                    {
                        ((IKT_NonUserRemovableDevice)m_arrNonRemovableDeviceList[i]).DevicePortConfiguration = (IKT_DevicePortConfiguration2)value[0];
                        value.RemoveAt(0);
                    }

                    // Need to sort Input so it's in same order (device added order as GetPortConfigs returns)	
                    value.Sort(new CKT_DeviceListItemsComparer());

                    int j = 0;
                    // When the counts match, configurations are handed out in order. Otherwise
                    // only IKT_Device2 and IKT_Device3 devices take entries, and running out
                    // raises an exception that is caught and logged, leaving earlier assignments
                    // in place.
                    if (m_arrDeviceList.Count == value.Count)
                    {
                        for (i = 0; i < value.Count; i++)
                        {
                            if (m_arrDeviceList[j] is IKT_Device2)
                            {
                                ((IKT_Device2)m_arrDeviceList[j++]).DevicePortConfiguration = (IKT_DevicePortConfiguration)value[i];
                            }
                            else if (m_arrDeviceList[j] is IKT_Device3)
                            {
                                ((IKT_Device3)m_arrDeviceList[j++]).DevicePortConfiguration = (IKT_DevicePortConfiguration2)value[i];
                            }
                        }
                    }
                    else
                    {
                        int cnt = 0;
                        if (0 < value.Count)
                        {
                            foreach (IKT_Device device in m_arrDeviceList)
                            {
                                if (device is IKT_Device2)
                                {
                                    ((IKT_Device2)device).DevicePortConfiguration = (IKT_DevicePortConfiguration)value[cnt++];
                                }
                                else if (device is IKT_Device3)
                                {
                                    ((IKT_Device3)device).DevicePortConfiguration = (IKT_DevicePortConfiguration2)value[cnt++];
                                }
                            }
                        }
                    }
                }
                catch(Exception e)
                {
                    CKT_ErrorObject.AddError(KT_ErrorSeverity.ID_EXCEPTION, e.Message, "Set Port Configurations");
                }
			}
	
		}

		/// <summary>
		/// Validates every device's port configuration with the comms manager and assigns it back
		/// to the device whatever the result. IKT_Device3 and non-user-removable devices need the
		/// manager to implement IKT_CommsManager2, and that cast is not inside a try block. With a
		/// null manager nothing is checked and no dialog appears.
		/// </summary>
		public void UpdateCommsInformation(IKT_CommsManager CommsManager)
		{
			bool bAllIsWell = true;
			if (CommsManager != null)
			{
				for (int i = 0; i < m_arrDeviceList.Count; i++)
				{
					if (m_arrDeviceList[i] is IKT_Device2)
					{
                        IKT_Device2 device = (IKT_Device2)m_arrDeviceList[i];
                        IKT_DevicePortConfiguration tpc = device.DevicePortConfiguration;
                        if (!CommsManager.ValidateDevicePortConfig(tpc))
                        {
                            bAllIsWell = false;
                        }
                        device.DevicePortConfiguration = tpc;
                        device = null;
					}
					else if (m_arrDeviceList[i] is IKT_Device3)
					{
                        IKT_Device3 device = (IKT_Device3)m_arrDeviceList[i];
                        IKT_DevicePortConfiguration2 tpc = device.DevicePortConfiguration;
                        if (!((IKT_CommsManager2)CommsManager).ValidateDevicePortConfig(tpc))
                        {
                            bAllIsWell = false;
                        }
                        device.DevicePortConfiguration = tpc;
                        device = null;
					}
				}
				for (int i = 0; i < m_arrNonRemovableDeviceList.Count; i++)
				{
					if (m_arrNonRemovableDeviceList[i] is IKT_NonUserRemovableDevice)
					{
						IKT_NonUserRemovableDevice device = (IKT_NonUserRemovableDevice)m_arrNonRemovableDeviceList[i];
						IKT_DevicePortConfiguration2 tpc = device.DevicePortConfiguration;
						if (!((IKT_CommsManager2)CommsManager).ValidateDevicePortConfig(tpc))
						{
							bAllIsWell = false;
						}
						device.DevicePortConfiguration = tpc;
						device = null;
					}
				}


			}
			if (!bAllIsWell)
			{
				// Cancel is the default button. OK opens the system configuration modally, which
				// requires SystemConfig to be a Form.
				if (DialogResult.OK == MessageBox.Show("Unable to reconcile all the devices with their Communication protocols.\nPress OK to go straight to the System Configuration\nPress Cancel to do this later.", "Reconciling Communications", MessageBoxButtons.OKCancel, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button2))
				{
					if (m_appTheApp != null)
					{					
						((Form)m_appTheApp.SystemConfig).ShowDialog();
					}
					else
					{
						MessageBox.Show("Unable to Display System Configuration at this time", "Show System Configuration", MessageBoxButtons.OK, MessageBoxIcon.Stop);
					}
				}
			}
		}
		#endregion
	}
}
