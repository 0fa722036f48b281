// CKT_SystemConfiguration.cs

using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using RenreVio;

namespace RenveNia
{
	/// <summary>
	/// CKT_SystemConfiguration - SuperClass for the SystemConfiguration.
	/// </summary>
	public class CKT_SystemConfiguration : CKT_ConfigBase, IKT_SystemConfig, IKT_SystemConfig_Events, IKT_SystemConfig_Properties
	{
		//boolean value to manage the first time initialisation.
		private bool m_bMyFirstTime = true;
		private TreeNode	m_SysConfigTreeNode;
		private TreeNode	m_tnGeneralSettings;
		private TreeNode	m_tnDeviceSettings;
		private CKT_SysConfigPage	m_GeneralSettings;
		private IKT_Application m_appTheApp;
		#region Events
		public event RecentFileCountChanged OnRecentFileCountChanged;
		public event OKPressed OnOKPressed;
		public event PageLoad OnPageLoad;
		public event CancelPressed OnCancelPressed;
		#endregion /* Events */

		#region constructors
		public CKT_SystemConfiguration() : base()
		{
			//Required designer variable.
			InitializeComponent();

			//Create the General Configuration Panel. //This is an Object
			m_GeneralSettings = new CKT_SysConfigPage();
			// The handler is removed again in Dispose, so the page holds no reference back to this
			// form once it is torn down.
			m_GeneralSettings.OnRecentFileCountChanged += new RecentFileCountChanged(m_GeneralSettings_OnRecentFileCountChanged);

			//Create the Property Node.
			m_tnGeneralSettings = new TreeNode("General Settings");

			//Assigning the General Configuration Object to the Tag Property of the Property Node.
			m_tnGeneralSettings.Tag = m_GeneralSettings;

			//create Configuration node that holds any of the sub-configuration nodes.
			m_SysConfigTreeNode = new TreeNode("Environment");

			//Populate the Configuration node.
			m_SysConfigTreeNode.Nodes.Add(m_tnGeneralSettings);

			//Create the device node that holds any of the Device specific configuration options.
			m_tnDeviceSettings = new TreeNode("Devices");

			//Populate the Tree for the Configuration
			m_treeConfig.Nodes.Add(m_SysConfigTreeNode);
			// "Environment" is added before "Devices", so it is TopNode, and the Load handler
			// expands it and selects General Settings beneath it.
			m_treeConfig.Nodes.Add(m_tnDeviceSettings);
			
			//Change the title of the form.
			this.Text = "System Configuration";
		}
		#endregion /* constructors */

		#region destructors
		/// <summary>
		/// Clean up code
		/// </summary>
		/// <param name="disposing"></param>
		protected override void Dispose( bool disposing )
		{
			//Release the subscriptions.
			if(null != m_GeneralSettings)
			{
				m_GeneralSettings.OnRecentFileCountChanged -= new RecentFileCountChanged(m_GeneralSettings_OnRecentFileCountChanged);
				m_GeneralSettings.Dispose();
				m_GeneralSettings = null;
			}
			//Release the application reference.
			m_appTheApp = null;

			//Does the Inherited disposal
			base.Dispose(disposing);
			// Called on every Dispose, whatever the value of disposing, and the page is disposed
			// on both paths as well.
			GC.SuppressFinalize(this);
		}
		#endregion /* destructors */

		#region InitialiseSystemConfig
		/// <summary>
		/// Returns false when the general page is null or its own initialisation fails; any
		/// exception is logged and also gives false.
		/// </summary>
		public bool InitialiseSystemConfig(IKT_Application theApplication)
		{
			bool	bRetVal = false;
			try
			{
				//Assign the Instance of the Application.
				m_appTheApp = theApplication;

				//Map this value to the local copy of the SysConfigTreeNode subNodes.
				if(null != m_GeneralSettings)
				{
					//Pass the instance of the application.
					bRetVal = m_GeneralSettings.InitialiseSystemConfig(theApplication);
				}
			}
			//This is the superclass exception, allowing exceptions to be returned
			//if anything goes completely belly-up.
			catch (Exception e)
			{
				CKT_ErrorObject.AddError(KT_ErrorSeverity.ID_ERROR, 
					e.Message,
					"Error Loading System Configuration Page",
					"InitialiseSystemConfiguration",
					"RenveNia");
			}

			// True only when the general settings page reported success.
			return bRetVal;

		}//InitialiseSystemConfig
		#endregion /*InitialiseSystemConfig*/

