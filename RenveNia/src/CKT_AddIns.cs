using System;
using System.Collections;
using System.Configuration.Assemblies;
using System.Data;
using System.IO;
using System.Runtime.InteropServices;
using System.Xml;
using RenreVio;

namespace RenveNia
{
	/// <summary>
	/// Marked serializable, although the application reference and the connected add-ins it holds
	/// are live objects.
	/// </summary>
	[Serializable]
	public class CKT_AddIns : IKT_AddIns
	{
		//
		// Private storage
		//
		private IKT_Application m_appTheApp;
		private ArrayList		m_AddinList;
		private string			m_sAddinTableName = "Plugins";
		private string			m_sAddInDeviceClass = "DeviceClass";

		public CKT_AddIns()
		{
			m_AddinList = new ArrayList();
		}

		public IKT_Application theApplication
		{
			get
			{
				//Return the local storage.
				return m_appTheApp;
			}
			set
			{
				//Assign the value to the local storage.
				UnSubscribe();
				// Unsubscribing from the old application before storing the new one keeps
				// DisconnectAll from being wired to two applications or twice to the same one.
				m_appTheApp = value;
				Subscribe();
			}
		}//theApplication

		private void UnSubscribe()
		{
			if(m_appTheApp is IKT_Application_Events)
			{
				IKT_Application_Events Shell = (IKT_Application_Events) m_appTheApp;
				//Unsubscribe from the close event.
				Shell.OnClose -= new CloseApp(DisconnectAll);
			}
		}
		private void Subscribe()
		{
			if(m_appTheApp is IKT_Application_Events)
			{
				IKT_Application_Events Shell = (IKT_Application_Events) m_appTheApp;
				//Subscribe to the close event.
				Shell.OnClose += new CloseApp(DisconnectAll);
			}
		}

		public bool InitialiseAddIns()
		{
			try
			{
				bool bConnect = true;
				using(DataSet datAddins = new DataSet())
				{
					//Load the Addins
					datAddins.ReadXml(m_appTheApp.ApplicationDirectory + "config.xml");
					//Does the dataset contain the addins.
					if(datAddins.Tables.Contains(m_sAddinTableName))
					{
						// A row whose DeviceClass ProgID gives no registered type clears the
						// return value; a row that throws or does not implement IKT_AddIn is
						// skipped and leaves it true.
						foreach(DataRow Row in datAddins.Tables[m_sAddinTableName].Rows)
						{
							try
							{
								//Get the Addin Name
								string sCompClass = Row[m_sAddInDeviceClass].ToString();
								
								//Create the Type name.
								Type TheType = CKT_StaticFunctions.GetTypeFromProgID(sCompClass);
								//Check it is not null
								if(null != TheType)
								{
									//Create the object.
									object myAddin = Activator.CreateInstance(TheType);
									//Check it supports the interface.
									if(myAddin is IKT_AddIn)
									{
										//Assign the object.
										IKT_AddIn theAddin = (IKT_AddIn)myAddin;
										// The application must be set before Connect, since the
										// add-in may use it while connecting.
										theAddin.theApplication = theApplication;
										//Connect the Object.
										theAddin.Connect();
										//Add the IKT_AddIn Object to the internal collection.
										m_AddinList.Add(theAddin);
									}
								}
								else
								{
									//Report the error through the shell
									if(theApplication is CKT_Application)
									{
										//Throw the Message.
										((CKT_Application)theApplication).LoadingError("Unable to Create Device Add-In:" + sCompClass);
									}
									bConnect = false;
								}
							}
								//If the thing fails - tell the world!
							catch(Exception e)
							{
								//Report the error through the shell
								if(theApplication is CKT_Application)
								{
									//Throw the Message.
									((CKT_Application)theApplication).LoadingError(e.Message);
								}
							}//try - catch
						}//foreach Row
					}
					else
					{
						//Report the error through the shell
						if(theApplication is CKT_Application)
						{
							//Throw the Message.
							((CKT_Application)theApplication).LoadingError("No Devices found.  You will not be able to add any devices to documents.");
						}
					}//Check contains Plugins

				}//using(datAddIns)
				//return the call.
				return bConnect;
			}
			catch (XmlException exX)
			{
				//Report the error through the shell
				if(theApplication is CKT_Application)
				{
					//Throw the Message.
					((CKT_Application)theApplication).LoadingError(exX.Message);
				}
				// Every failure to read the configuration file returns false and reports through
				// the shell only when the application is a CKT_Application.
				return false;
			}
			catch (System.IO.FileNotFoundException ex)
			{
				//Report the error through the shell
				if(theApplication is CKT_Application)
				{
					//Throw the Message.
					((CKT_Application)theApplication).LoadingError(ex.Message);
				}
				return false;
			}
			catch (System.ArgumentException arg)
			{
				//Report the error through the shell
				if(theApplication is CKT_Application)
				{
					//Throw the Message.
					((CKT_Application)theApplication).LoadingError(arg.Message);
				}
				return false;
			}
			catch (Exception x)
			{
				//Report the error through the shell
				if(theApplication is CKT_Application)
				{
					//Throw the Message.
					((CKT_Application)theApplication).LoadingError(x.Message);
				}
				return false;
			}
		}//IKT_AddIns.Initalise

		public long Count
		{
			get
			{
				return m_AddinList.Count;
			}
		}//IKT_AddIns.Count

		private void DisconnectAll()
		{
			//Disconnect all the AddIn objects in the collection.
			if(0 < m_AddinList.Count)
			{
				// Runs when the application raises OnClose; every add-in is disconnected before it
				// is disposed, and then the list is emptied so a second close does nothing.
				foreach(IKT_AddIn Comp in m_AddinList)
				{
					//Disconnect the Component.
					Comp.Disconnect();
					//Dispose it if it is disposable.
					if(Comp is IDisposable)
					{
						((IDisposable)Comp).Dispose();
					}
				}
				//Remove all the references from the collection.
				m_AddinList.Clear();
			}

		}//CKT_AddIns.DisconnectAll

		//Collection of File VersionInfos for Adins (Not comms.
		public ArrayList FileVersionInfos
		{
			get
			{
				//Create an array list for all the file VersionInfos from the KIT Comps.
				ArrayList arrAddIns = new ArrayList();
				//Step through the addin collection.
				foreach (IKT_AddIn objAddin in m_AddinList)
				{
					//Add the Addin FileVersionInfo to the Collection.
					arrAddIns.Add(objAddin.fviFileInfo);
				}
				// A new list is built on each call, one entry per connected add-in, in load order.
				return arrAddIns;
			}//get
		}//FileVersionInfos

		//KT_AddIns collection.
		public ArrayList Items
		{
			get
			{
				// Returns the internal list itself, so changes made by a caller change this
				// collection.
				return m_AddinList;
			}
		}//Items
		//End KT_AddIns collection.
	}
}
