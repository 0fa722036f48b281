/*
 * Main window and entry point: Main checks the screen is at 96 dpi and runs the window, whose
 * constructor builds the menus and then, while a splash screen runs on a thread of its own,
 * creates the system configuration, documents, device list, comms manager, add ins and recent file
 * list. Documents are separate forms that this window creates by ClassID, tracks through
 * CKT_Documents and keeps laid over its own client area. Closing goes the other way: documents
 * close first, and only then are the close listeners told and the comms manager shut down. Menu
 * items and the save button are handed to others through GetMenuItem and GetToolbarItem.
 */
using System;
using System.Collections;
using System.Drawing;
using System.IO;
using System.Threading;
using System.Windows.Forms;
using RenreVio;
using RenveNia.SplashScreen;
using RenveNia.ShuttingDown;

namespace RenveNia
{
	/// <summary>
	/// The main window. It owns the menus, the documents, the system configuration, the device
	/// and comms add ins, and starts and shuts them down in the order they depend on each other.
	/// </summary>
	public class CKT_Application : System.Windows.Forms.Form, IKT_Application, IKT_Application_Events
	{
		#region Private Fields
		private MainMenu m_MainMenu = new MainMenu();
		private ToolBar m_ToolBar = new ToolBar();
		private ToolBarButton m_tbSave = new ToolBarButton("Save");
		private StatusBar m_StatusBar = new StatusBar();
		private MenuItem m_miNew = new MenuItem("&New");
		private MenuItem m_miClose = new MenuItem("&Close");
		private MenuItem m_miSave = new MenuItem("&Save");
		private MenuItem m_miSaveAs = new MenuItem("Save &As...");
		private MenuItem m_miRecent = new MenuItem("&Recent Files");
		private MenuItem m_miTools = new MenuItem("&Tools");
		private MenuItem m_miAddDevice = new MenuItem("&Add Device");
		private MenuItem m_miRemoveDevice = new MenuItem("&Remove Device");
		private MenuItem m_miWindow = new MenuItem("&Window");

		private CKT_DocTemplateList m_DocTemplateList;
		/// <summary>
		/// Kept beside m_DocTemplateList so OpenDocument can find a template by file extension;
		/// AddDocumentTemplate and RemoveDocumentTemplate update both.
		/// </summary>
		private ArrayList m_arrDocumentTemplates = new ArrayList();
		private CKT_SystemConfiguration m_SystemConfig;
		private CKT_Documents m_Documents;
		private CKT_GlobalDeviceList m_GlobalDeviceList;
		private CKT_CommsManager m_CommsManager;
		private CKT_AddIns m_AddIns;
		private CKT_RecentFileList m_RecentFileList;
		private CKT_SplashScreen m_Splash;
		/// <summary>
		/// Starts at the default Normal, so OnResize raises the window state event on the first
		/// change away from it.
		/// </summary>
		private FormWindowState m_LastWindowState;

		private event CloseApp m_evOnClose;
		private event ApplicationLoadComplete m_evOnApplicationLoadComplete;
		private event ApplicationWindowStateChange m_evOnApplicationWindowStateChange;
		#endregion

		/// <summary>
		/// Called on this window's thread once the splash screen has gone.
		/// </summary>
		public DelegateSplashThreadFinished m_SplashThreadFinished;

		#region Start and Shutdown

		/// <summary>
		/// The program starts here: it refuses to run at other than 96 dpi, then runs the main
		/// window.
		/// </summary>
		[STAThread]
		static void Main()
		{
			Application.EnableVisualStyles();
			// Graphics.FromHwnd(IntPtr.Zero) gives the whole screen's context, so DpiX is the
			// display setting; it is disposed before the main window runs.
			using (Graphics screen = Graphics.FromHwnd(IntPtr.Zero))
			{
				if (96 != (int)screen.DpiX)
				{
					Application.Run(new CKT_IncorrectDpi());
					return;
				}
			}
			Application.Run(new CKT_Application());
		}

