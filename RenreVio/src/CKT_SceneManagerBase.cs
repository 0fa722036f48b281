using System;
using System.Windows.Forms;
using System.Xml;
using System.Collections;
using System.Text;


namespace RenreVio
{
	/// <summary>
	/// This is a basic class, that implements various functions that you may
	/// require when writing a device driver.
	/// 
	/// The functions are kind of split off in to sections =>
	/// Window/Scene Handling
	/// XML Handling for Persistance.
	/// </summary>
	public class CKT_SceneManagerBase : System.Windows.Forms.Form, IKT_SceneManagingDevice, IKT_Device2, IKT_Device, IKT_XMLPersist, IDisposable
	{
		#region Private Fields

        /// <summary>
        /// Version information so I know how to handle various versions of
        /// the saved file.
        /// </summary>
        private const Int32 m_ClassVersion = 1;

        /// <summary>
        /// Just initialise this to something valid, though all devices should
        /// set this to the apprpriate vale when they are created
        /// </summary>
        CKT_DeviceType m_MyType = null;     // As passed in by standard constructor

		/// <summary>
		/// This is used to store the user given names for each unit of this type
		/// </summary>
        String m_sUnitName;

        /// <summary>
        /// Created in the constructor and dropped in Dispose.
        /// </summary>
        CKT_FormState m_FormState;

        ArrayList m_SceneList;

        /// <summary>
        /// Indicates the largest number of Scenes that the device can support concurrently.
        /// e.g. an Elgar driver would have an index of 1, and a Norbevia would have an index of 48.
        /// </summary>
        Int32   m_iMaxScenes = 0;

        /// <summary>
        /// If TRUE, the scene manager within the device will be displayed.
        /// If false the scenemanager will not be revealed.
        /// </summary>
        Boolean m_bShowThySelf = true;

        #endregion


        #region OtherVariables

        MenuItem m_miDeviceItem;

        /// <summary>
        /// Reference to the Main RENREVIO app
        /// </summary>
        IKT_Application m_appTheApp = null;


		private System.Windows.Forms.ToolTip m_ToolTips;

        /// <summary>
		/// Required designer variable
		/// </summary>
        private System.ComponentModel.IContainer components;
        #endregion

		
		#region Standard Windows Stuff
		/// <summary>
		/// Standard constructor
		/// </summary>
		public CKT_SceneManagerBase()
		{
			// Must run first, because it creates components and the tooltip that Dispose later
			// touches.
			InitializeComponent();
			m_FormState = new CKT_FormState(this);
            // Owned by this form and disposed in Dispose. It is replaced when
            // DevicePortConfiguration is assigned.
            m_DevicePortConfiguration = new CKT_DevicePortConfiguration();

			//
			// Set up the Windows Menu item for this instance
			//
			m_miDeviceItem = new MenuItem();

			// A click toggles the form's visibility. Checked starts true and is kept in step with
			// Visible by the handler and UpdateMenuItems.
			m_miDeviceItem.Click += new System.EventHandler(OnmiWindowTestHandler);
			m_miDeviceItem.Checked = true;

        }

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
            try
            {
                if (disposing)
                {

                    if (null != m_miDeviceItem)
                    {
                        // Removing with a new delegate works because delegates compare equal by
                        // target and method.
                        m_miDeviceItem.Click -= new System.EventHandler(OnmiWindowTestHandler);
                        m_miDeviceItem.Dispose();
                        m_miDeviceItem = null;
                    }

                    if (null != m_DevicePortConfiguration)
                    {
                        m_DevicePortConfiguration.Dispose();
                        m_DevicePortConfiguration = null;
                    }

                    if (null != m_FormState)
                        m_FormState = null;

                    if (null != m_ToolTips)
                        m_ToolTips.RemoveAll();

                    // Unsubscribes before dropping the reference, so the application no longer
                    // calls into a disposed form. The casts assume the application object is a
                    // Form. Any exception here is logged, and cleanup continues in the second
                    // block.
                    if (null != m_appTheApp)
                    {
                        IKT_Application_Events theEvents;
                        theEvents = (IKT_Application_Events)m_appTheApp;
                        theEvents.OnApplicationWindowStateChange -= new ApplicationWindowStateChange(this.AppEvents_OnApplicationWindowStateChange);
                        ((Form)m_appTheApp).Activate();
                        ((Form)m_appTheApp).BringToFront();
                        m_appTheApp = null;
                        theEvents = null;
                    }



                    if( components != null )
                        components.Dispose();
                }
            }
            catch (System.Exception ex)
            {
                CKT_ErrorObject.AddError(KT_ErrorSeverity.ID_EXCEPTION,
                    ex.Message,
                    "Error Disposing Device",
                    "DisposeDevice()",
                    "RenreVio.DLL");

            }

