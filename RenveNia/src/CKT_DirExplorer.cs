/*
 * Folder-picker dialog that shows a tree rooted at a "My Computer" node and fills it only when a
 * node is selected. Selecting the root lists the logical drives, and selecting any other node
 * lists its subdirectories; each level is loaded only while it has no children. On load, the
 * preset DirectoryPath is split into segments and walked down the tree with a case-insensitive
 * match, expanding each match. On OK, the path is rebuilt from the texts of the selected node's
 * ancestors and stored back into DirectoryPath. Failures to list a directory or to find the preset
 * path are logged through CKT_ErrorObject rather than thrown.
 */
using System;
using System.Drawing;
using System.Collections;
using System.ComponentModel;
using System.Text;
using System.Windows.Forms;
using RenreVio;


namespace RenveNia
{
	/// <summary>
	/// Dialog to browse the drives and directories for a folder.
	/// </summary>
	public class CKT_DirExplorer : System.Windows.Forms.Form
	{
		private System.Windows.Forms.Button btOK;
		private System.Windows.Forms.Button btCancel;
		string[] m_IconFileNames = new string[]{"mycomp.ico", "drive.ico", "openfold.ico", "clsdfold.ico"};
		private System.Windows.Forms.TreeNode m_RootNode;
		private System.Windows.Forms.TreeView m_DirTreeView;
		string m_sDirectoryPath;
		private System.Windows.Forms.ToolTip m_ToolTips;
		private System.Windows.Forms.ImageList m_FolderTreeIcons;
		private System.ComponentModel.IContainer components;

