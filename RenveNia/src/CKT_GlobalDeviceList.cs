using System;
using System.Drawing;
using System.Collections;
using System.ComponentModel;
using System.Text;
using System.Windows.Forms;
using RenreVio;
using DeviceMenuItem = RenreVio.DeviceMenuItem;


namespace RenveNia
{
	/// <summary>
	/// List of the device types that can be added to documents.
	/// </summary>
	public class CKT_GlobalDeviceList : System.Windows.Forms.UserControl, IKT_GlobalDeviceList
	{
		private IKT_Application m_appTheApp;
		private System.Collections.ArrayList m_GlobalDeviceList;
		private System.Windows.Forms.ImageList m_ImageList;
		private RenreVio.CKT_DeviceType m_SelectedDeviceType;
		private System.Windows.Forms.MenuItem m_mnuAddDevice;
		private System.Windows.Forms.ToolTip m_ToolTips;
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;

		public CKT_GlobalDeviceList(IKT_Application theApplication)
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();

			
			SetStyle(ControlStyles.CacheText ,true);
			SetStyle(ControlStyles.UserPaint ,true);
			SetStyle(ControlStyles.AllPaintingInWmPaint ,true);

			m_GlobalDeviceList = new ArrayList();
			m_ImageList = new ImageList();
			m_SelectedDeviceType = new CKT_DeviceType();
			m_mnuAddDevice = new MenuItem();
			
			m_appTheApp = theApplication;
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(m_ImageList != null)
				{
					m_ImageList.Dispose();
					m_ImageList = null;
				}
				m_appTheApp = null;
				m_SelectedDeviceType = null;
				if(m_mnuAddDevice != null)
				{
					m_mnuAddDevice.Dispose();
					m_mnuAddDevice = null;
				}
				if(m_GlobalDeviceList != null)
				{
					m_GlobalDeviceList.Clear();
					m_GlobalDeviceList = null;
				}
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
			GC.SuppressFinalize(this);
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			this.m_ToolTips = new System.Windows.Forms.ToolTip(this.components);
			this.AutoScroll = true;
			this.Font = new System.Drawing.Font("Microsoft Sans Serif", 8F);
			this.Name = "CKT_GlobalDeviceList";
			this.Size = new System.Drawing.Size(192, 562);
		}
		#endregion

		
		/// <summary>
		/// This function Adds a device type to the list and, for addable devices, a menu item to insert it.
		/// </summary>
		/// <param name="DeviceType"></param>
		/// <returns></returns>
		public bool AddDeviceType(IKT_DeviceType DeviceType)
		{
			bool bAdded = true;
			
			try
			{
				// The type is listed before the menu is built, so if building the menu fails the
				// type stays listed while false is returned.
				m_GlobalDeviceList.Add(DeviceType);
				if(DeviceType.AddableDevice == true)
				{	
					
					DeviceMenuItem.CKT_AddDeviceMenuItem newDeviceMenuItem = new DeviceMenuItem.CKT_AddDeviceMenuItem(DeviceType.DeviceTypeName, m_appTheApp);
					
					newDeviceMenuItem.ClickEventHandler = new EventHandler(this.OnAddDeviceToDocument);

					// Only types implementing the extended interface carry an instance limit for
					// the menu item.
					if(DeviceType is IKT_DeviceType2)
					{
						newDeviceMenuItem.MaxInstances = ((IKT_DeviceType2)DeviceType).MaxInstancesInDocument;
					}
					MenuItem mnuDevices = new MenuItem();


					// Appends to the Insert Devices menu; if that menu is missing the type is
					// still listed but cannot be inserted from the menu.
					if(m_appTheApp.GetMenuItem(KT_AppMenuItem.InsertDevices, out mnuDevices))
					{
						mnuDevices.MenuItems.Add(mnuDevices.MenuItems.Count, newDeviceMenuItem);
					}
					mnuDevices = null;
					newDeviceMenuItem = null;

				}
			}
			catch (Exception err)
			{
				CKT_ErrorObject.AddError(KT_ErrorSeverity.ID_ERROR,err.Message, "Add Device Type" , "AddDeviceType", "RenveNia");
		
				bAdded = false;
			}
			return bAdded;
		}

		private void CKT_GlobalDeviceList_Load(object sender, System.EventArgs e)
		{
		}

		private bool CreateNewDevice(CKT_DeviceType DeviceType, out object newDevice)
		{
			bool bCreated = false;
			newDevice = null;
			try
			{
				// The ClassID is resolved as a COM ProgID; an unregistered ID yields null and is
				// logged as a warning, not thrown.
				Type myAssemblyType = CKT_StaticFunctions.GetTypeFromProgID(DeviceType.ClassID);

				if(myAssemblyType != null)
				{
					object myInstance = Activator.CreateInstance(myAssemblyType);

					// An instance that does not implement IKT_Device is dropped and false is
					// returned, with nothing logged.
					if(myInstance is IKT_Device)
					{
						newDevice = myInstance;
						bCreated = true;
					}
				}
				else
				{
					StringBuilder sbError = new StringBuilder("Unable to create Device: ");
					
					sbError.Append(DeviceType.ClassID);
					sbError.Append(".");
					CKT_ErrorObject.AddError(KT_ErrorSeverity.ID_WARNING, sbError.ToString(), "Creating a new device.");
				}
			}
			catch(Exception err)
			{
				// Reports the inner exception when there is one, since a constructor failure
				// reached through reflection arrives wrapped.
				Exception errCause = (err.InnerException != null) ? err.InnerException : err;
				CKT_ErrorObject.AddError(KT_ErrorSeverity.ID_ERROR, errCause.Message,"Creating a new device.", "CreateNewDevice", "RenveNia");
				bCreated = false;
			}

			return bCreated;
		}