            // A separate try, so base.Dispose still runs when the cleanup above threw.
            try
            {
                base.Dispose(disposing);
                System.GC.SuppressFinalize(this);
    	     }
            catch (System.Exception ex)
            {
                CKT_ErrorObject.AddError(KT_ErrorSeverity.ID_EXCEPTION,
                    ex.Message,
                    "Error Disposing Device",
                    "Dispose Device()",
                    "RenreVio.DLL");
            }
        }

		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
            this.components = new System.ComponentModel.Container();
            this.m_ToolTips = new System.Windows.Forms.ToolTip(this.components);
            this.AutoScale = false;
            this.AutoScaleBaseSize = new System.Drawing.Size(6, 13);
            this.ClientSize = new System.Drawing.Size(336, 373);
            this.Font = new System.Drawing.Font("Verdana", 8F);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.Name = "CKT_SceneManagerBase";
            this.Resize += new System.EventHandler(this.CKT_SceneManagerBase_Resize);
            this.Closing += new System.ComponentModel.CancelEventHandler(this.CKT_SceneManagerBase_Closing);

        }

        #endregion


		#region Scene Manager Interface
		/// <summary>
		/// Maximum number of scenes for this driver
		/// </summary>
		public Int32 MaxScenes
		{
			get 
			{
				// Starts at 0, and nothing in this class changes it.
				return m_iMaxScenes;  
			}  
		}

		/// <summary>
		/// More than likely this will show the scene manager to the outside world
		/// </summary>
		public bool ShowSceneManager
		{
			// The assigned value is ignored.
			set { }
		}

        /// <summary>
        /// Set or Get should the driver show the Scene Manager Window of itself
        /// </summary>
        protected Boolean ShowTheSceneManager
        {
          get {return (m_bShowThySelf);}
          set {m_bShowThySelf = value;}
        }

        /// <summary>
        /// Get and Set the application object for the driver
        /// </summary>
        public IKT_Application theApplication 
        {
          get { return(m_appTheApp);}
          set 
          { 
             // Detaches from the previous application before attaching to the new one, so
             // window-state events never arrive from two applications.
             if (null != m_appTheApp)
             {
                IKT_Application_Events theEvents;
                theEvents = (IKT_Application_Events)m_appTheApp;
                theEvents.OnApplicationWindowStateChange -= new ApplicationWindowStateChange(this.AppEvents_OnApplicationWindowStateChange);
                m_appTheApp = null;
             }
             m_appTheApp = value;

             if (null != m_appTheApp)
             {
                 MenuItem Item = new MenuItem();
                 // The out argument replaces the placeholder item with the application's Window
                 // menu.
                 m_appTheApp.GetMenuItem(KT_AppMenuItem.ID_WINDOW, out Item);

                //
                // Insert the item into the menu!
                //
                     Item.MenuItems.Add(0, m_miDeviceItem);

                IKT_Application_Events theEvents;
                theEvents = (IKT_Application_Events)m_appTheApp;
                theEvents.OnApplicationWindowStateChange += new ApplicationWindowStateChange(this.AppEvents_OnApplicationWindowStateChange);
             }
          }
        }

        /// <summary>
        ///  Set or Get the device type associated with this device.
        /// </summary>
        public IKT_DeviceType DeviceType
        {
            get { return (m_MyType); }
            // Throws InvalidCastException unless the value is a CKT_DeviceType.
            set { m_MyType = (CKT_DeviceType)value; }
        }

        /// <summary>
        /// This is the unit name associated with this device
        /// </summary>
        public String UnitName
        {
            get { return (m_sUnitName); }
            set { m_sUnitName = value; }
        }

        /// <summary>
        /// Set or Get wether the device is dirty
        /// </summary>
        public Boolean IsDirty
        {
            // Reads go through the virtual CheckIfDirty, so a derived class can compute the state.
            // Writes only set the stored flag.
            get { return (CheckIfDirty()); }
            set { m_bIsDirty = value; }
        }


		#endregion
		
		#region Serialization, And Dirty Calculations

		/// <summary>
		/// Override if required to calculate whether the device is dirty
		/// </summary>
		protected virtual Boolean CheckIfDirty()
		{	return( m_bIsDirty);	}

		#endregion

        #region Private And Protected


        /// <summary>
        /// Signifies that the device is closing down
        /// 
        /// NOTE YOU WONT BEABLE TO SAVE ANY DATA AFTER THIS CALL!!!
        /// 
        /// Use the Dispose method to do this!
        /// </summary>
        public void Shutdown()
        {
            try
            {
                // Set before anything else, so the Closing handler lets the form really close from
                // now on.
                m_bClosingDown = true;

                if (null != m_miDeviceItem)
                {
                    //
                    // Remove the item from the menu!
                    //
                    MenuItem Item = new MenuItem();

                    // Needs theApplication to be set. Otherwise the NullReferenceException is
                    // caught and logged, and the menu item stays in place.
                    m_appTheApp.GetMenuItem(KT_AppMenuItem.ID_WINDOW, out Item);

                    Item.MenuItems.Remove(m_miDeviceItem);
                    // The item stays allocated here. Dispose detaches the handler again and
                    // disposes the item.
                    m_miDeviceItem.Click -= new System.EventHandler(OnmiWindowTestHandler);
                    Item = null;
                }
            }
            catch (System.Exception ex)
            {
                CKT_ErrorObject.AddError(KT_ErrorSeverity.ID_EXCEPTION,
                    ex.Message,
                    "Error Shutting down Device",
                    "ShutDown()",
                    "RenreVio.DLL");
            }
        }

        #endregion

        private Boolean m_bClosingDown = false;


		public KT_DeviceStatus DeviceStatus
		{
			get {return m_DeviceStatus;}
			set {m_DeviceStatus = value;}
		}



		/// <summary>
		/// Place holder.
		/// </summary>
		/// <param name="xmlFileReader"></param>
		/// <returns></returns>
		public virtual Boolean ReadXML(XmlReader xmlFileReader)
		{
			// The base class only shows a message and returns false. Derived drivers override this
			// method to load their state.
			System.Windows.Forms.MessageBox.Show("Implement ReadXML in your derived Scenemanager please!!!");
			return( false );
		}

		/// <summary>
		/// Place holder.
		/// </summary>
		/// <param name="xmlFileWriter"></param>
		/// <returns></returns>
		public virtual Boolean WriteXML(XmlWriter xmlFileWriter)
		{
			System.Windows.Forms.MessageBox.Show("Implement WriteXML in your derived Scenemanager please!!!");
			return( false );
		}


		protected void UpdateMenuItems()
		{	// Update the Window Menu item contents
			
			// Needs DeviceType to be set, otherwise this throws NullReferenceException. Example
			// text: a type named "Amp" with unit "Stage" gives "Amp: Stage".
			StringBuilder Txt = new StringBuilder( m_MyType.DeviceTypeName );
			Txt.Append(": ");
			Txt.Append(m_sUnitName);
			
			m_miDeviceItem.Text = Txt.ToString();
			m_miDeviceItem.Checked = this.Visible;		// For the initial stage
		}


        /// <summary>
        /// Toggles the visibility of the device window
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected void OnmiWindowTestHandler(System.Object sender, System.EventArgs e)
        {
			// Hiding also minimizes the form, and showing restores it to Normal. The menu check
			// mark mirrors the result.
			if (this.Visible)
			{
				this.Visible  = false;
				this.WindowState = System.Windows.Forms.FormWindowState.Minimized;
				m_miDeviceItem.Checked = false;
			}
			else
			{
				this.Visible = true;
				m_miDeviceItem.Checked = true;
				this.WindowState = System.Windows.Forms.FormWindowState.Normal;
			}
        }

        /// <summary>
        /// Closing handler 
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void CKT_SceneManagerBase_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
			// Only after Shutdown does a close go ahead. Before that, closing the window hides it,
			// and the form survives.
			if (m_bClosingDown)
			{
				e.Cancel = false;
				return;
			}
            //
            // We are really changing the visibility state of the closing device!
            //
			e.Cancel = true;
			// The handler ignores its arguments, so nulls are accepted.
			this.OnmiWindowTestHandler(null,null);

		}

		/// <summary>
		/// These hold the form's state from before the application was minimized, so it can be put
		/// back when the application is restored or maximized.
		/// </summary>
		private Boolean m_OriginallyVisible = true;
		private System.Windows.Forms.FormWindowState m_OriginalWindowState = System.Windows.Forms.FormWindowState.Normal;

		/// <summary>
		/// Minimized saves the current visibility and state, then hides the form. Normal and
		/// Maximized both restore the saved values.
		/// </summary>
		private void AppEvents_OnApplicationWindowStateChange(System.Windows.Forms.FormWindowState newState)
		{
			if (System.Windows.Forms.FormWindowState.Normal == newState)
			{
				this.Visible = m_OriginallyVisible;
				this.WindowState = m_OriginalWindowState;
				
			}
			else if (System.Windows.Forms.FormWindowState.Minimized == newState)
			{
				m_OriginallyVisible = this.Visible;
				m_OriginalWindowState = this.WindowState;
				
				this.Visible = false;
				this.WindowState = newState;
			}
			else if (System.Windows.Forms.FormWindowState.Maximized == newState)
			{
				this.Visible = m_OriginallyVisible;
				this.WindowState = m_OriginalWindowState;
			}
		}

	    /// <summary>
        /// Get and Set the device port configuration object associated with this device
        /// </summary>
        public IKT_DevicePortConfiguration DevicePortConfiguration
        {
            get { return (m_DevicePortConfiguration); }
            // Throws InvalidCastException unless the value is a CKT_DevicePortConfiguration.
            // Derived classes pick up the change through UpdateDevicePortConfiguration.
            set { m_DevicePortConfiguration = (CKT_DevicePortConfiguration)value; UpdateDevicePortConfiguration(); }
        }

        /// <summary>
        /// You can overide this function to specifically handle what 
        /// happens when the device port configuration is changed. If 
        /// you dont do anything the new configuration will not be
        /// known to the device.
        /// </summary>
        protected virtual void UpdateDevicePortConfiguration()
        { }

        /// <summary>
        ///  Default function used to make the device go online.
        /// </summary>
        /// <returns>This function will return false</returns>
        public Boolean GoOnline()
        { return(false); }

        /// <summary>
        ///  Default function used to make the device go offline.
        /// </summary>
        /// <returns>This function will return false</returns>
        public Boolean GoOffLine()
        { return (false); }


		/// <summary>
		/// Calls made through IDisposable, including a using block, run the same Dispose(bool)
		/// cleanup as calling Dispose() on the form reference.
		/// </summary>
		void IDisposable.Dispose()
		{
			Dispose();
		}

        private void CKT_SceneManagerBase_Resize(object sender, System.EventArgs e)
        {
            try
            {
                // Records only Normal and Minimized. A Maximized resize keeps the last recorded
                // state for the next application restore.
                if (System.Windows.Forms.FormWindowState.Minimized == this.WindowState)
                {
                    m_OriginalWindowState = System.Windows.Forms.FormWindowState.Minimized;
                }
                else if (System.Windows.Forms.FormWindowState.Normal == this.WindowState)
                {
                    m_OriginalWindowState = System.Windows.Forms.FormWindowState.Normal;
                }
            }
            catch
            {
            }
        }

        protected ArrayList SceneList
        {
            get { return m_SceneList; }
            set { m_SceneList = value; }
        }

        protected ToolTip ToolTips
        {
            get { return m_ToolTips; }
            set { m_ToolTips = value; }
        }

        protected CKT_FormState FormState
        {
            get { return m_FormState; }
            set { m_FormState = value; }
        }

        protected MenuItem DeviceMenuItem
        {
            get { return m_miDeviceItem; }
            set { m_miDeviceItem = value; }
        }


        protected Boolean m_bIsDirty = false;

        /// <summary>
        /// Every device starts offline until a derived class changes the status.
        /// </summary>
        private KT_DeviceStatus m_DeviceStatus = KT_DeviceStatus.ID_OFFLINE;

        private CKT_DevicePortConfiguration m_DevicePortConfiguration = null;
    }
}
