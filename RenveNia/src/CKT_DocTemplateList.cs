using System;
using System.Reflection;
using System.Drawing;
using System.Collections;
using System.ComponentModel;
using System.Windows.Forms;
using RenreVio;


namespace RenveNia
{
	/// <summary>
	/// Dialog listing the document templates a new document can be created from.
	/// </summary>
	public class CKT_DocTemplateList : System.Windows.Forms.Form
	{
		private CKT_Application m_appTheApp;
		private System.Collections.ArrayList m_DocTemplateList;
		private System.Windows.Forms.ImageList m_ImageList;
		private RenreVio.CKT_DocumentTemplate m_SelectedDocumentTemplate;
		private System.Windows.Forms.ListView lstDocTypes;
		private System.Windows.Forms.StatusBar sbDocDescription;
		private System.Windows.Forms.Button btOK;
		private System.Windows.Forms.ToolTip m_ToolTips;
		string m_sFileFilter;
		
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;


		public delegate void NewDocumentSelected();

		public event NewDocumentSelected OnNewDocSelected;

		public CKT_DocTemplateList()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
		
			SetStyle(ControlStyles.CacheText ,true);
			SetStyle(ControlStyles.UserPaint ,true);
			SetStyle(ControlStyles.AllPaintingInWmPaint ,true);
			