		#region InitializeComponent
		/// <summary>
		/// The InitializeComponent method.
		/// </summary>
		private void InitializeComponent()
		{
			// 
			// System Config
			//
			this.SuspendLayout();

			this.btCancel.Name = "btCancel";
			this.m_ToolTips.SetToolTip(this.btCancel, "Cancel changes made to the System Configuration.");

            this.btOK.Name = "btOK";
			this.m_ToolTips.SetToolTip(this.btOK, "Accept changes to the System Configuration");

			this.m_treeConfig.Name = "m_treeConfig";
			this.m_ToolTips.SetToolTip(this.m_treeConfig, "Lists Configurable areas");

			this.m_PanePanel.Name = "m_PanePanel";
			this.m_PanePanel.Size = new System.Drawing.Size(576, 536);

			this.m_StatusBar.Name = "m_StatusBar";

			this.AutoScale = false;
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.ClientSize = new System.Drawing.Size(794, 599);
			this.Name = "CKT_SystemConfiguration";

			this.Load += new System.EventHandler(this.CKT_SystemConfiguration_Load);
			this.ResumeLayout(false);
		}
		#endregion /* Initialise Component */

		#region public specified properties

		/// <summary>
		/// The properties below forward to the general settings page; with no page, getters give
		/// null, false or 0 and setters do nothing.
		/// </summary>
		public string ApplicationName
		{
			get
			{
				return (null != m_GeneralSettings) ? m_GeneralSettings.ApplicationName : null;
			}
			set
			{
				if(null != m_GeneralSettings) m_GeneralSettings.ApplicationName = value;
			}
		}

		public Font ApplicationFont
		{
			get
			{
				return (null != m_GeneralSettings) ? m_GeneralSettings.ApplicationFont : null;
			}
			set
			{
				if(null != m_GeneralSettings) m_GeneralSettings.ApplicationFont = value;
			}
		}

		public string FilePath
		{
			get
			{
				return (null != m_GeneralSettings) ? m_GeneralSettings.FilePath : null;
			}

			set
			{
				if(null != m_GeneralSettings) m_GeneralSettings.FilePath = value;
			}
		}


		public string BackupPath
		{
			get
			{
				return (null != m_GeneralSettings) ? m_GeneralSettings.BackupPath : null;
			}
			set
			{
				if(null != m_GeneralSettings) m_GeneralSettings.BackupPath = value;
			}
		}

		public bool UseLastFile
		{
			get
			{
				return (null != m_GeneralSettings) ? m_GeneralSettings.UseLastFile : false;
			}
			set
			{
				if(null != m_GeneralSettings) m_GeneralSettings.UseLastFile = value;
			}
		}

		public short MaxRecentFileList
		{
			get
			{
				return (null != m_GeneralSettings) ? m_GeneralSettings.MaxRecentFileList : (short)0;
			}
			set
			{
				if(null != m_GeneralSettings) m_GeneralSettings.MaxRecentFileList = value;
			}
		}

		#endregion /* public specified properties */


		#region handle events
		/// <summary>
		/// Relays the page's change notification to the subscribers of this form, and logs a
		/// throwing subscriber instead of letting it escape.
		/// </summary>
		private void m_GeneralSettings_OnRecentFileCountChanged()
		{
			//Throw an event back through the layer.
			try
			{
				if(null != OnRecentFileCountChanged)
				{
					OnRecentFileCountChanged();
				}
			}
			catch(Exception e)
			{
				CKT_ErrorObject.AddError(
					KT_ErrorSeverity.ID_ERROR,
					e.Message,
					"Unable to Throw Recent File Update Event");
			}
		}


		/// <summary>
		/// OK button clicked
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>

		protected override void btOK_Clicked(Object sender, EventArgs e)
		{
			//Overwrite Base Class Function.
			try
			{
				//Clear the message area.
				m_StatusBar.Text = "";
				//Get the latest information.
				if(null != m_GeneralSettings) m_GeneralSettings.SaveConfigData();
				//Now Throw the Event.
				if(null != OnOKPressed) OnOKPressed();
			}
			catch (Exception x)
			{
				CKT_ErrorObject.AddError(KT_ErrorSeverity.ID_ERROR, 
					x.Message,
					"Error Saving System Configuration Page");
			}

		}//btOK_Clicked
		/// <summary>
		/// Cancel button clicked
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		protected override void btCancel_Clicked(Object sender, EventArgs e)
		{
			//Overwrite Base Class Function.
			m_StatusBar.Text = "";
			if(null != OnCancelPressed) OnCancelPressed();
		}//btCancel_Clicked
		#endregion /* Handle Events */


		#region control events