		public CKT_DirExplorer()
		{

			SetStyle(ControlStyles.CacheText ,true);
			SetStyle(ControlStyles.UserPaint ,true);
			SetStyle(ControlStyles.AllPaintingInWmPaint ,true);
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();

			// Default starting path when the caller sets no DirectoryPath; Load tries to open the
			// tree down to it.
			m_sDirectoryPath = "C:\\";

			
			
			m_RootNode = new TreeNode();

			m_RootNode.Text = "My Computer";
			m_RootNode.Tag = "My Computer";
			// Image index 0 is the computer icon, drives use 1, and folders use 3 when unselected
			// and 2 when selected, so the ImageList must keep these positions.
			m_RootNode.ImageIndex = 0;

			
			
			m_DirTreeView.Nodes.Add(m_RootNode);
			m_DirTreeView.SelectedNode = m_RootNode;
			m_DirTreeView.SelectedNode.ImageIndex=0;


			m_DirTreeView.ImageList = m_FolderTreeIcons;

			this.Text = "Browse For Folder";

			this.Controls.Add(m_DirTreeView);
		}
	
		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if (components != null) 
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
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(CKT_DirExplorer));
			this.btOK = new System.Windows.Forms.Button();
			this.btCancel = new System.Windows.Forms.Button();
			this.m_DirTreeView = new System.Windows.Forms.TreeView();
			this.m_ToolTips = new System.Windows.Forms.ToolTip(this.components);
			this.m_FolderTreeIcons = new System.Windows.Forms.ImageList(this.components);
			this.SuspendLayout();
			// 
			// btOK
			// 
			this.btOK.ForeColor = System.Drawing.Color.Black;
			this.btOK.Location = new System.Drawing.Point(184, 312);
			this.btOK.Name = "btOK";
			this.btOK.TabIndex = 0;
			this.btOK.Text = "OK";
			this.m_ToolTips.SetToolTip(this.btOK, "Exit this screen accepting the new directory path.");
			this.btOK.Click += new System.EventHandler(this.btOK_Click);
			// 
			// btCancel
			// 
			this.btCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.btCancel.ForeColor = System.Drawing.Color.Black;
			this.btCancel.Location = new System.Drawing.Point(264, 312);
			this.btCancel.Name = "btCancel";
			this.btCancel.TabIndex = 1;
			this.btCancel.Text = "Cancel";
			this.m_ToolTips.SetToolTip(this.btCancel, "Exit this screen without accepting changes.");
			this.btCancel.Click += new System.EventHandler(this.btCancel_Click);
			// 
			// m_DirTreeView
			// 
			this.m_DirTreeView.ImageIndex = -1;
			this.m_DirTreeView.Location = new System.Drawing.Point(8, 8);
			this.m_DirTreeView.Name = "m_DirTreeView";
			this.m_DirTreeView.SelectedImageIndex = -1;
			this.m_DirTreeView.Size = new System.Drawing.Size(336, 296);
			this.m_DirTreeView.TabIndex = 2;
			this.m_ToolTips.SetToolTip(this.m_DirTreeView, "Allows Navigation of disks and directories.");
			this.m_DirTreeView.AfterSelect += new System.Windows.Forms.TreeViewEventHandler(this.Node_Select);
			// 
			// m_FolderTreeIcons
			// 
			this.m_FolderTreeIcons.ColorDepth = System.Windows.Forms.ColorDepth.Depth32Bit;
			this.m_FolderTreeIcons.ImageSize = new System.Drawing.Size(24, 24);
			this.m_FolderTreeIcons.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("m_FolderTreeIcons.ImageStream")));
			this.m_FolderTreeIcons.TransparentColor = System.Drawing.Color.Transparent;
			// 
			// CKT_DirExplorer
			// 
			this.AcceptButton = this.btOK;
			this.AutoScale = false;
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.CancelButton = this.btCancel;
			this.ClientSize = new System.Drawing.Size(352, 341);
			this.ControlBox = false;
			this.Controls.Add(this.m_DirTreeView);
			this.Controls.Add(this.btCancel);
			this.Controls.Add(this.btOK);
			this.Font = new System.Drawing.Font("Microsoft Sans Serif", 8F);
			this.ForeColor = System.Drawing.Color.Black;
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "CKT_DirExplorer";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "CKT_DirExplorer";
			this.Load += new System.EventHandler(this.CKT_DirExplorer_Load);
			this.ResumeLayout(false);
		}

		#endregion

		private void EnumDrives(TreeNode ParentNode)
		{

			// Drives are listed only once, because a root that already has children keeps them, so
			// selecting it again adds no duplicates.
			if (ParentNode.Nodes.Count == 0) 
			{
				string[] sl = System.IO.Directory.GetLogicalDrives();
				TreeNode myTreeNode;

				foreach(string sDrive in sl)
				{
			
					m_DirTreeView.SelectedNode = ParentNode;
					myTreeNode = new TreeNode();
					// The node text drops the trailing separator, so "C:\" shows as "C:" and
					// matches the first segment Load splits from a path, while the Tag keeps the
					// full root "C:\".
					myTreeNode.Text = sDrive.Substring(0, sDrive.Length - 1);
					myTreeNode.Tag = sDrive;
					myTreeNode.ImageIndex =1;
					myTreeNode.SelectedImageIndex=1;
					m_DirTreeView.SelectedNode.Nodes.Add(myTreeNode);
					m_DirTreeView.SelectedNode.Nodes[m_DirTreeView.SelectedNode.Nodes.Count - 1].EnsureVisible();
				}
	

			}
		
		}


		private void EnumDirectories(TreeNode ParentNode)
		{

			m_DirTreeView.SelectedNode = ParentNode;
	    
			string pathString = ParentNode.Tag.ToString();
		
			if (ParentNode.Nodes.Count == 0) 
			{
				// GetDirectories is given a path that ends in the separator; for example, "C:"
				// becomes "C:\".
				if(pathString.Substring(pathString.Length - 1) != System.IO.Path.DirectorySeparatorChar.ToString())
					pathString += System.IO.Path.DirectorySeparatorChar.ToString();
				try
				{

					TreeNode myNode;
					foreach(string sDirectory in System.IO.Directory.GetDirectories(pathString))
					{
						myNode = new TreeNode();
						// The text is the last path segment, so "C:\Windows\System32" shows as
						// "System32", while the Tag keeps the full path for listing the next
						// level.
						myNode.Text = sDirectory.Substring(sDirectory.LastIndexOf(System.IO.Path.DirectorySeparatorChar.ToString()) + 1);
						myNode.Tag = sDirectory;
						myNode.ImageIndex =3;
						myNode.SelectedImageIndex=2;
						m_DirTreeView.SelectedNode.Nodes.Add(myNode);
						m_DirTreeView.SelectedNode.Nodes[m_DirTreeView.SelectedNode.Nodes.Count - 1].EnsureVisible();
					}
		
				}
				catch (System.Exception err)
				{
					// If GetDirectories itself throws, for example when access is denied, the node
					// keeps no children, so selecting it later tries again.
					CKT_ErrorObject.AddError(KT_ErrorSeverity.ID_ERROR,err.Message, "", "DirExplorer.LoadDirectory", "RenveNia");
					
				}
			}
		}

		private void Node_Select(System.Object sender, System.Windows.Forms.TreeViewEventArgs e)
		{
			//If we click on my computer set up to load drives
			if(e.Node.Tag.ToString() != "My Computer")
			{
				EnumDirectories(e.Node);	
			}
			else
			{
				
				EnumDrives(e.Node);
			}
		}

		private void btOK_Click(object sender, System.EventArgs e)
		{
			//Exit, we found our directory...

			ArrayList alDirStack = new ArrayList();


			// With the root selected, DirectoryPath keeps its previous value.
			if(m_RootNode != m_DirTreeView.SelectedNode)
			{
				alDirStack.Add(m_DirTreeView.SelectedNode.Text);

				TreeNode tnNode = new TreeNode();
				tnNode = m_DirTreeView.SelectedNode.Parent;

				// Walks up to the root, pushing a separator and each ancestor's text; for example,
				// System32 under Windows under C: gives [System32, \, Windows, \, C:], which
				// reverses to "C:\Windows\System32".
				while(tnNode != m_RootNode)
				{
				
					alDirStack.Add(System.IO.Path.DirectorySeparatorChar.ToString());
					alDirStack.Add(tnNode.Text);
					tnNode = tnNode.Parent;
					
				}

				alDirStack.Reverse();
			
				StringBuilder build = new StringBuilder("");
				foreach(string element in alDirStack)
				{
					
					build.Append(element);
				}
			
				m_sDirectoryPath = build.ToString();
				// A drive right under the root is its full root path, such as "C:\" or "/".
				if(m_RootNode == m_DirTreeView.SelectedNode.Parent)
					m_sDirectoryPath = m_DirTreeView.SelectedNode.Tag.ToString();

			}
	

			//Do OK action we found our directory path
			this.DialogResult = DialogResult.OK;
			this.Close();
		}

		private void btCancel_Click(object sender, System.EventArgs e)
		{

			//Do Cancel action we need to return control to the user.
			this.DialogResult = DialogResult.Cancel;
		}

		/// <summary>
		/// Set before showing the dialog to choose where Load opens the tree; read after OK to get
		/// the chosen folder.
		/// </summary>
		public string DirectoryPath
		{
			get{return m_sDirectoryPath;}
			set{m_sDirectoryPath = value;}
		}

		private void CKT_DirExplorer_Load(object sender, System.EventArgs e)
		{
			//Clean up directory path
			char[] cRemovalCharacter={System.IO.Path.DirectorySeparatorChar};

			// Trailing separators are trimmed, so "C:\Windows\" splits into [C:, Windows] with no
			// empty last segment.
			string sDirectory = m_sDirectoryPath.TrimEnd(cRemovalCharacter);


			string[] saRemoveBody = new String[100];
			saRemoveBody = sDirectory.Split(System.IO.Path.DirectorySeparatorChar);

			long lCount = saRemoveBody.Length;

			TreeNode tnCurNode = new TreeNode();

			// The search starts at the root, so it can match only if the root already holds the
			// drive nodes.
			tnCurNode =  m_DirTreeView.TopNode;

			bool bDriveFound = false;
			for(long i = 0; i < lCount;i++)
			{

				if(tnCurNode.Nodes.Count != 0)
				{
					foreach(TreeNode tnNode1 in tnCurNode.Nodes)
					{
						bDriveFound = false;
						if(tnNode1.Text.ToUpper() == saRemoveBody[i].ToUpper())
						{

							tnCurNode = tnNode1;
							this.EnumDirectories(tnCurNode);
							// Each matched node has its subdirectories loaded and is expanded
							// before the next segment is matched against its children.
							tnCurNode.Toggle();
							bDriveFound = true;
							break; //Found the directory in this path
						}
					}

					if(bDriveFound == false)
					{
						break;//Couldn't find directory in tree, user defaults to root directory.
					}

				}
				else
				{
					// A level with no children cannot match, so every remaining segment falls here
					// and the search ends as not found.
					bDriveFound = false;
				}
		
			}
	

		
			// This is true only when every segment matched: the deepest match is then expanded,
			// and otherwise a warning naming the requested path is logged.
			if(bDriveFound == true)
			{
				tnCurNode.Expand();
			}
			else
			{
				StringBuilder sbError = new StringBuilder("Could Not Find directory");
				sbError.Append(m_sDirectoryPath);
				CKT_ErrorObject.AddError(KT_ErrorSeverity.ID_WARNING, sbError.ToString() , "LoadDirectory");
			}

		}

	}
}
