using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.IO; // used for exception handling

namespace RenreVio
{
	/// <summary>
	/// Summary description for CKT_ConfigBase.
	/// Should be used as the base class for configuring COM based applications
	/// </summary>
	/// 
	// Allow Design Capabilities
	[Designer (typeof(CKT_ConfigBaseDesigner))]
	public class CKT_ConfigBase : System.Windows.Forms.Form
	{
		//General
		protected System.Windows.Forms.Button btCancel;
		protected System.Windows.Forms.Button btOK;

		//Configuration Tree
		protected System.Windows.Forms.TreeView m_treeConfig;

		//Configuration Pane
		protected System.Windows.Forms.Panel m_PanePanel;

		//System Tips
		protected System.Windows.Forms.ToolTip m_ToolTips;

		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components;

		// Add Status Bar
		protected System.Windows.Forms.StatusBar m_StatusBar;

		//Variables
		protected System.Windows.Forms.TreeNode	m_currentNode;

		public CKT_ConfigBase()
		{

			InitializeComponent();

			//Ensure flicker-free painting of control
			this.SetStyle (ControlStyles.DoubleBuffer | 
						   ControlStyles.UserPaint | 
						   ControlStyles.AllPaintingInWmPaint,
						   true);
		
		}

		protected override void Dispose( bool disposing )
		{
			// Clean up any resources being used.
			if( disposing )
			{
				if (components != null) 
					components.Dispose();
			}
			base.Dispose( disposing );

			GC.SuppressFinalize(this);
		}

		#region Component Designer generated code
		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			this.btCancel = new System.Windows.Forms.Button();
			this.btOK = new System.Windows.Forms.Button();
			this.m_treeConfig = new System.Windows.Forms.TreeView();
			this.m_PanePanel = new System.Windows.Forms.Panel();
			this.m_ToolTips = new System.Windows.Forms.ToolTip(this.components);
			this.m_StatusBar = new System.Windows.Forms.StatusBar();
			this.SuspendLayout();
			// 
			// btCancel
			// 
			this.btCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.btCancel.ForeColor = System.Drawing.Color.Black;
			this.btCancel.Location = new System.Drawing.Point(712, 552);
			this.btCancel.Name = "btCancel";
			this.btCancel.TabIndex = 2;
			this.btCancel.Text = "Cancel";
			this.m_ToolTips.SetToolTip(this.btCancel, "Cancel changes made to the System Configuration.");
			this.btCancel.Click += new System.EventHandler(this.btCancel_Click);
			// 
			// btOK
			// 
			this.btOK.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.btOK.ForeColor = System.Drawing.Color.Black;
			this.btOK.Location = new System.Drawing.Point(632, 552);
			this.btOK.Name = "btOK";
			this.btOK.TabIndex = 1;
			this.btOK.Text = "OK";
			this.m_ToolTips.SetToolTip(this.btOK, "Accept changes to the System Configuration");
			this.btOK.Click += new System.EventHandler(this.btOK_Click);
			// 
			// m_treeConfig
			// 
			this.m_treeConfig.Dock = System.Windows.Forms.DockStyle.Left;
			this.m_treeConfig.HideSelection = false;
			this.m_treeConfig.ImageIndex = -1;
			this.m_treeConfig.Location = new System.Drawing.Point(0, 0);
			this.m_treeConfig.Name = "m_treeConfig";
			this.m_treeConfig.SelectedImageIndex = -1;
			this.m_treeConfig.Size = new System.Drawing.Size(208, 599);
			this.m_treeConfig.TabIndex = 0;
			this.m_ToolTips.SetToolTip(this.m_treeConfig, "Lists Configurable System areas");
			this.m_treeConfig.AfterSelect += new System.Windows.Forms.TreeViewEventHandler(this.m_treeConfig_AfterSelect);
			// 
			// m_PanePanel
			// 
			this.m_PanePanel.Location = new System.Drawing.Point(216, 0);
			this.m_PanePanel.Name = "m_PanePanel";
			this.m_PanePanel.Size = new System.Drawing.Size(576, 528);
			this.m_PanePanel.TabIndex = 3;
			// 
			// ToolTips
			// 
			this.m_ToolTips.AutoPopDelay = 5000;
			this.m_ToolTips.InitialDelay = 1000;
			this.m_ToolTips.ReshowDelay = 100;
			// 
			// m_StatusBar
			// 
			this.m_StatusBar.Location = new System.Drawing.Point(208, 577);
			this.m_StatusBar.Name = "m_StatusBar";
			this.m_StatusBar.Size = new System.Drawing.Size(586, 22);
			this.m_StatusBar.TabIndex = 4;
			// 
			// CKT_ConfigBase
			// 
			this.AcceptButton = this.btOK;
			this.AutoScale = false;
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.CancelButton = this.btCancel;
			this.ClientSize = new System.Drawing.Size(794, 599);
			this.ControlBox = false;
			this.Controls.Add(this.m_StatusBar);
			this.Controls.Add(this.m_PanePanel);
			this.Controls.Add(this.m_treeConfig);
			this.Controls.Add(this.btCancel);
			this.Controls.Add(this.btOK);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "CKT_ConfigBase";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Text = "Configurations";
			this.Load += new System.EventHandler(this.CKT_ConfigBase_Load);
			this.ResumeLayout(false);

		}
		#endregion