		/// <summary>
		/// Builds the window and starts every part behind the splash screen.
		/// </summary>
		public CKT_Application()
		{
			InitializeComponent();
			// Forces the window handle into being so calls marshalled to this window, such as
			// m_SplashThreadFinished, can reach it before it is shown.
			CreateHandle();
			m_SplashThreadFinished = new DelegateSplashThreadFinished(SplashThreadFinished);

			ManualResetEvent eventStop = new ManualResetEvent(false);
			ManualResetEvent eventStopped = new ManualResetEvent(false);
			ManualResetEvent eventShown = new ManualResetEvent(false);
			// The splash form is created and run on its own STA thread with its own message loop,
			// so it keeps painting while this thread does the slow start-up work.
			Thread splashThread = new Thread(delegate()
			{
				m_Splash = new CKT_SplashScreen(eventStop, eventStopped, this);
				m_Splash.Load += delegate { eventShown.Set(); };
				Application.Run(m_Splash);
			});
			splashThread.SetApartmentState(ApartmentState.STA);
			splashThread.Start();
			// Waits for the splash Load, which also means m_Splash has been assigned; without it
			// SplashText could meet a null or handle-less form.
			eventShown.WaitOne();

			SplashText("Reading the system configuration");
			// The template list is created first, as AddDocumentTemplate and
			// RemoveDocumentTemplate write to it and must not find it null.
			m_DocTemplateList = new CKT_DocTemplateList();
			m_DocTemplateList.Application = this;
			m_DocTemplateList.OnNewDocSelected += new CKT_DocTemplateList.NewDocumentSelected(OnNewDocSelected);
			m_SystemConfig = new CKT_SystemConfiguration();
			m_SystemConfig.InitialiseSystemConfig(this);

			m_Documents = new CKT_Documents();
			m_Documents.theApplication = this;
			m_GlobalDeviceList = new CKT_GlobalDeviceList(this);

			SplashText("Starting communications");
			// GetInstance hands back one shared comms manager; it is started before the add ins
			// load and shut down in OnClosing.
			m_CommsManager = CKT_CommsManager.GetInstance;
			m_CommsManager.theApplication = this;
			m_CommsManager.StartUp();

			SplashText("Loading add ins");
			m_AddIns = new CKT_AddIns();
			m_AddIns.theApplication = this;
			m_AddIns.InitialiseAddIns();

			m_RecentFileList = new CKT_RecentFileList();
			m_RecentFileList.Initialise(this);
			m_RecentFileList.OnNewDocSelected += new NewDocSelected(OnRecentFileSelected);

			// eventStop asks the splash to finish and eventStopped is its answer; only then is
			// Close marshalled to the splash thread and the thread joined, so the constructor
			// returns with no splash thread left.
			eventStop.Set();
			eventStopped.WaitOne();
			m_Splash.Invoke(new MethodInvoker(m_Splash.Close));
			splashThread.Join();
		}

		/// <summary>
		/// Shows a start-up step on the splash screen.
		/// </summary>
		private void SplashText(string Text)
		{
			// m_Splash belongs to the splash thread, so the text is set through Invoke, which
			// blocks until that thread has taken it.
			m_Splash.Invoke(m_Splash.m_UpdateTextDelegate, Text);
		}

		/// <summary>
		/// Start-up has finished: tells the add ins and opens the last file when the user asked
		/// for it.
		/// </summary>
		private void SplashThreadFinished()
		{
			// Listeners hear that loading is complete before the last file is opened.
			if (null != m_evOnApplicationLoadComplete)
			{
				m_evOnApplicationLoadComplete();
			}
			string FileName;
			// The recent list is asked only when UseLastFile is set; GetFileToLoad returning false
			// leaves the window with no document.
			if (m_SystemConfig.UseLastFile && m_RecentFileList.GetFileToLoad(out FileName))
			{
				OpenDocument(FileName);
			}
		}