			m_DocTemplateList = new ArrayList();
			m_ImageList = new ImageList();
			// An empty template with a null name stands for "nothing chosen", which
			// GetDocumentTemplate reports as false.
			m_SelectedDocumentTemplate = new RenreVio.CKT_DocumentTemplate();
			m_sFileFilter = "";
			m_ImageList.ImageSize = new Size(64,64);
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				m_DocTemplateList.Clear();
				m_DocTemplateList = null;
				if(m_ImageList != null)
				{
					m_ImageList.Dispose();
					m_ImageList = null;
				}
				m_appTheApp = null;
				m_SelectedDocumentTemplate = null;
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
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(CKT_DocTemplateList));
			this.lstDocTypes = new System.Windows.Forms.ListView();
			this.sbDocDescription = new System.Windows.Forms.StatusBar();
			this.btOK = new System.Windows.Forms.Button();
			this.m_ToolTips = new System.Windows.Forms.ToolTip(this.components);
			this.SuspendLayout();
			// 
			// lstDocTypes
			// 
			this.lstDocTypes.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.lstDocTypes.Location = new System.Drawing.Point(8, 8);
			this.lstDocTypes.MultiSelect = false;
			this.lstDocTypes.Name = "lstDocTypes";
			this.lstDocTypes.Size = new System.Drawing.Size(350, 350);
			this.lstDocTypes.TabIndex = 0;
			this.m_ToolTips.SetToolTip(this.lstDocTypes, "Click on the type of document that you want to create.");
			this.lstDocTypes.DoubleClick += new System.EventHandler(this.lstDocTypes_DoubleClick);
			// 
			// sbDocDescription
			// 
			this.sbDocDescription.Font = new System.Drawing.Font("Microsoft Sans Serif", 8F);
			this.sbDocDescription.Location = new System.Drawing.Point(0, 359);
			this.sbDocDescription.Name = "sbDocDescription";
			this.sbDocDescription.Size = new System.Drawing.Size(364, 48);
			this.sbDocDescription.TabIndex = 1;
			// 
			// btOK
			// 
			this.btOK.ForeColor = System.Drawing.Color.Black;
			this.btOK.Location = new System.Drawing.Point(285, 365);
			this.btOK.Name = "btOK";
			this.btOK.TabIndex = 2;
			this.btOK.Text = "OK";
			this.m_ToolTips.SetToolTip(this.btOK, "Load the selected Document Type.");
			this.btOK.Click += new System.EventHandler(this.btOK_Click);
			// 
			// CKT_DocTemplateList
			// 
			this.AcceptButton = this.btOK;
			this.AutoScale = false;
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.ClientSize = new System.Drawing.Size(364, 407);
			this.Controls.Add(this.btOK);
			this.Controls.Add(this.sbDocDescription);
			this.Controls.Add(this.lstDocTypes);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "CKT_DocTemplateList";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Text = "Choose which document to create.";
			this.Load += new System.EventHandler(this.CKT_DocTemplateList_Load);
			this.Closed += new System.EventHandler(this.CKT_DocTemplateList_Closed);
			this.ResumeLayout(false);
		}
		#endregion

		
		public CKT_Application Application
		{
			get{return m_appTheApp;}
			set{m_appTheApp = value;}
		}

		public bool GetDocumentTemplate(out RenreVio.CKT_DocumentTemplate DocumentTemplate)
		{
			bool bSelected = true;
			// A null template name means no template has been chosen, so the caller gets a fresh
			// empty template and false.
			if(m_SelectedDocumentTemplate.DocumentTemplateName != null)
			{
				DocumentTemplate = m_SelectedDocumentTemplate;
			}
			else
			{
				DocumentTemplate = new RenreVio.CKT_DocumentTemplate();
				bSelected = false;
			}
			
			return bSelected;
		}

		/// <summary>
		/// This Function fills in the document template with the desired Document Name.
		/// </summary>
		public bool GetDocumentTemplate(string DocumentTemplateToGet, out RenreVio.CKT_DocumentTemplate DocumentTemplate)
		{
			// The list is searched twice, once to test existence and once to fetch; with duplicate
			// names the first match wins.
			bool bSelected = this.DocumentTemplateExist(DocumentTemplateToGet);
			DocumentTemplate = null;

			if(bSelected)
			{
				
				foreach(RenreVio.CKT_DocumentTemplate CurrentDocumentTemplate in m_DocTemplateList)
				{
					if(DocumentTemplateToGet == CurrentDocumentTemplate.DocumentTemplateName)
					{
						DocumentTemplate = CurrentDocumentTemplate;
						break;
					}
				}
			}
			else
				DocumentTemplate = new RenreVio.CKT_DocumentTemplate();


			return bSelected;
		}



		private void btOK_Click(object sender, System.EventArgs e)
		{
			//User accepted the template he wants make sure it gets applied
			this.Close();
		}


		private void CKT_DocTemplateList_Load(object sender, System.EventArgs e)
		{
			lstDocTypes.LargeImageList = m_ImageList;
			// Assumes at least one template has been added before the dialog is loaded; with an
			// empty list, indexing Items[0] throws.
			lstDocTypes.Items[0].Selected = true;
			lstDocTypes.Items[0].Focused = true;
			lstDocTypes.StateImageList = m_ImageList;
			lstDocTypes.Focus();
			if(m_appTheApp != null)
			{
				this.Owner = m_appTheApp;
			}
		}


		/// <summary>
		///Get the file name filter for the application
		/// </summary>
		public string FileFilter
		{
			get
			{
				return m_sFileFilter;
			}
		}

		/// <summary>
		/// Returns the amount of Document Templates
		/// </summary>
		public int Count
		{
			get{return m_DocTemplateList.Count;}
		}


		/// <summary>
		/// This Function Determines what templates exist and adds them to the UI.
		/// </summary>
		public bool AddDocumentTemplate(IKT_DocumentTemplate DocumentTemplate)
		{
			bool bTemplateAdded = true;
			// The first template added becomes the default selection, so a selection exists as
			// soon as the list holds any entry.
			if(m_DocTemplateList.Count == 0) //CHEAT bit, if this is the first one use it, this is the default example.
			{
				//Making sure that there is always a default to show in this dialog.
				m_SelectedDocumentTemplate = (RenreVio.CKT_DocumentTemplate)DocumentTemplate;
			}

			
			MenuItem myMenuItem = new MenuItem(DocumentTemplate.DocumentTemplateName);
			myMenuItem.Click += new EventHandler(this.OnNewFileHandler);
			MenuItem mnFile = new MenuItem();

			// Appends to the end of the New File menu; if the application has no such menu the
			// template is still listed here.
			if(m_appTheApp.GetMenuItem(KT_AppMenuItem.NewFile, out mnFile))
			{
				// Inserting at Count keeps the menu entries in the order the templates were added.
				mnFile.MenuItems.Add(mnFile.MenuItems.Count, myMenuItem);
			}
			
			ListViewItem lstItem = new ListViewItem();
			lstItem.Tag = DocumentTemplate;
			lstItem.Text = DocumentTemplate.DocumentTemplateName;

			//Load Resource
			try
			{
				
				// Templates without their own bitmap use the DefaultFile.bmp resource embedded in
				// this assembly.
				if(DocumentTemplate.DocumentBitmap == null)
				{
									
					string sResourcePath1 = "RenveNia.DefaultFile.bmp";
					System.IO.Stream s = Assembly.GetExecutingAssembly().GetManifestResourceStream(sResourcePath1);
					using(Image LoadedBitMap = Image.FromStream(s))
					using(Bitmap NoBitMap = new Bitmap(LoadedBitMap))
					{
						// The image is cloned before the using block disposes the loaded copy, so
						// the image list keeps a bitmap that is still usable.
						m_ImageList.Images.Add((Bitmap)NoBitMap.Clone());
					}
					s.Close();
					s = null;		
	
				}
				else
				{
					m_ImageList.Images.Add(DocumentTemplate.DocumentBitmap);
				}

			}
			catch(ArgumentException err)
			{
				CKT_ErrorObject.AddError(KT_ErrorSeverity.ID_ERROR, "Adding Device Template" ,err.Message +" DefaultFile.bmp","DocTemplateList.AddDocumentTemplate", "RenveNia"  );
				bTemplateAdded = false;
			}
			
			
			// Relies on exactly one image having been added per template; if loading failed, the
			// item takes the previous template's image, or -1 when the list is empty.
			lstItem.ImageIndex = m_ImageList.Images.Count -1; //Get the last iamge, cheat :-) , push to stack

			lstDocTypes.Items.Add(lstItem);

			//Make the file templates for the open file dialog
			if(0 < m_DocTemplateList.Count)
			{
				// The separator goes in only between entries, so the filter never starts with "|".
				m_sFileFilter +=("|");
			}
			m_sFileFilter += (DocumentTemplate.FileFilter);

			m_DocTemplateList.Add(DocumentTemplate);
			
			return bTemplateAdded;
		}

		//This event gets called when the user creates a new document type
		protected void OnNewFileHandler(object sender, EventArgs e)
		{
			if(sender is MenuItem)
			{
				m_SelectedDocumentTemplate = new RenreVio.CKT_DocumentTemplate();
				//Now Look over our list and find the document the user selected.
				foreach(RenreVio.CKT_DocumentTemplate curDocTemplate in m_DocTemplateList)
				{
					// Menu entries are matched back to templates by their display text, so
					// templates with the same name resolve to the first one.
					if(((MenuItem)sender).Text == curDocTemplate.DocumentTemplateName)
					{
						m_SelectedDocumentTemplate = curDocTemplate;
						break;
					}
				}
				
			
				
				OnNewDocSelected(); //Call the global delegate ... we need to route this through application

			}
		}

		public bool DocumentTemplateExist(string DocumentTemplateName)
		{
			bool bTemplateExist = false;
			foreach(RenreVio.CKT_DocumentTemplate curDocTemplate in m_DocTemplateList)
			{
				if(DocumentTemplateName == curDocTemplate.DocumentTemplateName)
				{
					bTemplateExist = true;
					break;
				}
			}

			return bTemplateExist;
		}

		public bool DocumentClassIDExist(string CLSID)
		{
			bool bTemplateExist = false;
			foreach(RenreVio.CKT_DocumentTemplate curDocTemplate in m_DocTemplateList)
			{
				if(CLSID == curDocTemplate.ClassID)
				{
					bTemplateExist = true;
					break;
				}
			}

			return bTemplateExist;
		}

		/// <summary>
		/// This returns the index of the file extension, this index can be used to set
		/// the file filter.
		/// </summary>
		public int GetIndex(string FileExt)
		{
			int nIndex = 0;

			foreach(RenreVio.CKT_DocumentTemplate curDocTemplate in m_DocTemplateList)
			{
				if(FileExt == curDocTemplate.FileExtension)
				{
					// Returns 1 for the first template because open file dialog filter indexes
					// start at 1; 0 means the extension was not found.
					nIndex = m_DocTemplateList.IndexOf(curDocTemplate) + 1;
					break;
				}
			}

			return nIndex; //Add 1 because open file dialogs use 1's as their base. :-(
		}

		/// <summary>
		/// This function removes a template from the list.
		/// </summary>
		public void RemoveTemplate(IKT_DocumentTemplate Template)
		{
			if(m_DocTemplateList.Contains(Template))
			{
				// The menu item, list view item, image and file filter entry, each added in
				// template order, go with the template, so GetIndex and the filter indexes still
				// line up.
				int nIndex = m_DocTemplateList.IndexOf(Template);
				m_DocTemplateList.Remove(Template);
				MenuItem mnFile;
				if(m_appTheApp.GetMenuItem(KT_AppMenuItem.NewFile, out mnFile))
				{
					mnFile.MenuItems.RemoveAt(nIndex);
				}
				int nImage = lstDocTypes.Items[nIndex].ImageIndex;
				lstDocTypes.Items.RemoveAt(nIndex);
				m_ImageList.Images.RemoveAt(nImage);
				foreach(ListViewItem lstItem in lstDocTypes.Items)
				{
					if(lstItem.ImageIndex > nImage)
						lstItem.ImageIndex--;
				}
				m_sFileFilter = "";
				for(int i = 0; i < m_DocTemplateList.Count; i++)
				{
					m_sFileFilter += (0 < i ? "|" : "") + ((IKT_DocumentTemplate)m_DocTemplateList[i]).FileFilter;
				}
			}
		}

		private void CKT_DocTemplateList_Closed(object sender, System.EventArgs e)
		{
			//User Closed the document template form, need to see what the selected document type is and call the delegate accordingly.
			ListViewItem lstSelectedItem = lstDocTypes.FocusedItem;

			// Closing with no focused item makes FocusedItem null, so this test would throw.
			if(lstSelectedItem.Tag is RenreVio.CKT_DocumentTemplate)
			{
				m_SelectedDocumentTemplate = (RenreVio.CKT_DocumentTemplate)lstSelectedItem.Tag;
				// The form is hidden before the event is raised so the same instance can be shown
				// again for the next document.
				this.Hide(); //Hide this list so the next document can use it.
				OnNewDocSelected();
			}
		}

		private void lstDocTypes_DoubleClick(object sender, System.EventArgs e)
		{
			this.Close();
		}


	}
}
