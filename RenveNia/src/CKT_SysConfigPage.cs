/*
 * A Windows Forms settings page that reads system settings from config.xml in the application
 * directory, shows them in its controls, and writes edited values back to the same file.
 * InitialiseSystemConfig must run first: it stores the application reference that SaveConfig and
 * btFont_Click use, and fills the private fields from the Environment table and the optional
 * template and error-logging tables. The Load handler copies those fields into the controls.
 * SaveConfigData copies the control values back into the fields, raises OnRecentFileCountChanged
 * if the recent-file spinner changed, and rewrites the file. The key-press, validating and leave
 * handlers limit what can be typed and warn when a typed path is not an existing directory.
 */
using System;
using System.Data;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using System.Drawing;
using System.ComponentModel;
using System.Xml;
using RenreVio;

namespace RenveNia
{
	/// <summary>
	/// Summary description for CKT_SysConfig.
	/// </summary>
	public class CKT_SysConfigPage : RenreVio.CKT_ConfigPageBase,
		                             RenreVio.IKT_SystemConfig_Events
	{
		private string m_strFilePath;
		private string m_strBackupPath ;

		private string m_strApplicationName ;
		private bool m_bUseLastFile;
		/// <summary>
		/// Set by a key press in the file path box and cleared when that box loses focus, so the
		/// directory check runs only after the user has typed there since the last leave; a path
		/// chosen with the browse button alone is not checked.
		/// </summary>
		private bool m_bValidateFilePath = false;
		/// <summary>
		/// Arms the backup directory check in the same way that m_bValidateFilePath arms the file
		/// path check.
		/// </summary>
		private bool m_bValidateBackupPath = false;
        /// <summary>
        /// Matches one character that is a digit from 1 to 9, a backspace, '+' or '-'. The C# "\b"
        /// escape puts a literal backspace into the character class, and the trailing '-' is
        /// literal; '0' is not accepted.
        /// </summary>
        Regex NumericKeyDownPattern = new Regex("[1-9\b+-]");


		
		/// <summary>
		/// Upper bound of the recent file list. Read from config.xml or from the spinner; the
		/// spinner offers only 1 to 9.
		/// </summary>
		private short m_nMaxRecentFileList ;
			
		private RenreVio.IKT_Application m_appTheApp;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.DomainUpDown domRecentFileList;
		private System.Windows.Forms.CheckBox chkLoadLastFile;
		private System.Windows.Forms.Button btBackup;
		private System.Windows.Forms.Button btFilePath;
		private System.Windows.Forms.Label lblBackup;
		private System.Windows.Forms.Label lblFilePath;

		private System.Windows.Forms.TextBox tbBackupDir;
		private System.Windows.Forms.TextBox tbFilePath;

		/// <summary>
		/// Set whenever the spinner's selection changes. It is reset after every programmatic
		/// selection in Load and InitialiseSystemConfig, so only a change made by the user leads
		/// SaveConfigData to raise OnRecentFileCountChanged.
		/// </summary>
		private bool m_bRecentFileListChanged;
		private System.Windows.Forms.Button btFont;
		private System.Windows.Forms.FontDialog m_FontDialog;

		public CKT_SysConfigPage()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
			// Double-buffered, fully user-painted drawing, so the page repaints without flicker.
			SetStyle(ControlStyles.DoubleBuffer              , true);
			SetStyle(ControlStyles.AllPaintingInWmPaint      , true);
			SetStyle(ControlStyles.UserPaint                 , true); 
		}

		/// <summary> 
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{

			// Drops the reference to the host application, which this page does not own.
			m_appTheApp = null;
            NumericKeyDownPattern = null;

			base.Dispose( disposing );
			System.GC.SuppressFinalize(this);
	}