		private void CKT_SystemConfiguration_Load(object sender, System.EventArgs e)
		{
			//Hourglass it up!
			Cursor.Current = Cursors.WaitCursor;
			// Hiding and showing the cursor makes the new cursor shape appear at once instead of
			// on the next mouse move.
			Cursor.Hide();
			Cursor.Show();

			try
			{
				//Clean up the status bar.
				m_StatusBar.Text = "";
				//Ensure the Root node is Expanded to the first level.
				if(m_bMyFirstTime)
				{
					//Expand the top node
					m_treeConfig.TopNode.Expand();
					//Select the Tree Node.
					m_treeConfig.SelectedNode = m_treeConfig.TopNode.FirstNode;
					// The tree is expanded and its selection reset only on the first load, so a
					// later reload keeps the node the user left selected.
					m_bMyFirstTime = false;
				}

				//Throw the event.
				if(null != OnPageLoad) OnPageLoad();
			}
			catch(Exception x)
			{
				// This also catches a null TopNode, which would happen if the Environment node
				// were removed with RemovePropertyNode.
				CKT_ErrorObject.AddError(KT_ErrorSeverity.ID_ERROR, 
					x.Message,
					"Error Displaying System Configuration Page",
					"LoadSystemConfiguration",
					"RenveNia");
			}
			finally
			{
				//Back to normal.
				Cursor.Current = Cursors.Default;
				// Runs even when loading fails, so the wait cursor is never left showing.
				Cursor.Hide();
				Cursor.Show();
			}
		}

		#endregion /* control events */

		#region public get/set

		/// <summary>
		/// Set Form Controls operational (Enabled)/Inoperational (Disabled)
		/// </summary>
		public bool EnableForm
		{
			set
			{
				btCancel.Enabled	= value;
				btOK.Enabled		= value;
				m_treeConfig.Enabled  = value;
			}
		}//EnableForm

		/// <summary>
		/// Allow status bar updates to take place.
		/// </summary>
		public string UpdateStatusBar
		{
			set
			{
				//Scribble to the status bar.
				m_StatusBar.Text = value;
			}
		}//IKT_SystemConfig_Properties.UpdateStatusBar

		#endregion /* public get/set */

		#region public methods

		/// <summary>
		/// Remove any property nodes when the property node is removed by the entity that created it.
		/// </summary>
		/// <param name="DeleteNode"></param>
		/// <returns></returns>
		public bool RemovePropertyNode(TreeNode DeleteNode)
		{
			//Set the Function return to False.
			bool bRetVal = false;
			//Is the Deletenode Contained in the tree?
			if(m_treeConfig.Nodes.Contains(DeleteNode))
			{
				//Delete it.
				m_treeConfig.Nodes.Remove(DeleteNode);
			}
			//Is the Deletenode Contained in the Device node?
			else if(m_tnDeviceSettings.Nodes.Contains(DeleteNode))
			{
				//Delete it.
				m_tnDeviceSettings.Nodes.Remove(DeleteNode);
			}
			// Always false, whether or not a node was removed; only top-level nodes and direct
			// children of Devices are looked for.
			return bRetVal;
		}//IKT_SystemConfig_Properties.RemovePropertyNode

		/// <summary>
		/// Allow the individual Device Properties to be added to the Property Node.
		/// </summary>
		/// <param name="NewNode"></param>
		/// <returns></returns>
		public bool AddPropertyNode(string ParentNodeName, TreeNode NewNode)
		{
			//Set the Function return to False.
			bool bRetVal = false;
			//Find out if the insertion node is "Devices" or not.
			if(ParentNodeName == "Devices")
			{
				//Add this node to the device node.
				m_tnDeviceSettings.Nodes.Add(NewNode);
			}
			else
			{
				//Add this node directly to the tree.
				m_treeConfig.Nodes.Add(NewNode);
			}
			// Always false. Any parent name other than exactly "Devices" (case-sensitive) adds the
			// node at the top level.
			return bRetVal;
		}//IKT_SystemConfig_Properties.AddPropertyNode

		/// <summary>
		/// Allow the individual Device Properties to be added to the Property Node.
		/// </summary>
		/// <param name="NewNode"></param>
		/// <returns></returns>
		bool IKT_SystemConfig_Properties.AddPropertyNode(TreeNode NewNode)
		{
			//Set the Function return to False.
			bool bRetVal = false;
			//Add this node directly to the tree.
			m_treeConfig.Nodes.Add(NewNode);
			// Always false; this overload always adds at the top level.
			return bRetVal;
		}//IKT_SystemConfig_Properties.AddPropertyNode

		#endregion /* public methods */
	}//class CKT_SystemConfiguration

}//namespace RenveNia