		private void m_treeConfig_AfterSelect(object sender, System.Windows.Forms.TreeViewEventArgs e)
		{

			//change the cursor to a wait cursor because this may take a while
			System.Windows.Forms.Cursor.Current = Cursors.WaitCursor;
			
			//Hide cursor to ensure update
			System.Windows.Forms.Cursor.Hide();
			// Hiding and then showing the cursor makes the wait cursor appear immediately.
			System.Windows.Forms.Cursor.Show();

			try
			{

			
				//display page associated with selected node
			
				//expand the node
				e.Node.Expand();

				//make sure that the selection isn't the current one
				if((m_currentNode != e.Node) && (e.Node.Nodes.Contains (m_currentNode) == false))
				{
					//The selection has changed

					//look for tagged node
					if (e.Node.Tag != null && e.Node.Tag is CKT_ConfigPageBase)
					{
						//Tag object corresponds to this config page type - so load it to
						//display the correct configuration page in the view area
						Resize_MovePage(e.Node.Tag);
					}
					else if (e.Node.Nodes.Count > 0)
					{
						//Check for childs
						if (e.Node.Nodes[0] != null && e.Node.Nodes[0].Tag != null && e.Node.Nodes[0].Tag is CKT_ConfigPageBase)
						{
							// A node with no page of its own shows its first child's page.
							Resize_MovePage(e.Node.Nodes[0].Tag);
						}
					}

					//make this node the current one
					m_currentNode = e.Node;
				}
			}				
			catch (Exception ex)
			{
				CKT_ErrorObject.AddError(KT_ErrorSeverity.ID_EXCEPTION, ex.Message, "Error Loading System Configuration Page", "TreeSetup", "RenreVio");
			}
			finally
			{
				//restore cursor
				System.Windows.Forms.Cursor.Current = Cursors.Default;

				//Hide cursor to ensure update
				System.Windows.Forms.Cursor.Hide();
				System.Windows.Forms.Cursor.Show();
			}
		}

		private void btOK_Click(object sender, System.EventArgs e)
		{
			// Forwards to the virtual handler, which derived dialogs override.
			btOK_Clicked (sender, e);
		}

		private void btCancel_Click(object sender, System.EventArgs e)
		{
			btCancel_Clicked (sender, e);
		}

		protected internal virtual void btOK_Clicked(object sender, System.EventArgs e)
		{
			// Base behaviour only prompts; derived dialogs are expected to override this.
			MessageBox.Show ("Implement btOK_Clicked in your derived SysConfig please!!!");
		}

		protected internal virtual void btCancel_Clicked(object sender, System.EventArgs e)
		{
			MessageBox.Show ("Implement btCancel_Clicked in your derived SysConfig please!!!");
		}

		private void CKT_ConfigBase_Load(object sender, System.EventArgs e)
		{
			try
			{

				//make sure the current tree node is selected
				if (m_treeConfig != null)
					m_treeConfig.Select();

			}
			catch (Exception ex)
			{
				CKT_ErrorObject.AddError(KT_ErrorSeverity.ID_EXCEPTION, ex.Message, "Error Loading System Configuration Page", "LoadPage", "RenreVio");
			}

		}

		private void Resize_MovePage (object thepageToDisplay)
		{
			try
			{
				//what to display?
				System.Windows.Forms.Control currentPage = (System.Windows.Forms.Control) thepageToDisplay;

				//match location before display
				currentPage.Location = m_PanePanel.Location;
		
				//remove old config page from view area
				m_PanePanel.Controls.Clear();
			
				//make the selected page the only visible one
				m_PanePanel.Controls.Add (currentPage);
				// Reparenting to the form takes the page back out of the panel, so it sits over
				// the panel at the panel's location instead of inside it.
				currentPage.Parent = this;

			
				//get the tagged page to resize
				currentPage.Size = m_PanePanel.Size;
				currentPage.Show();
				// Brought to the front so the page is drawn above the empty panel.
				currentPage.BringToFront();

			}
			catch (Exception ex)
			{
				CKT_ErrorObject.AddError(KT_ErrorSeverity.ID_EXCEPTION, ex.Message, "Error Loading System Configuration Page", "MovePage", "RenreVio");
			}
		}

	}//End CKT_ConfigBase
}