		/// <summary>
		/// Closes every document first, which the user may cancel, then tells the add ins and
		/// shuts the comms down.
		/// </summary>
		protected override void OnClosing(System.ComponentModel.CancelEventArgs e)
		{
			// The base call raises Closing first, so a listener can cancel before any document is
			// asked to close.
			base.OnClosing(e);
			// CloseAll returning false keeps the window open, and then neither the close listeners
			// nor the comms shutdown run.
			if (!e.Cancel && !m_Documents.CloseAll())
			{
				e.Cancel = true;
			}
			if (!e.Cancel)
			{
				if (null != m_evOnClose)
				{
					m_evOnClose();
				}
				m_CommsManager.Shutdown();
			}
		}

		/// <summary>
		/// Reports a problem met while loading an add in; start-up goes on.
		/// </summary>
		public void LoadingError(string Message)
		{
			m_StatusBar.Text = Message;
			// Logged as a warning, so it is kept when the configured logging level is 3 or more.
			CKT_ErrorObject.AddError(KT_ErrorSeverity.ID_WARNING, Message, "Loading Add Ins");
		}

		#endregion

		#region Menus

		/// <summary>
		/// Close, Save, Save As, Add Device, Remove Device and the save button start disabled; New,
		/// Recent Files and Window get no handler here and reach others through GetMenuItem. Both
		/// Resize and Move call OnResize so the active document follows the window.
		/// </summary>
		private void InitializeComponent()
		{
			MenuItem miFile = new MenuItem("&File");
			miFile.MenuItems.Add(new MenuItem("New &Document...", new EventHandler(OnFileNew)));
			miFile.MenuItems.Add(m_miNew);
			miFile.MenuItems.Add(new MenuItem("&Open...", new EventHandler(OnFileOpen)));
			miFile.MenuItems.Add(m_miClose);
			miFile.MenuItems.Add(m_miSave);
			miFile.MenuItems.Add(m_miSaveAs);
			miFile.MenuItems.Add("-");
			miFile.MenuItems.Add(m_miRecent);
			miFile.MenuItems.Add("-");
			miFile.MenuItems.Add(new MenuItem("E&xit", new EventHandler(OnFileExit)));
			m_miClose.Click += new EventHandler(OnFileClose);
			m_miSave.Click += new EventHandler(OnFileSave);
			m_miSaveAs.Click += new EventHandler(OnFileSaveAs);
			m_miClose.Enabled = m_miSave.Enabled = m_miSaveAs.Enabled = m_miAddDevice.Enabled = m_miRemoveDevice.Enabled = false;

			m_miTools.MenuItems.Add(m_miAddDevice);
			m_miTools.MenuItems.Add(m_miRemoveDevice);
			m_miTools.MenuItems.Add("-");
			m_miTools.MenuItems.Add(new MenuItem("&System Configuration...", new EventHandler(OnToolsSystemConfiguration)));

			MenuItem miHelp = new MenuItem("&Help");
			miHelp.MenuItems.Add(new MenuItem("&About...", new EventHandler(OnHelpAbout)));

			m_MainMenu.MenuItems.AddRange(new MenuItem[] { miFile, m_miTools, m_miWindow, miHelp });
			Menu = m_MainMenu;

			m_tbSave.Enabled = false;
			m_ToolBar.Buttons.Add(m_tbSave);
			m_ToolBar.ButtonClick += new ToolBarButtonClickEventHandler(OnToolBarClick);
			m_StatusBar.Text = "Ready";
			Controls.Add(m_ToolBar);
			Controls.Add(m_StatusBar);

			Text = "RenveNia";
			ClientSize = new Size(800, 560);
			StartPosition = FormStartPosition.CenterScreen;
			Resize += new EventHandler(OnResize);
			Move += new EventHandler(OnResize);
		}

		private void OnFileNew(object sender, EventArgs e)
		{
			// The dialog reports a choice through OnNewDocSelected, wired in the constructor, not
			// through its result.
			m_DocTemplateList.ShowDialog(this);
		}

