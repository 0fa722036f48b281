/*
 * A configuration window that lists firmware-upgradable devices in a tree, where each leaf's Tag
 * holds the upgrade object for that device. The constructor builds a top node with two children:
 * one for a multicast Ethernet upgrade of .GZ files and one for a TFTP upgrade of .ROM files.
 * Other code can add further nodes through the interface methods. Cancel is hidden and OK,
 * relabelled Quit, moves into its place, so the window offers only a way to close. On the first
 * load the top node is expanded and its first child is selected.
 */
using System;
using System.Windows.Forms;
using System.ComponentModel;

namespace RenreVio.FirmwareUpgrade
{
	/// <summary>
	/// Summary description for CKT_FirmwareUpgrade.
	/// </summary>
	public class CKT_FirmwareUpgrade : CKT_ConfigBase, IKT_FirmwareUpgrade_Properties
	{
		private System.Windows.Forms.TreeNode m_KTTreeNode  = null;
		private System.Windows.Forms.TreeNode m_RapideTreeNode = null;
		private System.Windows.Forms.TreeNode m_HelixXPortTreeNode = null;
		/// <summary>
		/// Created by AddPropertyNode the first time a node is filed under that parent name.
		/// </summary>
		private System.Windows.Forms.TreeNode m_NorbeviaTreeNode = null;
		private System.Windows.Forms.TreeNode m_XL8TreeNode = null;
		private System.Windows.Forms.TreeNode m_H1000TreeNode = null;
		private IKT_Application m_AppTheApp = null;
		/// <summary>
		/// Makes the load handler expand and select only on the first showing.
		/// </summary>
		private bool m_bMyFirstTime = true;
		
		private System.ComponentModel.Container components = null;