		private void OnAddDeviceToDocument(object sender, System.EventArgs e)
		{	
			// Processes pending messages so the menu is closed and the screen repainted before the
			// cursor changes.
			System.Windows.Forms.Application.DoEvents();
			Cursor.Current = Cursors.WaitCursor;
			// Hiding and then showing the cursor makes the new cursor shape appear at once.
			Cursor.Hide();
			Cursor.Show();
			try
			{	
				if(sender is MenuItem)
				{
					MenuItem mnuSender = (MenuItem)sender;

					// If no type matches the menu text this empty type is passed on and creation
					// fails inside CreateNewDevice.
					m_SelectedDeviceType = new RenreVio.CKT_DeviceType();

					//Now Look over our list and find the device type the user selected.
					foreach(CKT_DeviceType curDeviceType in m_GlobalDeviceList)
					{
						if(mnuSender.Text == curDeviceType.DeviceTypeName)
						{
							m_SelectedDeviceType = curDeviceType;
							break;
						}
					}

					object newDevice = new object();

					bool bCreated = CreateNewDevice(m_SelectedDeviceType, out newDevice);

					if(bCreated == true && newDevice is IKT_Device )
					{

						// Needs an open active document; if there is none, the exception is logged
						// by the handler below.
						m_appTheApp.ActiveDocument.AddDevice((IKT_Device)newDevice);
						
					}

				}

			}
			catch (Exception err)
			{
				CKT_ErrorObject.AddError(KT_ErrorSeverity.ID_ERROR, err.Message, "Adding new Device to the Document", "OnAddDeviceToDocument", "RenveNia");
			}
			finally
			{
				Cursor.Current = Cursors.Default;
				Cursor.Hide();
				Cursor.Show();
			}
		}


		public bool DeviceTypeExist(string DeviceTypeName)
		{
			bool bDeviceTypeExists = false;

			foreach(CKT_DeviceType curDeviceType in m_GlobalDeviceList)
			{
				if(DeviceTypeName == curDeviceType.DeviceTypeName)
				{
					bDeviceTypeExists = true;
					break;
				}
			}

			return bDeviceTypeExists;
		}

		public bool DeviceClassIDExist(string CLSID)
		{
			bool bDeviceTypeExists = false;

			foreach(CKT_DeviceType curDeviceType in m_GlobalDeviceList)
			{
				if(CLSID == curDeviceType.ClassID)
				{
					bDeviceTypeExists = true;
					break;
				}
			}

			return bDeviceTypeExists;
		}

		/// <summary>
		/// Creates a new device of the correct type
		/// </summary>
		/// <param name="DeviceTypeName"></param>
		/// <param name="DeviceObject"></param>
		/// <returns></returns>
		public bool CreateDevice(string DeviceTypeName, out IKT_Device DeviceObject)
		{

			Cursor.Current = Cursors.WaitCursor;
			Cursor.Hide();
			Cursor.Show();
			bool bCreated = true;
			DeviceObject = null;
			// True when the name is registered and its device is created; DeviceObject is the
			// created instance.
			bCreated = DeviceTypeExist(DeviceTypeName);
		
			if(bCreated)
			{
				foreach(CKT_DeviceType curDeviceType in m_GlobalDeviceList)
				{
					if(DeviceTypeName == curDeviceType.DeviceTypeName)
					{
						//Now create the device; a class that cannot be created is reported there.
						object newDevice;
						bCreated = CreateNewDevice(curDeviceType, out newDevice);
						DeviceObject = (IKT_Device)newDevice;

						break;
					}
				}
			}

			// Creation reports its own failures, so the cursor is always restored here.
			Cursor.Current = Cursors.Default;
			Cursor.Hide();
			Cursor.Show();
			return bCreated;
		}

		/// <summary>
		/// This function removes a device type from the list.
		/// </summary>
		/// <param name="DeviceType"></param>
		/// <returns></returns>
		public bool RemoveDeviceType(IKT_DeviceType DeviceType)
		{
			
			if(m_GlobalDeviceList.Contains(DeviceType))
			{
				// The type's Insert Devices menu item goes with it.
				m_GlobalDeviceList.Remove(DeviceType);
				MenuItem mnuDevices;
				if(m_appTheApp.GetMenuItem(KT_AppMenuItem.InsertDevices, out mnuDevices))
				{
					foreach(MenuItem miDevice in mnuDevices.MenuItems)
					{
						if(DeviceType.DeviceTypeName == miDevice.Text)
						{
							mnuDevices.MenuItems.Remove(miDevice);
							miDevice.Dispose();
							break;
						}
					}
				}
			}
			return true;
		}
	}
}
