/*
 * Loads communication add-ins named in the application's config.xml, connects each one and keeps
 * them in a list until the comms manager closes. The application and comms manager must be set
 * before InitialiseAddIns runs, because every new add-in is given both values at creation.
 * Assigning a comms manager hooks its OnClose event to DisconnectAll, which disconnects and
 * forgets every loaded add-in. Load failures are reported through CKT_Application.LoadingError
 * when the application is of that type.
 */
namespace RenveNia
{
	// CKT_CommsAddins -- Start
	public class CKT_CommsAddins
	{
		#region Member Variables

		private RenreVio.IKT_Application m_appTheApp;
		/// <summary>
		/// Holds the connected add-ins in load order; each entry is cast to IKT_CommsAddIn when
		/// iterated.
		/// </summary>
		private System.Collections.ArrayList m_CommsAddinList;
		private CKT_CommsManager m_CommsManager = null;

		private string m_sCommsAddinTableName = "CommsPlugins";
		private string m_sCommsAddInDeviceClass = "DeviceClass";
	
		#endregion


		#region Constructors
		public CKT_CommsAddins()
		{
			m_CommsAddinList = new System.Collections.ArrayList();
		}
		#endregion

		#region Properties
		public RenreVio.IKT_Application theApplication
		{
			get { return m_appTheApp; }
			set { m_appTheApp = value; }
		}

		public CKT_CommsManager theCommsManager
		{
			get { return m_CommsManager; }
			set 
			{
				// Unhooking the old manager first stops its OnClose from still clearing this list
				// after it is replaced; reassigning the same manager unhooks then rehooks it, so
				// it never gets a second handler.
				if(null != m_CommsManager)
				{
					UnSubscribe();
				}
				m_CommsManager = value; 
				if(null != m_CommsManager)
				{
					Subscribe();
				}

			}
		}
		#endregion

		#region Private Functions
		private void UnSubscribe()
		{
			RenreVio.IKT_CommsManager_Events events = m_CommsManager;
			events.OnClose -= new RenreVio.CloseCommsManager(DisconnectAll);
		}

		private void Subscribe()
		{
			RenreVio.IKT_CommsManager_Events events = m_CommsManager;
			events.OnClose += new RenreVio.CloseCommsManager(DisconnectAll);
		}
		#endregion

		#region Public Methods

		public bool InitialiseAddIns()
		{
			bool bRetVal = true; //initialise return value to normal operation
			using(System.Data.DataSet configReader = new System.Data.DataSet())
			{
				if(null != m_appTheApp)
				{
					try
					{
						// The directory is joined with no separator, so ApplicationDirectory must
						// already end with one.
						configReader.ReadXml(m_appTheApp.ApplicationDirectory + @"config.xml");
						// A missing CommsPlugins table is reported but leaves the result true.
						if (configReader.Tables.Contains(m_sCommsAddinTableName))
						{
							// Each row is handled on its own, so one bad row does not stop later
							// rows from loading.
							foreach(System.Data.DataRow row in configReader.Tables[m_sCommsAddinTableName].Rows)
							{
								try
								{
									string sClass = row[m_sCommsAddInDeviceClass].ToString();
									System.Type CommsAddinType;

									CommsAddinType = RenreVio.CKT_StaticFunctions.GetTypeFromProgID(sClass);
									if( null != CommsAddinType)
									{
										object obj = System.Activator.CreateInstance(CommsAddinType);
										// A created object that does not implement IKT_CommsAddIn
										// is dropped silently and does not set the result to
										// false.
										if(obj is RenreVio.IKT_CommsAddIn)
										{
											RenreVio.IKT_CommsAddIn comms =(RenreVio.IKT_CommsAddIn) obj;

											comms.theApplication = this.theApplication;
											comms.theCommsManager = this.theCommsManager;
											// The add-in is listed only after Connect returns; if
											// Connect throws, it is skipped by the catch below.
											comms.Connect();
											m_CommsAddinList.Add(comms);
										}
									}
									else
									{
										System.Text.StringBuilder strErrorMsg = new System.Text.StringBuilder("Unable to Create Comms Add-In: ");
										strErrorMsg.Append(sClass);
										if(m_appTheApp is CKT_Application)
										{
											((CKT_Application) m_appTheApp).LoadingError(strErrorMsg.ToString());
										}

										// Only an unresolved type name fails the whole call;
										// exceptions for a row are reported but leave the result
										// unchanged.
										bRetVal = false;
									}

								}
								catch(System.Exception e)
								{
									if(theApplication is CKT_Application)
									{
										((CKT_Application) theApplication).LoadingError(e.Message);
									}
									
									continue;
								}
							}
						}
						else
						{
							if(theApplication is CKT_Application)
							{
								((CKT_Application) theApplication).LoadingError("No Communication Devices found");
							}
						}
					}
					catch(System.Xml.XmlException e)
					{
						if (m_appTheApp is CKT_Application)
						{
							((CKT_Application) m_appTheApp).LoadingError(e.Message);
						}
						bRetVal = false;
					}
					catch(System.IO.FileNotFoundException e)
					{
						if (m_appTheApp is CKT_Application)
						{
							((CKT_Application) m_appTheApp).LoadingError(e.Message);
						}
						bRetVal = false;					
					}
					catch(System.ArgumentException e)
					{
						if (m_appTheApp is CKT_Application)
						{
							((CKT_Application) m_appTheApp).LoadingError(e.Message);
						}
						bRetVal = false;
					}
					catch(System.Exception e)
					{
						if (m_appTheApp is CKT_Application)
						{
							((CKT_Application) m_appTheApp).LoadingError(e.Message);
						}
						bRetVal = false;
					}
				}
				else
				{
					// With no application this check is false, so nothing is reported, yet the
					// call still fails.
					if(m_appTheApp is CKT_Application)
					{
						((CKT_Application) m_appTheApp).LoadingError("Could not Find the Application Directory. Unable to initialise Communications");
					}
					bRetVal = false;
				}


				// Pumps pending window messages after a failure so reported errors can be
				// processed, then puts the saved cursor back.
				if(false == bRetVal)
				{
					System.Windows.Forms.Cursor crMouse	= System.Windows.Forms.Cursor.Current;
					
					System.Windows.Forms.Application.DoEvents();
					
					System.Windows.Forms.Cursor.Current	= crMouse;
				}
			}
			
			return bRetVal;
		}

		public long Count
		{
			// Drops to zero after DisconnectAll runs.
			get { return m_CommsAddinList.Count; }

		}

		/// <summary>
		/// Runs when the subscribed manager raises OnClose, disconnecting add-ins in load order and
		/// then emptying the list.
		/// </summary>
		private void DisconnectAll()
		{
			if(0 < m_CommsAddinList.Count)
			{
				foreach(RenreVio.IKT_CommsAddIn obj in m_CommsAddinList)
				{
					obj.Disconnect();
				}
			
				m_CommsAddinList.Clear();
			}
		}

		public System.Collections.ArrayList FileVersionInfos
		{
			get
			{
				// Builds a new list on each read, with one entry per add-in in load order.
				System.Collections.ArrayList list = new System.Collections.ArrayList();

				foreach(RenreVio.IKT_CommsAddIn obj in m_CommsAddinList)
				{
					list.Add(obj.fviFileInfo);
				}
	
				return list;
			}
		}
		#endregion
	}
	// CKT_CommsAddins -- End
}
