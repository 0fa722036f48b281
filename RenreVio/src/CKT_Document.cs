using System;
using System.Drawing;
using System.Collections;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Xml;
using System.IO;
using System.Text;
using System.ComponentModel;

namespace RenreVio
{
	/// <summary>
	/// Base level Document for all KT Devices.
	/// </summary>
	[Serializable ()]
	public class CKT_Document : System.Windows.Forms.Form, IKT_Document5, IKT_Document4, IKT_Document3, IKT_Document2, IKT_Document, IKT_Document_Events, IKT_UnitNumberGenerator
	{
		private const string m_DEFAULTNAME = "Untitled";
		private const string m_EXEDLLName = "RenreVio.DLL";
		
		private IKT_Application m_appTheApp 	= null;

		public System.EventHandler CheckVisibilityDelegate;

		private System.ComponentModel.IContainer components;
		private DocumentClose m_DocumentCloseHandlers;

		// the form State Class
		private CKT_FormState m_MyFormState;

		// the list of devices on the system
		private CKT_Devices m_DeviceList;

		// the document descriptor block
		private CKT_DocumentTemplate m_baseClassTemplate;

		// File Name
		private bool m_bIsDirty					= false;
		private string m_sDocumentName			= "";
		private string m_sDocumentPath			= "";

		// Tool Tips
		private System.Windows.Forms.ToolTip m_ToolTips;


		// Comms Manager
		private IKT_CommsManager m_CommsManager = null;

		// Backup File Name
		private const string m_BACKUPEXT = "BAK";
		private const string m_BACKUPTEMP = "TMP";
		private string m_sBackupFileName 		= "";
		private string m_sBackupBackup 			= "";


		/// <summary>
		/// UNIT NUMBERING
		/// </summary>
		// Unit Numbering Service for the Document that allocates unit numbers to instruments
		private CKT_UnitNumberGenerator m_UnitNumberGenerator;
		public event DocumentClose OnDocumentClose
		{
			add 
			{
				m_DocumentCloseHandlers += value;
			}
			remove 
			{
				m_DocumentCloseHandlers -= value;
			}
		}

		/// <summary>
		/// Standard constructor for the Document
		/// </summary>
		public CKT_Document()
		{
			InitializeComponent();
			
			SetStyle(ControlStyles.DoubleBuffer | ControlStyles.AllPaintingInWmPaint | ControlStyles.UserPaint, true);
			m_MyFormState	= new CKT_FormState(this);

			m_DeviceList = new CKT_Devices();
			m_DeviceList.OwnerDocument = this;
			m_DeviceList.OnRemoveDevice += new CKT_Devices.RemoveDevice(m_DeviceList_OnRemoveDevice);

			m_baseClassTemplate = new CKT_DocumentTemplate();
			// The template fixes the file extension as .KTG and supplies the filter used by file
			// dialogs.
			m_baseClassTemplate.Initialise("KT Group Library", "RenreVio.CKT_Document", null, true, ".KTG", "KT Library (*.KTG)| *.KTG");
			
			CheckVisibilityDelegate = new EventHandler(onCheckVisibility);

			// UNIT NUMBER GENERATOR
			m_UnitNumberGenerator = new CKT_UnitNumberGenerator();

			m_GroupingManager = new GroupManager.CKT_GroupManager();
		}

		#region Group Manager
		// GROUPING SERVICE FOR THE DOCUMENT
		private GroupManager.CKT_GroupManager m_GroupingManager = null;
		#endregion

		#region Router Methods
		/// <summary>
		/// Save the data of a derived document class fro saving purposes
		/// </summary>
		protected virtual bool SaveDerived(System.Xml.XmlWriter xmlFileWriter)
		{
			return true;
		}

		/// <summary>
		/// Load the derived data from the writer specifying a version one up
		/// </summary>
		protected virtual bool LoadDerived(System.Xml.XmlReader xmlFileReader)
		{
			return true;
		}

		/// <summary>
		/// Called when the Document has completed source
		/// </summary>
		protected virtual void OnLoadCompleted()
		{	
			((Form)theApplication).AddOwnedForm(this);
		}
		#endregion
		
		
		#region Device Management

		/// <summary>
		/// Clear up the data within the Document
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if (m_DeviceList != null)
				{
					// The owner link and the remove handler are cleared before the list is
					// disposed, so device removals during disposal do not call back into this
					// document.
					m_DeviceList.OwnerDocument = null;
					m_DeviceList.OnRemoveDevice -= new CKT_Devices.RemoveDevice(m_DeviceList_OnRemoveDevice);
					m_DeviceList.Dispose();
					m_DeviceList = null;
				}
				if (m_appTheApp != null) 
				{
					((Form)m_appTheApp).Text = "No Document Open";
				}
				if (m_CommsManager != null)
				{
					// The handler added in the theApplication setter is removed, so the comms
					// manager stops holding and calling this document.
					if (m_CommsManager is IKT_CommsManager_Events)
					{
						((IKT_CommsManager_Events)m_CommsManager).OnSetAllDevicesOffline -= new SetAllDevicesOffline(CKT_Document_OnSetAllDevicesOffline);
					}
					m_CommsManager = null;
				}
				if (m_GroupingManager != null)
				{
					m_GroupingManager.Dispose();
					m_GroupingManager = null;
				}
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
			GC.SuppressFinalize(this);
		}