		public CKT_FirmwareUpgrade(IKT_Application theApplication)
		{
			m_AppTheApp = theApplication;

			InitializeComponent();

			btCancel.Visible = false;
			btOK.Location = btCancel.Location;
			CKT_MulticastEthernetUpgrade Rapide = new CKT_MulticastEthernetUpgrade(m_AppTheApp);
			// Both upgraders take a file extension, an open-dialog filter and the start folder
			// from the system configuration.
			Rapide.InitialiseFileType("GZ","Device Program (*.GZ)| *.GZ",m_AppTheApp.SystemConfig.FilePath);
			Rapide.Initialise("ramdisk","225.0.0.39",7000);
			m_KTTreeNode = new TreeNode("Lornelix Ixtenex");
			m_RapideTreeNode = new TreeNode("DN9331");
			// The Tag carries the upgrade object for this node's page.
			m_RapideTreeNode.Tag = Rapide;
			m_KTTreeNode.Nodes.Add(m_RapideTreeNode);
			CKT_TFTPUpgrade Helix = new CKT_TFTPUpgrade(m_AppTheApp);
			Helix.InitialiseFileType("ROM","XPORT Program (*.ROM)| *.ROM",m_AppTheApp.SystemConfig.FilePath);
			Helix.Initialise("200","225.0.0.39",69);
			m_HelixXPortTreeNode = new TreeNode("Helix XPORT");
			m_HelixXPortTreeNode.Tag = Helix;
			m_KTTreeNode.Nodes.Add(m_HelixXPortTreeNode);
			m_treeConfig.Nodes.Add(m_KTTreeNode);

		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if( m_AppTheApp!=null)
				{
					m_AppTheApp = null;
				}

				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		private void InitializeComponent()
		{
			this.SuspendLayout();
			// 
			// btCancel
			// 
			this.btCancel.Location = new System.Drawing.Point(712, 528);
			this.btCancel.Name = "btCancel";
			this.btCancel.Size = new System.Drawing.Size(75, 32);
			this.m_ToolTips.SetToolTip(this.btCancel, "Cancel changes made to the System Configuration.");
			// 
			// btOK
			// 
			this.btOK.Location = new System.Drawing.Point(632, 528);
			this.btOK.Name = "btOK";
			this.btOK.Size = new System.Drawing.Size(75, 32);
			this.btOK.Text = "Quit";
			this.m_ToolTips.SetToolTip(this.btOK, "Quit Updating Firmware");
			// 
			// m_treeConfig
			// 
			this.m_treeConfig.Name = "m_treeConfig";
			this.m_treeConfig.Size = new System.Drawing.Size(208, 583);
			this.m_ToolTips.SetToolTip(this.m_treeConfig, "Lists Devices that are Firmware Upgradable");
			// 
			// m_PanePanel
			// 
			this.m_PanePanel.Name = "m_PanePanel";
			// 
			// m_StatusBar
			// 
			this.m_StatusBar.Location = new System.Drawing.Point(208, 561);
			this.m_StatusBar.Name = "m_StatusBar";
			// 
			// CKT_FirmwareUpgrade
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(8, 19);
			this.ClientSize = new System.Drawing.Size(794, 583);
			this.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.Name = "CKT_FirmwareUpgrade";
			this.Text = "Upgrade Device Firmware";
			this.Load += new System.EventHandler(this.CKT_FirmwareUpgrade_Load);
			this.ResumeLayout(false);
		}

		#region Event handlers
		protected internal override void btOK_Clicked(object sender, System.EventArgs e)
		{
			try
			{
				m_StatusBar.Text = "";
				Close(); //Will cause the dialog to be closed.
			}
			catch(Exception Ex)
			{
				CKT_ErrorObject.AddError(KT_ErrorSeverity.ID_EXCEPTION, Ex.Message,
					"Error Exiting FirwareUpgrade");
			}
		}
		#endregion

		#region Initialisation
		/// <summary>
		/// Replaces the application reference that the constructor stored.
		/// </summary>
		public void Initialise(IKT_Application theApplication)
		{
			// Holds reference to main application.
			m_AppTheApp = theApplication;
		}
		#endregion
		#region IKT_FirmwareUpgrade_Properties Members

		public bool AddPropertyNode(System.Windows.Forms.TreeNode NewNode)
		{
			m_treeConfig.Nodes.Add(NewNode);
			return true;
		}

		/// <summary>
		/// Files the node under the named parent: the fixed top node, the Norbevia node, or the
		/// tree root for any other name. It always returns true.
		/// </summary>
		bool IKT_FirmwareUpgrade_Properties.AddPropertyNode(string ParentNodeName, System.Windows.Forms.TreeNode NewNode)
		{
			bool retVal = true;

			if("Lornelix Ixtenex" == ParentNodeName)
			{
				m_KTTreeNode.Nodes.Add(NewNode);
			}
			else if("Norbevia" == ParentNodeName)
			{
				// The Norbevia node is made when its first page is added.
				if(null == m_NorbeviaTreeNode)
				{
					m_NorbeviaTreeNode = new TreeNode("Norbevia");
					m_treeConfig.Nodes.Add(m_NorbeviaTreeNode);
				}
				m_NorbeviaTreeNode.Nodes.Add(NewNode);
			}
			else
			{
				m_treeConfig.Nodes.Add(NewNode);
			}
			return retVal;
		}

		public bool RemovePropertyNode(System.Windows.Forms.TreeNode DeleteNode)
		{
			bool retVal = true;

			// Only root-level nodes are removed. A node under a parent is left as it is, and the
			// result is true either way.
			if(m_treeConfig.Nodes.Contains(DeleteNode))
			{
				m_treeConfig.Nodes.Remove(DeleteNode);
			}
			return retVal;
		}
		#endregion

		private void CKT_FirmwareUpgrade_Load(object sender, System.EventArgs e)
		{
			Cursor.Current = Cursors.WaitCursor;
			Cursor.Hide();
			Cursor.Show();
			try
			{
				m_StatusBar.Text = "";
				if(m_bMyFirstTime == true)
				{
					// Relies on a top node with a child, which the constructor adds; any exception
					// here is logged rather than thrown.
					m_treeConfig.TopNode.Expand();
					m_treeConfig.SelectedNode = m_treeConfig.TopNode.FirstNode;
					m_bMyFirstTime = false;
				}

			}
			catch(Exception Ex)
			{
				CKT_ErrorObject.AddError(KT_ErrorSeverity.ID_EXCEPTION,Ex.Message,
					"Error Displaying System Configuration Page",
					"LoadSystemConfiguration","RenveNia");
			}
			finally
			{
				Cursor.Current = Cursors.Default;
				Cursor.Hide();
				Cursor.Show();
			}

		}
	}
}