		/// <summary>
		/// A template was chosen from the dialog or the New menu.
		/// </summary>
		private void OnNewDocSelected()
		{
			CKT_DocumentTemplate Template;
			if (m_DocTemplateList.GetDocumentTemplate(out Template))
			{
				// An empty file name makes CreateDocument skip LoadFile, giving a new, unnamed
				// document.
				CreateDocument(Template.ClassID, "");
			}
		}

		private void OnFileOpen(object sender, EventArgs e)
		{
			using (OpenFileDialog dialog = new OpenFileDialog())
			{
				// Filter from the template list and start folder from the system configuration,
				// the same pair GetNewDocumentFileName uses.
				dialog.Filter = m_DocTemplateList.FileFilter;
				dialog.InitialDirectory = m_SystemConfig.FilePath;
				if (DialogResult.OK == dialog.ShowDialog(this))
				{
					OpenDocument(dialog.FileName);
				}
			}
		}

		private void OnRecentFileSelected()
		{
			string FileName;
			if (m_RecentFileList.GetFileToLoad(out FileName))
			{
				OpenDocument(FileName);
			}
		}

		private void OnFileClose(object sender, EventArgs e)
		{
			m_Documents.CloseActiveDocument();
		}

		private void OnFileSave(object sender, EventArgs e)
		{
			if (null != ActiveDocument)
			{
				ActiveDocument.SaveFile();
			}
		}

		private void OnFileSaveAs(object sender, EventArgs e)
		{
			string FileName = "";
			// The null check comes first, so no dialog appears when no document is open; the
			// document is saved only when the user picks a name.
			if (null != ActiveDocument && GetNewDocumentFileName(ref FileName))
			{
				m_Documents.SaveActiveDoc(FileName);
			}
		}

		private void OnFileExit(object sender, EventArgs e)
		{
			Close();
		}

		private void OnToolBarClick(object sender, ToolBarButtonClickEventArgs e)
		{
			// Save is the only button this handler acts on.
			if (e.Button == m_tbSave)
			{
				OnFileSave(sender, e);
			}
		}

		private void OnToolsSystemConfiguration(object sender, EventArgs e)
		{
			m_SystemConfig.ShowDialog(this);
		}

		private void OnHelpAbout(object sender, EventArgs e)
		{
			using (CKT_AboutBox about = new CKT_AboutBox())
			{
				about.Application = this;
				about.ShowDialog(this);
			}
		}

		/// <summary>
		/// Documents are windows of their own: the active one is kept over this window's
		/// client area, between the toolbar and the status bar.
		/// </summary>
		private void PlaceDocument()
		{
			// The guard lets this run before the constructor has made m_Documents and while no
			// document is open.
			if (null != m_Documents && null != ActiveDocument)
			{
				// Example: an 800 by 560 client area with the toolbar ending at 28 and the status
				// bar starting at 538 gives a rectangle at 0,28 of 800 by 510. It is turned into
				// screen coordinates because the document is a top-level form whose Bounds are on
				// the screen.
				Rectangle area = new Rectangle(0, m_ToolBar.Bottom, ClientSize.Width, m_StatusBar.Top - m_ToolBar.Bottom);
				((Form)ActiveDocument).Bounds = RectangleToScreen(area);
			}
		}

		private void OnResize(object sender, EventArgs e)
		{
			PlaceDocument();
			// The event fires only on a change of state, not on every move or resize.
			if (m_LastWindowState != WindowState)
			{
				m_LastWindowState = WindowState;
				if (null != m_evOnApplicationWindowStateChange)
				{
					m_evOnApplicationWindowStateChange(WindowState);
				}
			}
		}

		#endregion

		#region Documents