		#region Component Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent () {
			this.label1 = new System.Windows.Forms.Label();
			this.domRecentFileList = new System.Windows.Forms.DomainUpDown();
			this.chkLoadLastFile = new System.Windows.Forms.CheckBox();
			this.btBackup = new System.Windows.Forms.Button();
			this.btFilePath = new System.Windows.Forms.Button();
			this.lblBackup = new System.Windows.Forms.Label();
			this.lblFilePath = new System.Windows.Forms.Label();
			this.tbBackupDir = new System.Windows.Forms.TextBox();
			this.tbFilePath = new System.Windows.Forms.TextBox();
			this.m_FontDialog = new System.Windows.Forms.FontDialog();
			this.btFont = new System.Windows.Forms.Button();
			this.SuspendLayout();
			// 
			// label1
			// 
			this.label1.Location = new System.Drawing.Point(128, 120);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(272, 23);
			this.label1.TabIndex = 17;
			this.label1.Text = "Number of Items in Recent File List";
			this.label1.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// domRecentFileList
			// 
			this.domRecentFileList.ForeColor = System.Drawing.Color.Black;
			// Items are added in descending order, so index 0 holds "9" and index 8 holds "1".
			// UpButton moves toward index 0, which means a higher number, and the key handler's
			// bounds rely on this order.
			this.domRecentFileList.Items.Add("9");
			this.domRecentFileList.Items.Add("8");
			this.domRecentFileList.Items.Add("7");
			this.domRecentFileList.Items.Add("6");
			this.domRecentFileList.Items.Add("5");
			this.domRecentFileList.Items.Add("4");
			this.domRecentFileList.Items.Add("3");
			this.domRecentFileList.Items.Add("2");
			this.domRecentFileList.Items.Add("1");
			this.domRecentFileList.Location = new System.Drawing.Point(8, 120);
			this.domRecentFileList.Name = "domRecentFileList";
			this.domRecentFileList.TabIndex = 16;
			// "0" is not one of the items; the real selection is set later by
			// InitialiseSystemConfig and the Load handler.
			this.domRecentFileList.Text = "0";
			this.m_ToolTips.SetToolTip(this.domRecentFileList, "Change this to vary the number of items stored in the recent file list.");
			this.domRecentFileList.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.domRecentFileList_KeyPress);
			this.domRecentFileList.Validating += new System.ComponentModel.CancelEventHandler(this.domRecentFileList_Validating);
			this.domRecentFileList.SelectedItemChanged += new System.EventHandler(this.domRecentFileList_SelectedItemChanged);
			// 
			// chkLoadLastFile
			// 
			this.chkLoadLastFile.ForeColor = System.Drawing.Color.Black;
			this.chkLoadLastFile.Location = new System.Drawing.Point(8, 88);
			this.chkLoadLastFile.Name = "chkLoadLastFile";
			this.chkLoadLastFile.Size = new System.Drawing.Size(112, 24);
			this.chkLoadLastFile.TabIndex = 15;
			this.chkLoadLastFile.Text = "Load Last File";
			this.chkLoadLastFile.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			this.m_ToolTips.SetToolTip(this.chkLoadLastFile, "Check to re-Load the last file saved on application startup.");
			// 
			// btBackup
			// 
			this.btBackup.ForeColor = System.Drawing.Color.Black;
			this.btBackup.Location = new System.Drawing.Point(352, 56);
			this.btBackup.Name = "btBackup";
			this.btBackup.Size = new System.Drawing.Size(32, 23);
			this.btBackup.TabIndex = 14;
			this.btBackup.Text = "...";
			this.m_ToolTips.SetToolTip(this.btBackup, "Explore disk to find directories.");
			this.btBackup.Click += new System.EventHandler(this.btBackup_Click);
			// 
			// btFilePath
			// 
			this.btFilePath.ForeColor = System.Drawing.Color.Black;
			this.btFilePath.Location = new System.Drawing.Point(352, 24);
			this.btFilePath.Name = "btFilePath";
			this.btFilePath.Size = new System.Drawing.Size(32, 23);
			this.btFilePath.TabIndex = 13;
			this.btFilePath.Text = "...";
			this.m_ToolTips.SetToolTip(this.btFilePath, "Explore disk to find directories.");
			this.btFilePath.Click += new System.EventHandler(this.btFilePath_Click);
			// 
			// lblBackup
			// 
			this.lblBackup.ForeColor = System.Drawing.Color.Black;
			this.lblBackup.Location = new System.Drawing.Point(8, 56);
			this.lblBackup.Name = "lblBackup";
			this.lblBackup.Size = new System.Drawing.Size(72, 23);
			this.lblBackup.TabIndex = 12;
			this.lblBackup.Text = "Backup Path";
			this.lblBackup.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// lblFilePath
			// 
			this.lblFilePath.ForeColor = System.Drawing.Color.Black;
			this.lblFilePath.Location = new System.Drawing.Point(8, 24);
			this.lblFilePath.Name = "lblFilePath";
			this.lblFilePath.Size = new System.Drawing.Size(72, 23);
			this.lblFilePath.TabIndex = 11;
			this.lblFilePath.Text = "File Path";
			this.lblFilePath.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// tbBackupDir
			// 
			this.tbBackupDir.ForeColor = System.Drawing.Color.Black;
			this.tbBackupDir.Location = new System.Drawing.Point(88, 56);
			this.tbBackupDir.Name = "tbBackupDir";
			this.tbBackupDir.Size = new System.Drawing.Size(256, 20);
			this.tbBackupDir.TabIndex = 10;
			this.tbBackupDir.Text = "";
			this.m_ToolTips.SetToolTip(this.tbBackupDir, "The default path to save file backups to.");
			this.tbBackupDir.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.tbBackupDir_KeyPress);
			this.tbBackupDir.Leave += new System.EventHandler(this.tbBackupDir_Leave);
			// 
			// tbFilePath
			// 
			this.tbFilePath.ForeColor = System.Drawing.Color.Black;
			this.tbFilePath.Location = new System.Drawing.Point(88, 24);
			this.tbFilePath.Name = "tbFilePath";
			this.tbFilePath.Size = new System.Drawing.Size(256, 20);
			this.tbFilePath.TabIndex = 9;
			this.tbFilePath.Text = "";
			this.m_ToolTips.SetToolTip(this.tbFilePath, "The default path to load files from and save files to.");
			this.tbFilePath.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.tbFilePath_KeyPress);
			this.tbFilePath.Leave += new System.EventHandler(this.tbFilePath_Leave);
			// 
			// m_FontDialog
			// 
			this.m_FontDialog.ShowColor = true;
			this.m_FontDialog.ShowEffects = false;
			// 
			// btFont
			// 
			this.btFont.Location = new System.Drawing.Point(8, 152);
			this.btFont.Name = "btFont";
			this.btFont.Size = new System.Drawing.Size(120, 23);
			this.btFont.TabIndex = 18;
			this.btFont.Text = "Default RT Font, ";
			this.m_ToolTips.SetToolTip(this.btFont, "Default Font for any Rich Text Fields");
			// Hidden, so btFont_Click cannot be reached unless the button is made visible.
			this.btFont.Visible = false;
			this.btFont.Click += new System.EventHandler(this.btFont_Click);
			// 
			// CKT_SysConfigPage
			// 
			this.Controls.Add(this.btFont);
			this.Controls.Add(this.label1);
			this.Controls.Add(this.domRecentFileList);
			this.Controls.Add(this.chkLoadLastFile);
			this.Controls.Add(this.btBackup);
			this.Controls.Add(this.btFilePath);
			this.Controls.Add(this.lblBackup);
			this.Controls.Add(this.lblFilePath);
			this.Controls.Add(this.tbBackupDir);
			this.Controls.Add(this.tbFilePath);
			this.Name = "CKT_SysConfigPage";
			this.Load += new System.EventHandler(this.CKT_SysConfigPage_Load);
			this.ResumeLayout(false);
	}
		#endregion
		# region Runtime Configuration 
		# region Event Handlers

		/// <summary>
		/// Filters typing in the spinner. '+' and '-' step the value and are consumed. Other
		/// characters outside the pattern are blocked. A digit is accepted only when the box is
		/// empty.
		/// </summary>
		private void domRecentFileList_KeyPress(object sender, System.Windows.Forms.KeyPressEventArgs e)
		{

			
			String charPressed = Convert.ToString(e.KeyChar);  
			e.Handled = false;				


			// Sets Handled to block the character but does not return, so '+' and '-' still reach
			// the switch below.
			if (NumericKeyDownPattern.IsMatch(charPressed)) 
            { 
            } 
            else 
            { 
                e.Handled = true; 
            }

            switch(charPressed)
            {
				case "+":
					// '+' raises the number by moving toward index 0, and only from index 1 or
					// above. Example: index 3 ("6") becomes index 2 ("7"), while index 0 ("9")
					// stays at 9.
					if( 0 < domRecentFileList.SelectedIndex)
						domRecentFileList.UpButton();
	                    
					e.Handled = true;
					return;
					
				case "-":
					// '-' lowers the number, and only below index 8, so "1" is the lowest value.
					// Example: index 7 ("2") becomes index 8 ("1").
					if( 8 > domRecentFileList.SelectedIndex)
						domRecentFileList.DownButton();

					e.Handled = true;
					return;

				default:
					break;
            }


			// Text.Length counts the whole text, including any selected part. When a value is
			// already shown, the user must delete it with backspace before typing a new digit,
			// which keeps the entry to one character.
			if( "\b" != charPressed )
				if(1 <= this.domRecentFileList.Text.Length )
				{
					e.Handled = true;
					return;
				}

			return;
		}

		private void domRecentFileList_SelectedItemChanged(object sender, System.EventArgs e)
		{
			// Indicate that the Number of Recent Files Changed ;
			m_bRecentFileListChanged = true;
		}

		private void domRecentFileList_Validating(object sender, System.ComponentModel.CancelEventArgs e)
		{
			// An empty box or a value above 9 becomes index 0, which is "9". Example: empty text
			// selects "9", while "4" is left unchanged.
			if(0 != domRecentFileList.Text.Length && 9 < int.Parse(domRecentFileList.Text))
				domRecentFileList.SelectedIndex = 0 ;
			else
				if(0 == domRecentFileList.Text.Length )
					domRecentFileList.SelectedIndex = 0 ;
		}

		/// <summary>
		/// Pushes the fields loaded by InitialiseSystemConfig, or set through the properties, into
		/// the controls each time the page loads.
		/// </summary>
		private void CKT_SysConfigPage_Load(object sender, System.EventArgs e)
		{
			// Initialize all parameters.

			tbFilePath.Text = m_strFilePath;
			tbBackupDir.Text = m_strBackupPath;
			chkLoadLastFile.Checked = m_bUseLastFile;
			// IndexOf gives -1 when the stored count is not one of the items "1" to "9", which
			// leaves the spinner without a selection.
			domRecentFileList.SelectedIndex = domRecentFileList.Items.IndexOf(m_nMaxRecentFileList.ToString());
			// Setting SelectedIndex above raises SelectedItemChanged and sets the flag, so it is
			// cleared here to avoid reporting a change the user never made.
			m_bRecentFileListChanged = false;
		}

		private void btBackup_Click(object sender, System.EventArgs e)
		{
			// The directory picker is disposed when the using block ends. The text box changes
			// only when the picker returns OK.
			using(CKT_DirExplorer DirForm = new CKT_DirExplorer())
			{
				DirForm.DirectoryPath = this.tbBackupDir.Text ;
				if( DialogResult.OK == DirForm.ShowDialog(this) )
						this.tbBackupDir.Text = (string) DirForm.DirectoryPath.Clone() ;

			}
			
		}

		private void btFilePath_Click(object sender, System.EventArgs e)
		{
			using(CKT_DirExplorer DirForm = new CKT_DirExplorer())
			{
				DirForm.DirectoryPath = this.tbFilePath.Text ;
				if( DialogResult.OK == DirForm.ShowDialog(this) )
						this.tbFilePath.Text = (string) DirForm.DirectoryPath.Clone() ;

			}

		}
		#endregion
		# region IKT_SystemConfig Members

		#region Properties
		/// <summary>
		/// Whatever is set here is replaced with "Untitled" by the finally block of
		/// InitialiseSystemConfig.
		/// </summary>
		public string ApplicationName
		{
			get 
			{
				// Return the value of Application Name
				return m_strApplicationName;
			}
			set
			{
				//  Set the Application Name 
				
				m_strApplicationName = value ;
			}
		}

		public string FilePath
		{
			get 
			{
				// Return the value of File Path
				return m_strFilePath;
			}
			// Updates only the field; the text box shows the new value the next time the page
			// loads, and the file only after SaveConfigData.
			set
			{
				//  Set the  File Path Name 
				
				m_strFilePath = value;
			}
		}

		public string BackupPath
		{
			get 
			{
				// Return the value of Backup Path 

				return m_strBackupPath;
			}
			set
			{
				//  Set the Backup Path 
				
				m_strBackupPath = value;
			}
		}

		public bool UseLastFile
		{
			get 
			{
				// Return the Load Last File Setting

				return m_bUseLastFile;
			}
			set
			{
				//  Save the Load Last File Setting
				
				m_bUseLastFile = value;
			}
		}

		public short MaxRecentFileList
		{
			get
			{
				// Return the value of the max Recent File List
				return m_nMaxRecentFileList;

			}

			// Raises OnRecentFileCountChanged on every assignment, even when the value is the
			// same. An exception thrown by a subscriber is caught and logged instead of reaching
			// the caller.
			set
			{
				// Set the Maxium Number of Recent Files
				try
				{
					m_nMaxRecentFileList = value;
					if(null != OnRecentFileCountChanged )
						OnRecentFileCountChanged(); // Raise recent file list has changed event

				}
				catch(Exception ex)
				{
					CKT_ErrorObject.AddError(KT_ErrorSeverity.ID_ERROR, ex.Message,
												 "Unable to Throw Recent File Update Event");
				}
			}
		
		}		

		#endregion
		#region Events 

		/// <summary>
		/// Raised by the MaxRecentFileList setter and by SaveConfigData after the new count has
		/// been stored in the field, so subscribers that read MaxRecentFileList see the updated
		/// value.
		/// </summary>
		public event RecentFileCountChanged OnRecentFileCountChanged;
		#endregion

		#region Methods
		/// <summary>
		/// Returns true in every case; any failure is reported only through CKT_ErrorObject. The
		/// path is the application directory concatenated directly with "config.xml", so that
		/// directory string must end with a separator.
		/// </summary>
		public bool InitialiseSystemConfig(RenreVio.IKT_Application theApplication)
		{
			bool bRetVal = true;
			// Initialise from The Config.xml class
			this.m_appTheApp = theApplication;

			try
			{
				using(DataSet cfgFile = new DataSet())
				{
					cfgFile.ReadXml(m_appTheApp.ApplicationDirectory + "config.xml" );
					
					// Each Environment row overwrites the same fields, so the last row wins. A
					// missing Environment table throws when its Rows are read; the outer catch
					// logs this, and the template and logging tables are then not read.
					foreach (DataRow cfgRow in cfgFile.Tables["Environment"].Rows)
					{
						m_strFilePath = cfgRow["FilePath"].ToString();
						m_strBackupPath = cfgRow["BackupPath"].ToString();
						m_bUseLastFile = Convert.ToBoolean(cfgRow["UseList"].ToString());
						m_nMaxRecentFileList = Convert.ToInt16(cfgRow["MaxRecentFileList"].ToString());
						
						// Setting SelectedItem raises SelectedItemChanged; the flag is cleared
						// again near the end of this method. An out-of-range count such as 12
						// selects index 0 ("9") in the spinner, but the field keeps 12.
						if (domRecentFileList.Items.Contains(m_nMaxRecentFileList.ToString()))
							domRecentFileList.SelectedItem = m_nMaxRecentFileList.ToString();
						else
							domRecentFileList.SelectedIndex = 0;
						
						this.domRecentFileList.Items.TrimToSize() ;	
					}
					// Template and logging tables are optional. Only XML and file-not-found errors
					// are caught here; any other exception leaves this block and is logged by the
					// outer catch.
					try
					{
						// Check for the Templates Table
						if(null != cfgFile.Tables["KTDocumentTemplate"] )
						{
							foreach (DataRow cfgRow in cfgFile.Tables["KTDocumentTemplate"].Rows)
							{
								CKT_DocumentTemplate cfgTemplate = new CKT_DocumentTemplate();
 
								cfgTemplate.Initialise(cfgRow["TemplateName"].ToString(),
														cfgRow["TemplateClassID"].ToString(),
														null ,
														Convert.ToBoolean(cfgRow["TemplateWorkspace"].ToString()),
														cfgRow["FileExtension"].ToString(),
														cfgRow["FileFilter"].ToString());
									
								// Each template row becomes a document template registered with
								// the application, in row order.
								m_appTheApp.AddDocumentTemplate(cfgTemplate);
							}
						}

						// Check for LogErrorLevel Table
						if(null != cfgFile.Tables["KTLogErrors"] )
						{
							foreach (DataRow cfgRow in cfgFile.Tables["KTLogErrors"].Rows)
							{
								// With several rows the last LogErrorLevel wins; if the table is
								// absent, logging is set to 0.
								CKT_ErrorObject.Logging = Convert.ToInt32(cfgRow["LogErrorLevel"].ToString());
							}
						}
						else
							CKT_ErrorObject.Logging = 0;

								
					}
					catch(XmlException err)
					{
						CKT_ErrorObject.AddError(KT_ErrorSeverity.ID_ERROR, err.Message,
												 "Initialising System Configuration",
							                     "SystemConfig.InitializeSystemConfig",
												 "RenveNia");
					}
					catch(System.IO.FileNotFoundException err)
					{
						CKT_ErrorObject.AddError(KT_ErrorSeverity.ID_ERROR, err.Message,
												 "Initialising System Configuration",
												 "SystemConfig.InitializeSystemConfig",
												 "RenveNia");
					}
				}
			}
			catch(Exception err)
			{
				CKT_ErrorObject.AddError(KT_ErrorSeverity.ID_ERROR, err.Message,
										"Initialising System Configuration",
										  "SystemConfig.InitializeSystemConfig",
										  "RenveNia");
			}
			finally
			{
				// Runs whether or not loading succeeded, so ApplicationName is "Untitled" after
				// every call.
				m_strApplicationName = "Untitled";
			}

			m_bRecentFileListChanged = false;
			return bRetVal ;
		}

		/// <summary>
		/// Rereads the file and overwrites only the Environment columns, so the template and
		/// logging tables are written back as they were read. Exceptions other than the two caught
		/// here go to the caller; SaveConfigData catches them.
		/// </summary>
		private void SaveConfig()
		{
			try
			{
				using(DataSet cfgFile = new DataSet())
				{
					cfgFile.ReadXml(m_appTheApp.ApplicationDirectory + "config.xml" );
					foreach (DataRow cfgRow in cfgFile.Tables["Environment"].Rows)
					{
						cfgRow["FilePath"] = m_strFilePath.ToString();
						cfgRow["BackupPath"] = m_strBackupPath.ToString();
						cfgRow["UseList"] = m_bUseLastFile.ToString();
						cfgRow["MaxRecentFileList"] = m_nMaxRecentFileList.ToString();
						m_nMaxRecentFileList = Convert.ToInt16(cfgRow["MaxRecentFileList"].ToString());
						cfgRow.AcceptChanges();
					}
					cfgFile.AcceptChanges();
					// The path must match the one used by InitialiseSystemConfig so that the next
					// start reads these values.
					cfgFile.WriteXml(m_appTheApp.ApplicationDirectory + "config.xml" );
				}
			}
			catch(XmlException err)
			{
				CKT_ErrorObject.AddError(KT_ErrorSeverity.ID_ERROR, err.Message,
					"Saving System Configuration",
					"SystemConfig.SaveConfig",
					"RenveNia");
			}
			catch(System.IO.FileNotFoundException err)
			{
				CKT_ErrorObject.AddError(KT_ErrorSeverity.ID_ERROR, err.Message,
					"Saving System Configuration",
					"SystemConfig.SaveConfig",
					"RenveNia");
			}
		
		}
		#endregion
		#endregion

		#endregion
		# region IKT_ConfigInitialisationPage_Custom members
		/// <summary>
		/// Order matters: the fields are updated from the controls first, then subscribers are
		/// notified, and only then is the file written. Any exception along the way is logged and
		/// leaves the rest of the steps undone.
		/// </summary>
		public void SaveConfigData()
		{
			try
			{
				// Set all config parmaeters
				m_strFilePath = tbFilePath.Text ;
				m_strBackupPath = tbBackupDir.Text ;
				m_bUseLastFile = chkLoadLastFile.Checked ;
				// The spinner items are strings such as "7", which convert directly to the short
				// count.
				m_nMaxRecentFileList = Convert.ToInt16(domRecentFileList.SelectedItem);

				// Update the Recent File List
				if(m_bRecentFileListChanged)
				{
					if(null != OnRecentFileCountChanged )
						OnRecentFileCountChanged(); // Raise recent file list has changed event
					
					// Cleared so that a second save without further spinner changes does not raise
					// the event again.
					m_bRecentFileListChanged = false ; 
				}

				SaveConfig();
			}
			catch(Exception ex)
			{

				CKT_ErrorObject.AddError(KT_ErrorSeverity.ID_ERROR, ex.Message,
					"Unable to Save System Configuration");
			}

		}

		private void btFont_Click(object sender, System.EventArgs e)
		{
			// Default RT Font
			try
			{
				// Treats the host application as the main Form and starts the dialog from its
				// current font. Any exception, including a failed cast, is ignored.
				m_FontDialog.Font = ((Form) m_appTheApp).Font;

				if(DialogResult.OK == m_FontDialog.ShowDialog() )
				{
					((Form) m_appTheApp).Font = new Font(m_FontDialog.Font.FontFamily,
																m_FontDialog.Font.Size,
																m_FontDialog.Font.Style);
					((Form) m_appTheApp).Invalidate();
				}

			}
			catch(Exception)
			{
			}
		}

		private void tbBackupDir_Leave(object sender, System.EventArgs e)
		{
			// Runs only when the user typed in the box. A directory that does not exist produces a
			// warning and returns focus to the box.
			if(m_bValidateBackupPath && !System.IO.Directory.Exists(tbBackupDir.Text))
			{
				CKT_ErrorObject.AddError(KT_ErrorSeverity.ID_WARNING, 
											"The current backup directory file path" + tbBackupDir.Text + " is invalid.\n"
											+ "Please change it to a valid Path",
											"Edit Backup Directory Error");
				tbBackupDir.Focus();
			}

			// Cleared even after a warning, so leaving the box again without typing does not
			// repeat the check.
			m_bValidateBackupPath = false;
		}

		private void tbFilePath_Leave(object sender, System.EventArgs e)
		{
			// Same check as for the backup box, applied to the default file directory.
			if(m_bValidateFilePath && !System.IO.Directory.Exists(tbFilePath.Text))
			{
				CKT_ErrorObject.AddError(KT_ErrorSeverity.ID_WARNING, 
											"The current file directory path " + tbFilePath.Text + " is invalid.\n"
											+ "Please change it to a valid Path",
											"Edit Backup Directory Error");
				tbFilePath.Focus();
			}

			m_bValidateFilePath = false;
		}

		private void tbFilePath_KeyPress(object sender, System.Windows.Forms.KeyPressEventArgs e)
		{
			// Any character typed into the box arms the directory check that runs when the box
			// loses focus.
			m_bValidateFilePath = true;
		}

		private void tbBackupDir_KeyPress(object sender, System.Windows.Forms.KeyPressEventArgs e)
		{
			// Arms the backup directory check in tbBackupDir_Leave.
			m_bValidateBackupPath = true;
		}



		#region properties

		public bool EnableForm
		{
			set
			{
			}
		}
		

		#endregion
			
		#endregion


		#region IKT_ConfigPage_Custom
		public string UpdateStatusBar
		{
			set
			{
			}
		}
		#endregion

		#region IKT_ConfigInitialisationPage_Custom members
		#region Events 

		public event RenreVio.OKPressed OnOKPressed;
		public event RenreVio.PageLoad OnPageLoad;
		public event RenreVio.CancelPressed OnCancelPressed;
		#endregion
		#endregion		

		#region RT Font
		public Font ApplicationFont
		{
			set
			{
			}

			get
			{
				return null;
			}

		}



		#endregion
	}
}