		/// <summary>
		/// Initialise the Components within the Document
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			this.m_ToolTips = new System.Windows.Forms.ToolTip(this.components);
			this.AutoScale = false;
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.BackColor = System.Drawing.Color.White;
			this.ClientSize = new System.Drawing.Size(24, 24);
			this.ControlBox = false;
			this.Font = new System.Drawing.Font("Microsoft Sans Serif", 8F);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "CKT_Document";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.WindowsDefaultBounds;
			this.Text = "CKT_Document";
			this.Activated += new System.EventHandler(this.OnActivation);
			this.Deactivate += new System.EventHandler(this.CKT_Document_Deactivate);
		}

		/// <summary>
		/// Get and Set the application object which this Document is registered with
		/// </summary>
		public virtual IKT_Application theApplication
		{
			get {return m_appTheApp;}
			set 
			{
				// The old application's ownership and its comms offline handler are released
				// before the new one is attached. This keeps the offline handler from being
				// registered twice when the application is set again.
				if (m_appTheApp != null)
				{
					((Form)m_appTheApp).RemoveOwnedForm(this);
					if (m_CommsManager != null)
					{
						if (m_CommsManager is IKT_CommsManager_Events)
						{
							((IKT_CommsManager_Events)m_CommsManager).OnSetAllDevicesOffline -= new SetAllDevicesOffline(CKT_Document_OnSetAllDevicesOffline);
						}
					}
					m_appTheApp	= null;
				}
				m_appTheApp = value;
				// The device list always follows the document's application, including when it is
				// set to null.
				m_DeviceList.theApplication = value;

				// Once the document is attached to an application, its bounds are taken from Dock
				// rather than from Windows defaults.
				StartPosition = System.Windows.Forms.FormStartPosition.Manual;

				if (m_appTheApp != null)
				{
					((Form)m_appTheApp).AddOwnedForm(this);
					m_CommsManager = m_appTheApp.CommsManager;
					if (m_CommsManager != null)
					{
						if (m_CommsManager is IKT_CommsManager_Events)
						{
							((IKT_CommsManager_Events)m_CommsManager).OnSetAllDevicesOffline += new SetAllDevicesOffline(CKT_Document_OnSetAllDevicesOffline);
						}
					}
				}
				this.Dock = System.Windows.Forms.DockStyle.Fill;
			}		
		}





		#endregion

		#region System Properties 
		/// <summary>
		/// Get and set the Name of the Document
		/// </summary>
		public virtual string DocumentName
		{
			get {return m_sDocumentName;}
			set {m_sDocumentName = value;}
		}

		/// <summary>
		/// Get and set the file path location for the Document
		/// </summary>
		public virtual string FilePath
		{
			get {return m_sDocumentPath;}
			set {m_sDocumentPath = value;}
		}

		/// <summary>
		/// Determines whether or not a document contains unsaved changes
		/// </summary>
		public virtual bool IsDirty
		{
			get 
			{
				// The dirty flag is sticky. Once the device list reports a change it stays set,
				// even if the list later clears its own flag, until LoadFile or SaveFile resets
				// it.
				try
				{
                    if (!m_bIsDirty)
                    {
                        m_bIsDirty = m_DeviceList.IsDirty;
                    }
				}
				catch(StackOverflowException ex)
				{
					CKT_ErrorObject.AddError(KT_ErrorSeverity.ID_EXCEPTION,
						ex.Message,
						"Document  Has Changed? Request");
				}

				return m_bIsDirty;
			}
		}
		/// <summary>
		/// Determine if the Document has been named previously
		/// </summary>
		public virtual bool IsNamed
		{
			// A document counts as named once it has any document name, including one loaded from
			// or saved to a file.
			get{return (0 != m_sDocumentName.Length);}
		}

		/// <summary>
		/// Get the Document Template from the Document for comms manager information
		/// </summary>
		public virtual IKT_DocumentTemplate DocumentTemplate
		{
			get {return m_baseClassTemplate;}
		}

		/// <summary>
		/// Initialise the Document with the application
		/// </summary>
		public virtual bool InitialiseDocument(IKT_Application theApplication)
		{
			this.theApplication = theApplication;
			return true;
		}

		/// <summary>
		/// Add a new device of the system to the Document object
		/// </summary>
		public virtual bool AddDevice(IKT_Device newDevice)
		{

			// Hide followed by Show makes the cursor change appear straight away, rather than on
			// the next mouse move.
			Cursor.Current = Cursors.WaitCursor;
			Cursor.Hide();  
			Cursor.Show(); 

			m_DeviceList.New(newDevice);
			m_DeviceList.IsDirty = true;

			// The device list takes the device before it is shown. Form devices and
			// SystemController forms relay their activation and location changes to
			// DeviceVisibilityChanged.
			if (newDevice is Form)
			{
				((Form)newDevice).Activated += CheckVisibilityDelegate;
				((Form)newDevice).Deactivate += CheckVisibilityDelegate;
				((Form)newDevice).LocationChanged += CheckVisibilityDelegate;
				((Form)newDevice).Show();
				((Form)newDevice).BringToFront();
			}
			else if (newDevice is UserControl &&
				newDevice is IKT_NonFormDevice)
			{
				Form SystemController = ((IKT_NonFormDevice)newDevice).SystemController;
				if (SystemController != null)
				{
					SystemController.Activated += CheckVisibilityDelegate;
					SystemController.Deactivate += CheckVisibilityDelegate;
					SystemController.LocationChanged += CheckVisibilityDelegate;
					SystemController.Show();
					SystemController.BringToFront();
				}
			}

			Cursor.Current = Cursors.Default;
			Cursor.Hide();  
			Cursor.Show(); 
	

			return true;
		}

		/// <summary>
		/// saves a file for view and editting purposes
		/// </summary>
		/// <returns></returns>
		public virtual bool CloseDocument()
		{
			bool ret = true;
			DialogResult Saver = DialogResult.Yes;

			Cursor oldCursor = Cursor.Current;
			Cursor.Current = Cursors.WaitCursor;
			Cursor.Hide();  
			Cursor.Show(); 

			
			try
			{
				// Yes saves and then closes, and No closes without saving. Cancel returns false
				// and leaves the document and its devices open.
				if (IsDirty)
				{
					// The document is made topmost for the duration of the question and released
					// afterwards.
					TopMost = true;
					Saver = MessageBox.Show(this.Parent, 
											"The Document is unsaved. Do you wish to Save the document?",
											"Document Unsaved", MessageBoxButtons.YesNoCancel, 
											MessageBoxIcon.Question);
					if (DialogResult.Yes == Saver)
					{
						SaveFile();
						TopMost = false;
					}
					else if (DialogResult.Cancel == Saver)
					{
						ret = false;
					}

					TopMost = false;
				} 

				if (DialogResult.Cancel != Saver)
				{
					if (m_appTheApp != null) 
					{
						((Form)m_appTheApp).Enabled = false;
					}

					
					// close all the devices in the document
					m_DeviceList.CloseAll();
					if (m_DocumentCloseHandlers != null)
					{
						m_DocumentCloseHandlers(this);
					}

					if (m_appTheApp != null) 
					{
						((Form)m_appTheApp).RemoveOwnedForm(this);
						((Form)m_appTheApp).Activate();
						((Form)m_appTheApp).BringToFront();
					}

					Close();
				}
			}
			catch (Exception excThrown)
			{
				CKT_ErrorObject.AddError(KT_ErrorSeverity.ID_EXCEPTION, 
					excThrown.Message,
					"Closing Document", "Document.CloseDocument", "RenreVio");
			}
			finally
			{
				if (m_appTheApp != null)
				{
					((Form)m_appTheApp).Enabled = true;
					((Form)m_appTheApp).Activate();
					((Form)m_appTheApp).BringToFront();
				}

				Cursor.Current = oldCursor;
				Cursor.Hide();  
				Cursor.Show();

				oldCursor = null;
				// After a close that was not cancelled, the reference to the application is
				// dropped. A cancelled close keeps it, so the document stays usable.
				if (ret) m_appTheApp = null;

			}

			return ret;
		}

		/// <summary>
		/// Load the data from a document file
		/// </summary>
		public virtual bool LoadFile()
		{
			bool fileOK = false;

			XmlTextReader thePropertyFile = null;

			if (m_appTheApp != null) ((Form)m_appTheApp).Text = "Loading " + m_sDocumentName;
			if (m_appTheApp != null) ((Form)m_appTheApp).Enabled = false;

			try
			{
				// The document name is used as the file path to read.
				thePropertyFile = new XmlTextReader(m_sDocumentName);
				thePropertyFile.WhitespaceHandling = WhitespaceHandling.None;
				// With a null resolver, no external DTDs or entities named in the file are fetched
				// while it is read.
				thePropertyFile.XmlResolver = null;
				thePropertyFile.Read();
			
				// The first node must be the XML declaration. Otherwise the load stops here with
				// fileOK false, and the finally block still closes the reader and re-enables the
				// application.
				if (thePropertyFile.NodeType != XmlNodeType.XmlDeclaration)
				{
					CKT_ErrorObject.AddError(KT_ErrorSeverity.ID_ERROR, "No XML Declaration Node.  Not a Valid File Type.", "Load File");
					return fileOK;
				}

				// This reads the root element. A file with a different root element throws and is
				// reported by the catch.
				thePropertyFile.ReadStartElement("BradeTia");

				// read the document template section
				m_baseClassTemplate.ReadXML(thePropertyFile);
				
				// read the form state data
				fileOK = m_MyFormState.ReadXML(thePropertyFile);

				if (fileOK)
				{
					// Derived classes read their data after the form state and before the devices,
					// matching SaveDerived in SaveFile.
					fileOK = LoadDerived(thePropertyFile);
					if (fileOK)
					{
						fileOK = m_DeviceList.ReadXML(thePropertyFile);
					}
				}

				// Devices created while reading the file need the same visibility hooks that
				// AddDevice attaches. Devices that are not forms are hooked through their
				// SystemController form, when it has one.
				for (int x = 0; x < m_DeviceList.Count; x++)
				{
					IKT_Device Device = m_DeviceList[x];
					if (Device is Form)
					{
						((Form)Device).Activated += CheckVisibilityDelegate;
						((Form)Device).Deactivate += CheckVisibilityDelegate;
						((Form)Device).LocationChanged += CheckVisibilityDelegate;
					}
					else if (Device is UserControl && Device is IKT_NonFormDevice)
					{
						Form SystemController = ((IKT_NonFormDevice)Device).SystemController;

						if (SystemController != null)
						{
							SystemController.Activated += CheckVisibilityDelegate;
							SystemController.Deactivate += CheckVisibilityDelegate;
							SystemController.LocationChanged += CheckVisibilityDelegate;
						}
					}
				}

				// read an extra eliment from the stream and throw it away
				// (</BradeTia>)
				thePropertyFile.Read();

				// For class versions other than 1 the StrokeGroupManager state is read last.
				if (m_baseClassTemplate.FileClassVersion != 1)
				{
					m_GroupingManager.ReadXML(thePropertyFile);
				}

				// Both dirty flags are cleared only after OnLoadCompleted, so the state of a
				// freshly loaded document counts as saved.
				m_bIsDirty = false;
				((Form)m_appTheApp).Text = m_sDocumentName;
				m_appTheApp.UpdateRecentFileList(m_sDocumentName);

				// call the On Load Completed Routine
				OnLoadCompleted();

				m_DeviceList.IsDirty = false;
			}
			catch(System.Reflection.TargetInvocationException tie)
			{
				// Reflection wraps the real error, so its inner message is the one reported.
				CKT_ErrorObject.AddError(KT_ErrorSeverity.ID_EXCEPTION, tie.InnerException.Message, 
					"Load File", "Document.LoadFile", "RenreVio");
				if (m_appTheApp != null) ((Form)m_appTheApp).Text = "No Document Open";
			}
			catch(Exception ex)
			{
				CKT_ErrorObject.AddError(KT_ErrorSeverity.ID_EXCEPTION, 
					(ex.InnerException != null ? ex.InnerException.Message : ex.Message), 
					"Load File", "Document.LoadFile", "RenreVio");
				if (m_appTheApp != null) ((Form)m_appTheApp).Text = "No Document Open";
			}
			finally
			{
				if (thePropertyFile != null)
				{
					thePropertyFile.Close();
					thePropertyFile = null;
				}

				// The device count is checked in the finally block, so the warning is raised even
				// when the load fails part way and only some devices were read. The limit is 32,
				// and exactly 32 devices raises no warning.
				if (ELGARCONSTANTS.MAX_NUMBER_OF_DEVICES < m_DeviceList.Count)
				{
					StringBuilder tempbuilder = new StringBuilder("This document has more than ");
					tempbuilder.Append(ELGARCONSTANTS.MAX_NUMBER_OF_DEVICES.ToString());
					tempbuilder.Append(" devices within it.  \nPlease remove some devices to below the ");
					tempbuilder.Append(ELGARCONSTANTS.MAX_NUMBER_OF_DEVICES.ToString());
					tempbuilder.Append(" threshold");

					CKT_ErrorObject.AddError(KT_ErrorSeverity.ID_ERROR,
						tempbuilder.ToString(),
						"Loading a File");
				}

				if (m_appTheApp != null) ((Form)m_appTheApp).Enabled = true;
			}

			return fileOK;
		}

		// comms manager identifier
		private void UpdateCommsInformation()
		{
			m_DeviceList.UpdateCommsInformation(m_CommsManager);
		}
		/// <summary>
		/// Save the data of a document to file
		/// </summary>
		public virtual bool SaveFile()
		{
			bool fileOK = false;
			bool saveOK = true;

			XmlTextWriter thePropertyFile = null;

			try
			{
				Cursor.Current = Cursors.WaitCursor;
				Cursor.Hide();  
				Cursor.Show(); 

				
				// null file name causes the application to specify the 
				// document name before saving
				if (m_sDocumentName.Length == 0)
				{
					// With no document name, the application is asked for one through a ref
					// argument. If it returns false, nothing is written.
					saveOK = m_appTheApp.GetNewDocumentFileName(ref m_sDocumentName);
				}
					//specified file name so unable to save as a new file name
				else if (System.IO.File.Exists(m_sDocumentName))
				{
					// A read-only target is reported and the save is skipped, and no backup is
					// made for it.
					System.IO.FileAttributes attribs = System.IO.File.GetAttributes(m_sDocumentName);
					// read only file selected so unable to save update on existing file
					if ((attribs & FileAttributes.ReadOnly) == FileAttributes.ReadOnly)
					{
						StringBuilder tempbuilder = new StringBuilder("The File is Read Only.");
						tempbuilder.Append(" "); tempbuilder.Append(m_sDocumentName);
						CKT_ErrorObject.AddError(KT_ErrorSeverity.ID_ERROR, tempbuilder.ToString(),
							"Saving File");
						saveOK = false;
					}
				}

				if (saveOK)
				{
					if (m_appTheApp != null) ((Form)m_appTheApp).Enabled = false;
					// The backup must be taken before the XmlTextWriter opens the same path,
					// because the writer replaces the existing file.
					BackupExistingDocument_Part1();
	                
					// create the xml output file
					thePropertyFile = new XmlTextWriter(m_sDocumentName, null);

					// set the formatting to indented as opposed to all
					// on the line.
					thePropertyFile.Formatting = Formatting.Indented;

					// write the start of the document file
					thePropertyFile.WriteStartDocument();
					thePropertyFile.WriteStartElement("BradeTia");

					// Write the Doucuemnt Template to file
					fileOK = m_baseClassTemplate.WriteXML(thePropertyFile);

					if (fileOK)
					{
						// save the form state with the document
						fileOK = m_MyFormState.WriteXML(thePropertyFile);
						if (fileOK)
						{
							fileOK = SaveDerived(thePropertyFile);
							if (fileOK)
							{
								fileOK = m_DeviceList.WriteXML(thePropertyFile);
							}
						}

						// For class version 1 get the information for the Stroke grouping
						if (fileOK)
						{
							fileOK = m_GroupingManager.WriteXML(thePropertyFile);
						}
					}

					// write out the close of the KT document element
					thePropertyFile.WriteEndElement();
					thePropertyFile.WriteEndDocument();

					// A failed write leaves the document dirty, so closing it still asks to save.
					m_bIsDirty = !fileOK;
					m_DeviceList.IsDirty = !fileOK;
					m_appTheApp.UpdateRecentFileList(m_sDocumentName);
					((Form)m_appTheApp).Text = m_sDocumentName;
				}
				else
				{
					// No file was written and no backup was taken, so fileOK is set true. This
					// stops the finally block from running RestoreDocument against files that were
					// never moved.
					fileOK = true;
				}
			}
			catch (Exception excThrown)
			{
				CKT_ErrorObject.AddError(KT_ErrorSeverity.ID_EXCEPTION, 
					(excThrown.InnerException != null ? excThrown.InnerException.Message : excThrown.Message), 
					"Saving File", "Document.SaveFile", "RenreVio");
			}
			finally
			{
				if (thePropertyFile != null)
				{
					thePropertyFile.Close();
					thePropertyFile = null;
				}

				// Restore and backup cleanup depend only on fileOK, which stays false after an
				// exception because the catch does not change it.
				if (!fileOK)
				{
					RestoreDocument();
				}
				else
				{
					BackupExistingDocument_Part2();
				}

				if (m_appTheApp != null) ((Form)m_appTheApp).Enabled = true;

				Cursor.Current = Cursors.Default;
				Cursor.Hide();  
				Cursor.Show(); 
			}
			
			
			return fileOK;
		}



		
		#region BackUp and restore file

		/// <summary>
		/// Check for the existance of the specified file and if it exists back it up as
		/// a *.BAK file in the backup directory.  Only one backup file is maintained.
		/// </summary>
		private void BackupExistingDocument_Part1()
		{
			try
			{
				bool exists = System.IO.File.Exists(m_sDocumentName);

				if (exists)
				{
					// The old backup is moved aside to TMP before the document takes the BAK name,
					// because File.Move throws when the destination already exists. Only one BAK
					// and one TMP are ever kept.
					GetBackupFileNames();

					exists = System.IO.File.Exists(m_sBackupFileName);
					
					if (exists) // existing backup.
					{
						System.IO.File.Move(m_sBackupFileName, m_sBackupBackup);
					}

					// The current document is moved rather than copied, so the writer that follows
					// always creates a new file. If the save fails, RestoreDocument moves this BAK
					// back.
					System.IO.File.Move(m_sDocumentName, m_sBackupFileName);
				}
			}
			catch(Exception excThrown)
			{
				CKT_ErrorObject.AddError(KT_ErrorSeverity.ID_EXCEPTION, 
					excThrown.Message + 
					"\nPlease ensure that the backup path in the Elgar Options exists.",
					"Backing up File", "Document.BackupDocument", "RenreVio");
			}
		}

		/// <summary>
		/// Get the exe default directory and set the full file names using the default 
		/// backup directory
		/// </summary>
		private void GetBackupFileNames()
		{
			try
			{
				// Worked example: for a document "/Docs/Rig.KTG", ind points at the last
				// separator, so tempname is "/Rig.KTG". Dropping three characters leaves "/Rig.",
				// and the backup names become BackupPath + "/Rig.BAK" and BackupPath + "/Rig.TMP".
				// A name with no separator leaves both backup names as they were, which is empty
				// until a first successful call.
				int ind = m_sDocumentName.LastIndexOf(System.IO.Path.DirectorySeparatorChar);

				if (ind >= 0)
				{
					string tempname = m_sDocumentName.Substring(ind);
					// This removes the last three characters, assuming a three-letter extension.
					// The dot is kept so the BAK and TMP suffixes take the extension's place.
					tempname = tempname.Substring(0, tempname.Length -3);
					StringBuilder tempbuilder = new StringBuilder(m_appTheApp.SystemConfig.BackupPath);
					tempbuilder.Append(tempname);
					tempbuilder.Append(m_BACKUPEXT);

					m_sBackupFileName = tempbuilder.ToString();

					tempbuilder = null;
					tempbuilder = new StringBuilder(m_appTheApp.SystemConfig.BackupPath);
					tempbuilder.Append(tempname);
					tempbuilder.Append(m_BACKUPTEMP);

					m_sBackupBackup = tempbuilder.ToString();
				}
			}
			catch (Exception excThrown)
			{
				CKT_ErrorObject.AddError(KT_ErrorSeverity.ID_EXCEPTION, excThrown.Message, 
					"Backing up File", "Document.GetBackupFileNames", "RenreVio");
			}
		}

		/// <summary>
		/// Completely backed up document so remove all temporary files.
		/// </summary>
		private void BackupExistingDocument_Part2()
		{
			// This runs only after a save that succeeded. The new file is in place and BAK holds
			// the previous version, so the older TMP copy is no longer needed.
			try
			{
				if (System.IO.File.Exists(m_sBackupBackup))
				{
					System.IO.File.Delete(m_sBackupBackup);
				}
			}
			catch (Exception excThrown)
			{
				CKT_ErrorObject.AddError(KT_ErrorSeverity.ID_EXCEPTION, excThrown.Message, 
					"Backing up File", "Document.BackupDocument", "RenreVio");
			}
		}

		/// <summary>
		/// This undoes BackupExistingDocument_Part1 in reverse order. The partly written file is
		/// removed, BAK becomes the document again, and TMP becomes BAK again. If any step throws,
		/// the later steps are skipped and the error is only logged.
		/// </summary>
		private void RestoreDocument()
		{
			try
			{
				System.IO.File.Delete(m_sDocumentName);
				System.IO.File.Move(m_sBackupFileName, m_sDocumentName);
				System.IO.File.Move(m_sBackupBackup, m_sBackupFileName);
			}
			catch (Exception excThrown)
			{
				CKT_ErrorObject.AddError(KT_ErrorSeverity.ID_EXCEPTION, excThrown.Message, 
					"Restoring File", "Document.RestoreDocument", "RenreVio");
			}
		}

		#endregion

		#endregion

		#region Derived Class Interfacing Functions
		/// <summary>
		/// Perform the Document procedures required when the document is no longer
		/// the active document
		/// </summary>
		protected virtual void CKT_Document_Deactivate(object sender, EventArgs e)
		{
		}

		/// <summary>
		/// Perform the Document procedures required when the document is
		/// activated in the application
		/// </summary>
		protected virtual void OnActivation(object sender, EventArgs e)
		{
		}
		
		#region Delegate and Event definition for Visibility Signalling to the client UserControl

		public delegate void VisibilityEventHandler(object sender, EventArgs e);

		public event VisibilityEventHandler DeviceVisibilityChanged
		{
			add 
			{
				m_DeviceVisibilityChanged += value;
			}
			remove 
			{
				m_DeviceVisibilityChanged -= value;
			}
		}

		private VisibilityEventHandler m_DeviceVisibilityChanged;
		
		/// <summary>
		/// Each device form shares the one delegate created in the constructor, so -= with
		/// CheckVisibilityDelegate removes the same handler that += added.
		/// </summary>
		private void onCheckVisibility(object sender, EventArgs e)
		{
			if (m_DeviceVisibilityChanged != null) m_DeviceVisibilityChanged(sender, e);
		}

		#endregion

		/// <summary>
		/// Forces a change in the layout of the document
		/// </summary>
		public virtual void OnBeforeClose()
		{
		}

		/// <summary>
		/// Called to change the title of the document after it has been 
		/// created
		/// </summary>
		public virtual void OnPostCreation()
		{
			// An unnamed document shows the default title. Comms information is refreshed only for
			// a named document.
			if (m_appTheApp != null) 
			{
				if (m_sDocumentName.Length == 0)
				{
					((Form)m_appTheApp).Text = m_DEFAULTNAME;
				}
				else
				{
					((Form)m_appTheApp).Text = m_sDocumentName;
					// Check and Set all tag information within the document
					UpdateCommsInformation();	
					
				}
			}
		}

		/// <summary>
		/// Gets the PortConfigurations tagged to the Document Instrument
		/// </summary>
		public ArrayList PortConfigurations
		{
			get
			{
				try
				{
					return m_DeviceList.PortConfigurations;
				}
				catch(Exception ex)
				{
					CKT_ErrorObject.AddError(KT_ErrorSeverity.ID_EXCEPTION,
						ex.Message,
						"Get Port Configurations");
					return null;
				}
			}
			set
			{
				try
				{
					m_DeviceList.PortConfigurations = value;
				}
				catch(Exception ex)
				{
					CKT_ErrorObject.AddError(KT_ErrorSeverity.ID_EXCEPTION,
						ex.Message,
						"Set Port Configurations");
				}
			}
		}

		/// <summary>
		/// For the comms manager goes offline perform the DoOffline() 
		/// command on each Device that is IKT_Device2
		/// </summary>
		private void CKT_Document_OnSetAllDevicesOffline()
		{
			try
			{
				for (int x = 0; x < m_DeviceList.Count; x++)
				{
					if (m_DeviceList[x] is IKT_Device2)
					{
						((IKT_Device2)m_DeviceList[x]).GoOffLine();
					}
					else if (m_DeviceList[x] is IKT_GlobalOnLineDevice)
					{
						((IKT_GlobalOnLineDevice)m_DeviceList[x]).GoOffline(null);
					}
				}
			}
			catch (Exception)
			{
			}
		}
		#endregion

		/// <summary>
		/// Get the List of devices within the Document
		/// </summary>
		protected CKT_Devices DeviceList
		{
			get {return m_DeviceList;}
			set {m_DeviceList = value;}
		}

		/// <summary>
		/// Check to warn the number of devices in the document has been exceeded.
		/// </summary>
		public void CheckNumberOfDevices()
		{
			if (m_DeviceList != null)
			{
				m_DeviceList.CheckNumberOfDevices();
			}
		}

		/// <summary>
		/// Access the Document Template 
		/// </summary>
		protected CKT_DocumentTemplate ClassTemplate
		{
			get {return m_baseClassTemplate;}
			set {m_baseClassTemplate = value;}
		}
		#region Tool Tips
		#endregion


		#region Device List Events
		/// <summary>
		/// Respond to the removal of a device from the device list
		/// </summary>
		private void m_DeviceList_OnRemoveDevice(IKT_Device OldDevice)
		{
			try
			{
				if (OldDevice != null)
				{
					// remove from the event hooking/unhooking
					if (OldDevice is Form)
					{
						((Form)OldDevice).Activated -= CheckVisibilityDelegate;
						((Form)OldDevice).Deactivate -= CheckVisibilityDelegate;
						((Form)OldDevice).LocationChanged -= CheckVisibilityDelegate;
					}
					else if (OldDevice is UserControl &&
						OldDevice is IKT_NonFormDevice)
					{
						Form SystemController = ((IKT_NonFormDevice)OldDevice).SystemController;
						if (SystemController != null)
						{
							SystemController.Activated -= CheckVisibilityDelegate;
							SystemController.Deactivate -= CheckVisibilityDelegate;
							SystemController.LocationChanged -= CheckVisibilityDelegate;
						}
					}
				}
			}
			catch (Exception)
			{
			}
		}

		#endregion

		#region IKT_Document3 Members

		/// <summary>
		/// Returns the number of Devices in the Document
		/// </summary>
		public int DeviceCount
		{
			get
			{
				return m_DeviceList.Count;
			}
		}

		/// <summary>
		/// Returns a count of the number of a specific type of Device in the Document
		/// </summary>
		public short DeviceTypeInstanceCount(string DeviceTypeName)
		{
			return m_DeviceList.DeviceTypeInstanceCount( DeviceTypeName );
		}

		#endregion
		#region IKT_Document5 Members

		#region Unit Numbering
		/// <summary>
		/// Unit numbers are handed out and returned entirely by the generator, which belongs to
		/// this document alone.
		/// </summary>
		public string[] UnusedUnitNumbers
		{
			get { return m_UnitNumberGenerator.UnusedUnitNumbers; }
		}

		public short GetNextFreeUnitNumber()
		{
			return m_UnitNumberGenerator.GetNextFreeUnitNumber();
		}

		public short GetLastFreeUnitNumber()
		{
			return m_UnitNumberGenerator.GetLastFreeUnitNumber();
		}

		public short GetNextFreeUnitNumber(short Current)
		{
			return m_UnitNumberGenerator.GetNextFreeUnitNumber(Current);
		}

		public short GetPreviousFreeUnitNumber(short Current)
		{
			return m_UnitNumberGenerator.GetPreviousFreeUnitNumber(Current);
		}

		public short ReturnUnitNumber
		{
			set { m_UnitNumberGenerator.ReturnUnitNumber = value; }
		}

		public bool SwapUnitNumber(short oldUnitNumber, short newUnitNumber)
		{
			return m_UnitNumberGenerator.SwapUnitNumber(oldUnitNumber, newUnitNumber);
		}
		#endregion

		#region Stroke Grouping

		/// <summary>
		/// Reference to the Document Group Manager within this document - used for connecting to
		/// the grouping of strokes in the Document
		/// </summary>
		public RenreVio.GroupManager.IKT_DocumentGroupManager DocumentGroupManager
		{
			get { return m_GroupingManager; }
		}

		#endregion

		#region Non User Removable Device Support

		/// <summary>
		/// Add a Non user Removable Device onto the document.
		/// </summary>
		/// <param name="newDevice">Non User Removable Device to add to the document</param>
		/// <returns>Success</returns>
		public bool AddNonUserRemovableDevice(IKT_NonUserRemovableDevice newDevice)
		{
			Cursor.Current = Cursors.WaitCursor;
			Cursor.Hide();  
			Cursor.Show(); 

			// This mirrors AddDevice, but the device goes to the list's separate
			// non-user-removable set.
			m_DeviceList.AddNonUserRemovableDevice(newDevice);
			m_DeviceList.IsDirty = true;

			if (newDevice is Form)
			{
				((Form)newDevice).Activated += CheckVisibilityDelegate;
				((Form)newDevice).Deactivate += CheckVisibilityDelegate;
				((Form)newDevice).LocationChanged += CheckVisibilityDelegate;
				((Form)newDevice).Show();
				((Form)newDevice).BringToFront();
			}
			else if (newDevice is UserControl &&
				newDevice is IKT_NonFormDevice)
			{
				Form SystemController = ((IKT_NonFormDevice)newDevice).SystemController;
				if (SystemController != null)
				{
					SystemController.Activated += CheckVisibilityDelegate;
					SystemController.Deactivate += CheckVisibilityDelegate;
					SystemController.LocationChanged += CheckVisibilityDelegate;
					SystemController.Show();
					SystemController.BringToFront();
				}
			}

			Cursor.Current = Cursors.Default;
			Cursor.Hide();  
			Cursor.Show(); 

			return true;
		}

		/// <summary>
		/// Remove a Non user Removable Device from the document.
		/// </summary>
		/// <param name="OldDevice">Non User Removable Device to remove from the document</param>
		/// <returns>Success</returns>
		public bool RemoveNonUserRemovableDevice(IKT_NonUserRemovableDevice OldDevice)
		{
            bool result = true;

			try
			{
                Cursor.Current = Cursors.WaitCursor;
			    Cursor.Hide();  
			    Cursor.Show(); 

                if (OldDevice != null)
				{
					// remove from the event hooking/unhooking
					if (OldDevice is Form)
					{
						((Form)OldDevice).Activated -= CheckVisibilityDelegate;
						((Form)OldDevice).Deactivate -= CheckVisibilityDelegate;
						((Form)OldDevice).LocationChanged -= CheckVisibilityDelegate;
					}
					else if (OldDevice is UserControl &&
						OldDevice is IKT_NonFormDevice)
					{
						Form SystemController = ((IKT_NonFormDevice)OldDevice).SystemController;
						if (SystemController != null)
						{
							SystemController.Activated -= CheckVisibilityDelegate;
							SystemController.Deactivate -= CheckVisibilityDelegate;
							SystemController.LocationChanged -= CheckVisibilityDelegate;
						}
					}

                    // Handlers are detached before the list removal. The list's own result is
                    // returned, and it stays true when OldDevice is null.
                    result = m_DeviceList.RemoveNonUserRemovableDevice(OldDevice);
                    m_DeviceList.IsDirty = true;
                }
			}
			catch (Exception)
			{
			}

            Cursor.Current = Cursors.Default;
            Cursor.Hide();
            Cursor.Show(); 
        
            return result;
		}

		/// <summary>
		/// Returns the number of Non User Removable Devices in the Document
		/// </summary>
		public int NonUserRemovableDeviceCount
		{
			get
			{
				return m_DeviceList.NonUserRemovableDeviceCount;
			}
		}
		#endregion

		#region IKT_GlobalOnLineDevice Members

		/// <summary>
		/// Only devices implementing IKT_GlobalOnLineDevice receive the data passed in. Other
		/// devices are skipped.
		/// </summary>
		public void GoOnline(object OnlineData)
		{
			foreach (object Device in m_DeviceList)
			{
				if (Device is IKT_GlobalOnLineDevice)
				{
					((IKT_GlobalOnLineDevice)Device).GoOnline(OnlineData);
				}
			}
		}

		public void GoOffline(object OffLineData)
		{
			foreach (object Device in m_DeviceList)
			{
				if (Device is IKT_GlobalOnLineDevice)
				{
					((IKT_GlobalOnLineDevice)Device).GoOffline(OffLineData);
				}
			}
		}

		#endregion

		#endregion
	}
}