		/// <summary>
		/// Opens a document file with the class of the template for its extension.
		/// </summary>
		public IKT_Document OpenDocument(string FileName)
		{
			string ClassID = "";
			// The first template's ClassID is taken as a fallback, and each later template whose
			// extension matches, ignoring case, replaces it, so the last match wins. Example:
			// templates for .abc then .xyz and file plant.XYZ give the .xyz class; plant.txt gets
			// the .abc class. Path.GetExtension keeps the dot, so FileExtension must hold it too.
			// With no templates ClassID stays empty.
			foreach (IKT_DocumentTemplate Template in m_arrDocumentTemplates)
			{
				if (0 == ClassID.Length || 0 == string.Compare(Template.FileExtension, Path.GetExtension(FileName), true))
				{
					ClassID = Template.ClassID;
				}
			}
			return CreateDocument(ClassID, FileName);
		}

		/// <summary>
		/// Creates a document of the class ClassID names, loading it from FileName unless that
		/// is empty.
		/// </summary>
		private IKT_Document CreateDocument(string ClassID, string FileName)
		{
			IKT_Document Document = null;
			try
			{
				// The type is found from ClassID and created by its default constructor; a failure
				// here or in any later step is logged by the catch below.
				Document = (IKT_Document)Activator.CreateInstance(CKT_StaticFunctions.GetTypeFromProgID(ClassID));
				// DocumentName is set before Add and LoadFile, so the document carries its file
				// name while it loads.
				Document.DocumentName = FileName;
				m_Documents.Add(Document);
				((IKT_Document_Events)Document).OnDocumentClose += new DocumentClose(OnDocumentClose);
				if (0 != FileName.Length)
				{
					Document.LoadFile();
				}
				// OnPostCreation runs after any load and before the form is shown and placed.
				Document.OnPostCreation();
				((Form)Document).Show();
				PlaceDocument();
			}
			catch (Exception ex)
			{
				// Logged at exception severity; the method then returns whatever Document holds,
				// null when creation itself failed.
				CKT_ErrorObject.AddError(KT_ErrorSeverity.ID_EXCEPTION, ex.Message, "Creating Document", "CreateDocument", "RenveNia");
			}
			return Document;
		}

		/// <summary>
		/// The document is closing for good, so this unsubscribes from it.
		/// </summary>
		private void OnDocumentClose(IKT_Document ClosingForm)
		{
			((IKT_Document_Events)ClosingForm).OnDocumentClose -= new DocumentClose(OnDocumentClose);
			// With the subscription from CreateDocument removed, the title goes back to the plain
			// application name.
			Text = "RenveNia";
		}

		#endregion

		#region IKT_Application Members

		public StatusBar theStatusBar
		{
			get { return m_StatusBar; }
		}

		public MainMenu theMainMenu
		{
			get { return m_MainMenu; }
		}

		public ToolBar theToolbar
		{
			get { return m_ToolBar; }
		}

		public void AddDocumentTemplate(IKT_DocumentTemplate NewTemplate)
		{
			m_arrDocumentTemplates.Add(NewTemplate);
			// Both lists are kept in step: one feeds the New dialog and the file filters, the
			// other OpenDocument's extension lookup.
			m_DocTemplateList.AddDocumentTemplate(NewTemplate);
		}

		public void RemoveDocumentTemplate(IKT_DocumentTemplate Template)
		{
			m_arrDocumentTemplates.Remove(Template);
			m_DocTemplateList.RemoveTemplate(Template);
		}

		public IKT_CommsManager CommsManager
		{
			get { return m_CommsManager; }
		}

		public IKT_SystemConfig SystemConfig
		{
			get { return m_SystemConfig; }
		}

		public void UpdateRecentFileList(string FileName)
		{
			m_RecentFileList.UpdateRecentFileList(FileName);
		}

		/// <summary>
		/// Asks the user where to save a document; false when the user cancels.
		/// </summary>
		public bool GetNewDocumentFileName(ref string FileName)
		{
			using (SaveFileDialog dialog = new SaveFileDialog())
			{
				dialog.Filter = m_DocTemplateList.FileFilter;
				dialog.InitialDirectory = m_SystemConfig.FilePath;
				// Cancel leaves FileName as the caller passed it.
				if (DialogResult.OK != dialog.ShowDialog(this))
				{
					return false;
				}
				FileName = dialog.FileName;
				return true;
			}
		}

		public IKT_Document ActiveDocument
		{
			// The active document is held by CKT_Documents; this only forwards to it.
			get { return m_Documents.ActiveDocument; }
			set { m_Documents.ActiveDocument = value; }
		}

		public bool GetMenuItem(KT_AppMenuItem MenuItemID, out MenuItem theMenuItem)
		{
			switch (MenuItemID)
			{
				case KT_AppMenuItem.NewFile: theMenuItem = m_miNew; break;
				case KT_AppMenuItem.ID_FILE_CLOSE: theMenuItem = m_miClose; break;
				case KT_AppMenuItem.ID_FILE_SAVE: theMenuItem = m_miSave; break;
				case KT_AppMenuItem.ID_FILE_SAVEAS: theMenuItem = m_miSaveAs; break;
				case KT_AppMenuItem.FILE_RECENT: theMenuItem = m_miRecent; break;
				case KT_AppMenuItem.ID_TOOLS: theMenuItem = m_miTools; break;
				// KT_AppMenuItem.InsertDevices has the same value as ID_TOOLS_ADD_DEVICE, so it
				// also lands here.
				case KT_AppMenuItem.ID_TOOLS_ADD_DEVICE: theMenuItem = m_miAddDevice; break;
				case KT_AppMenuItem.ID_TOOLS_REMOVE_DEVICE: theMenuItem = m_miRemoveDevice; break;
				case KT_AppMenuItem.ID_WINDOW: theMenuItem = m_miWindow; break;
				// Any other value gives null and false.
				default: theMenuItem = null; break;
			}
			return null != theMenuItem;
		}

		public bool GetToolbarItem(KT_AppToolbarItem ToolbarItemID, out ToolBarButton theToolbarButton)
		{
			// ID_SAVE is the only button handed out; any other value gives null and false.
			theToolbarButton = (KT_AppToolbarItem.ID_SAVE == ToolbarItemID) ? m_tbSave : null;
			return null != theToolbarButton;
		}

		public IKT_GlobalDeviceList GlobalDeviceList
		{
			get { return m_GlobalDeviceList; }
		}

		/// <summary>
		/// The exe's folder, ending in a separator, as callers append file names to it.
		/// </summary>
		public string ApplicationDirectory
		{
			// Built from the exe's location, so it does not depend on the working directory.
			get { return Path.GetDirectoryName(typeof(CKT_Application).Assembly.Location) + Path.DirectorySeparatorChar; }
		}

		public string ApplicationName
		{
			// Taken from the exe's file name, so renaming the exe changes it.
			get { return Path.GetFileNameWithoutExtension(typeof(CKT_Application).Assembly.Location); }
		}

		public ArrayList InstalledFileVersionInfos
		{
			get { return m_AddIns.FileVersionInfos; }
		}

		/// <summary>
		/// The device add ins, also asked to name the units the comms manager finds.
		/// </summary>
		public CKT_AddIns AddIns
		{
			get { return m_AddIns; }
		}

		#endregion

		#region IKT_Application_Events Members

		public event CloseApp OnClose
		{
			// The public events wrap private ones so only this class raises them, and each raise
			// checks for no listeners first.
			add { m_evOnClose += value; }
			remove { m_evOnClose -= value; }
		}

		public event ApplicationLoadComplete OnApplicationLoadComplete
		{
			add { m_evOnApplicationLoadComplete += value; }
			remove { m_evOnApplicationLoadComplete -= value; }
		}

		public event ApplicationWindowStateChange OnApplicationWindowStateChange
		{
			add { m_evOnApplicationWindowStateChange += value; }
			remove { m_evOnApplicationWindowStateChange -= value; }
		}

		#endregion
	}
}
