/*
 * Manages a set of virtual communications ports and the routing of audio units to them, shown as a
 * configuration page with a port grid, a device grid and an assignment combo box. One lazily
 * created instance holds the live port list, the device wrappers built from the active document's
 * port configurations, and the device types registered by callers. The host application must be
 * set through theApplication before StartUp, because that setter hooks the system config's page
 * load, OK and Cancel events; StartUp then loads ports from the XML file in the application
 * directory, and Shutdown saves them back there. Within one config session, added and deleted
 * ports are kept in side lists so Cancel can undo them, while OK writes the device assignments
 * back to the document.
 */
using RenreVio;
using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using System.Xml;
using RenreVio.Comms;
using RenveNia.CommsManager;

namespace RenveNia
{
    /// <summary>
    /// The constructor is private, so the only way to get an instance is the static GetInstance
    /// property; the page itself implements the manager, set-up, event, port and validation
    /// interfaces.
    /// </summary>
    public class CKT_CommsManager : CKT_ConfigPageBase, IKT_CommsManager2, IKT_CommsManagerSetUp2, IKT_CommsManager_Events, IKT_CommsManagerPort, IKT_CommsManagerSerialValidation, IKT_CommsManagerEthernetValidation
    {
        #region Private Vars

        /// <summary>
        /// Written as the "Ver" attribute by SavePorts; LoadCommsManager rejects any file whose
        /// version is greater than this value, so raising it makes older builds refuse newer files.
        /// </summary>
        private const Int32 m_ClassVersion = 1;
        /// <summary>
        /// Joined to ApplicationDirectory by plain string concatenation in StartUp and Shutdown, so
        /// any path separator has to come from the directory string itself.
        /// </summary>
        private const String m_sFILENAME = "ElgarComms.XML";
        /// <summary>
        /// Backing delegate for OnClose; Shutdown raises it as its last step.
        /// </summary>
        private CloseCommsManager m_evOnClose;
        /// <summary>
        /// Backing delegate for OnSetAllDevicesOffline; the Import handler raises it before showing
        /// the open-file dialog, so devices go offline even if the user then cancels the dialog.
        /// </summary>
        private SetAllDevicesOffline m_evOnSetAllDevicesOffline;
        /// <summary>
        /// Child node "Routing" whose Tag points back at this page; it sits under
        /// m_tnCommsManagerTopNode.
        /// </summary>
        private TreeNode m_tnCommsManagerNode;
        /// <summary>
        /// Top-level node handed to the system config with AddPropertyNode and removed again with
        /// RemovePropertyNode.
        /// </summary>
        private TreeNode m_tnCommsManagerTopNode;

        /// <summary>
        /// Single shared instance created on first use of GetInstance.
        /// </summary>
        private static CKT_CommsManager instance;

        #endregion

        #region Designer Stuff

        private Button m_btAddPort;
        private Button m_btEditPort;
        private Button m_btDeletePort;
        /// <summary>
        /// The live list of CKT_Port objects; it is bound to the port grid, serialized by SavePorts
        /// and rebuilt by LoadCommsManager, and Ports returns this same list object.
        /// </summary>
        private ArrayList m_arrSystemPorts;
        /// <summary>
        /// Registered device types; the same list object is handed to every new CKT_Port through
        /// CommsDeviceTypes, so later registrations are seen by existing ports too.
        /// </summary>
        private ArrayList m_arrCommsDeviceTypes;
        /// <summary>
        /// Ports added during the current config session; Cancel removes and disposes them, while
        /// OK only clears this list and keeps the ports.
        /// </summary>
        private ArrayList m_arrAddedPorts;
        /// <summary>
        /// Ports deleted during the current config session; Cancel puts them back into
        /// m_arrSystemPorts, while OK disposes them.
        /// </summary>
        private ArrayList m_arrDeletedPorts;
        private Button m_btImport;
        private Button m_btExport;
        private SaveFileDialog m_saveFileDialog;
        private OpenFileDialog m_openFileDialog;
        private Label lbl_CommList;
        private Label lbl_Routes;
        private CKTCommsManagerGrid m_dgPortList;
        private CKT_CommsManagerGridColumn m_gcPortName;
        private CKT_CommsManagerGridColumn m_gcPortType;
        private CKT_CommsManagerGridColumn m_gcPortSettings;
        private System.Windows.Forms.CurrencyManager m_cmPort;
        /// <summary>
        /// Width the port Settings column gets when the port grid shows no vertical scroll bar;
        /// computed once in InitialiseDataGrids and applied by CheckPortScrolling.
        /// </summary>
        private Int32 m_iDGWidth_NoScrollbar;
        /// <summary>
        /// Same as m_iDGWidth_NoScrollbar but reduced by the system vertical scroll bar width.
        /// </summary>
        private Int32 m_iDGWidth_Scrollbar;
        private CKTCommsManagerGrid m_dgDeviceList;
        private CKT_CommsManagerGridColumn m_gcDeviceAddress;
        private CKT_CommsManagerGridColumn m_gcDeviceName;
        private CKT_CommsManagerGridColumn m_gcDeviceType;
        private CKT_CommsManagerGridColumn m_gcAssignedPortName;
        private CKT_CommsManagerGridColumn m_gcValidDevice;
        private System.Windows.Forms.CurrencyManager m_cmDevice;
        /// <summary>
        /// Width the Assigned Port column gets when the device grid has no vertical scroll bar;
        /// applied by CheckDeviceListScrolling.
        /// </summary>
        private Int32 m_iDGDeviceWidth_NoScrollbar;
        /// <summary>
        /// Assigned Port column width when the device grid shows a vertical scroll bar.
        /// </summary>
        private Int32 m_iDGDeviceWidth_Scrollbar;
        private ComboBox m_cbAssign;
        private Button btFindDevices;
        private Label m_lblAssignedto;

        #endregion

        /// <summary>
        /// Creates the page on first access and returns the same object afterwards; the constructor
        /// runs InitializeComponent, so the first access has to happen where creating controls is
        /// allowed.
        /// </summary>
        public static CKT_CommsManager GetInstance
        {
            get
            {
                if (instance == null)
                {
                    instance = new CKT_CommsManager();
                }
                return instance;
            }
        }

        #region Private Interface Variables

        private IKT_Application m_appTheApp = null;
        private IKT_SystemConfig m_SysConfig = null;
        private CKT_CommsAddins m_CommsAddIns = null;
        /// <summary>
        /// Row index of the device last handled by m_dgDeviceList_Click; that handler skips
        /// rebuilding the combo when the same row is clicked again, and OnPageLoad resets it to -1
        /// so the first click of a session always rebuilds.
        /// </summary>
        private Int32 m_DeviceListLastSelected = -1;

        #endregion

        #region Private member variables

        private ArrayList m_arrDeviceList = null;
        private CKT_COMPortEnumerator m_ComPortEnumerator = null;
        private RenreVio.Comms.CKT_EthernetPortEnumerator m_EthernetPortEnumerator = null;
        /// <summary>
        /// Port names found by GetEthernetPortNames; it is cleared and then filled by the add-in
        /// detectors, which receive it by reference.
        /// </summary>
        private Hashtable m_PortNames = new Hashtable();

        #endregion

        /// <summary>
        /// Set while m_cbAssign_SelectedIndexChanged rebuilds the combo itself, so the selection
        /// changes that rebuild causes are ignored instead of re-entering the handler.
        /// </summary>
        private Boolean m_bRePopulatingList = false;

        /// <summary>
        /// Order matters here: InitializeComponent creates the grids and the tool tips, and the
        /// port and device lists must exist before InitialiseDataGrids, which takes their type name
        /// for the table styles and binds currency managers to them.
        /// </summary>
        private CKT_CommsManager() // constructor 
        {
            //
            // Required for Windows Form Designer support
            //
            InitializeComponent();
            m_arrSystemPorts = new ArrayList();
            m_arrDeviceList = new ArrayList();
            m_arrCommsDeviceTypes = new ArrayList();

            // User painting with double buffering removes flicker while the grids are rebound and
            // redrawn.
            SetStyle(ControlStyles.AllPaintingInWmPaint | ControlStyles.UserPaint |
                ControlStyles.DoubleBuffer, true);

            m_CommsAddIns = new CKT_CommsAddins();

            m_tnCommsManagerTopNode = new TreeNode("Communications");
            m_tnCommsManagerNode = new TreeNode("Routing");
            // The Tag gives whoever receives the tree node a reference back to this page.
            m_tnCommsManagerNode.Tag = this;
            m_tnCommsManagerTopNode.Nodes.Add(m_tnCommsManagerNode);

            // populate the property sheet
            InitialiseDataGrids();

            // create the temp lists
            m_arrAddedPorts = new ArrayList();
            m_arrDeletedPorts = new ArrayList();
            // create the COM port to Device Type enumerator object
            m_ComPortEnumerator = new CKT_COMPortEnumerator(this);
            // Fills the COM port list at construction, so it is ready before any port dialog or
            // device search asks for free ports.
            m_ComPortEnumerator.GetComPortList();

            m_EthernetPortEnumerator = new CKT_EthernetPortEnumerator(this);
        }


        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(Boolean disposing)
        {
            // Free managed temp resources
            if (m_arrAddedPorts != null)
            {
                // The loop counter is never incremented: each pass disposes the port at index 0
                // and removes it, so the loop ends when the list is empty.
                if (m_arrAddedPorts.Count > 0)
                    for (var i = 0; i < m_arrAddedPorts.Count; )
                    {
                        ((CKT_Port)m_arrAddedPorts[0]).Dispose();
                        m_arrAddedPorts.RemoveAt(0);
                    }
                // Clear, TrimToSize and nulling drop the list storage, so later code sees null and
                // skips this block.
                m_arrAddedPorts.Clear();
                m_arrAddedPorts.TrimToSize();
                m_arrAddedPorts = null;
            }
            if (m_arrDeletedPorts != null)
            {
                // Deleted ports are disposed here as well, since only OK or Dispose ever release
                // them.
                if (m_arrDeletedPorts.Count > 0)
                    for (var i = 0; i < m_arrDeletedPorts.Count; )
                    {
                        ((CKT_Port)m_arrDeletedPorts[0]).Dispose();
                        m_arrDeletedPorts.RemoveAt(0);
                    }
                m_arrDeletedPorts.Clear();
                m_arrDeletedPorts.TrimToSize();
                m_arrDeletedPorts = null;
            }
            // Free Managed Memory Resources
            if (m_arrCommsDeviceTypes != null)
            {
                m_arrCommsDeviceTypes.Clear();
                m_arrCommsDeviceTypes.TrimToSize();
                m_arrCommsDeviceTypes = null;
            }
            if (m_arrSystemPorts != null)
            {
                // System ports are disposed and removed one at a time from the front, in the same
                // way as the session lists above.
                if (m_arrSystemPorts.Count > 0)
                    for (var i = 0; i < m_arrSystemPorts.Count; )
                    {
                        ((CKT_Port)m_arrSystemPorts[0]).Dispose();
                        m_arrSystemPorts.RemoveAt(0);
                    }
                m_arrSystemPorts.Clear();
                m_arrSystemPorts.TrimToSize();
                m_arrSystemPorts = null;
            }
            // These only drop the references; the add-ins, system config and application objects
            // are not disposed by this page.
            if (m_CommsAddIns != null) m_CommsAddIns = null;
            if (m_SysConfig != null) m_SysConfig = null;
            if (m_appTheApp != null) m_appTheApp = null;

            // The column styles are disposed one by one and nulled; the checks make a second
            // Dispose call skip them.
            if (m_gcPortName != null)
            {
                m_gcPortName.Dispose();
                m_gcPortName = null;
            }
            if (m_gcPortType != null)
            {
                m_gcPortType.Dispose();
                m_gcPortType = null;
            }
            if (m_gcPortSettings != null)
            {
                m_gcPortSettings.Dispose();
                m_gcPortSettings = null;
            }
            if (m_gcDeviceName != null)
            {
                m_gcDeviceName.Dispose();
                m_gcDeviceName = null;
            }
            if (m_gcDeviceAddress != null)
            {
                m_gcDeviceAddress.Dispose();
                m_gcDeviceAddress = null;
            }
            if (m_gcDeviceType != null)
            {
                m_gcDeviceType.Dispose();
                m_gcDeviceType = null;
            }
            if (m_gcAssignedPortName != null)
            {
                m_gcAssignedPortName.Dispose();
                m_gcAssignedPortName = null;
            }
            if (m_gcValidDevice != null)
            {
                m_gcValidDevice.Dispose();
                m_gcValidDevice = null;
            }
            // The base control is disposed after the page's own resources, and finalization is
            // then suppressed for the object.
            base.Dispose(disposing);
            // tell the GC this object does not require finalization
            GC.SuppressFinalize(this);
        }

        #region Designer

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.SuspendLayout();
            this.m_btAddPort = new System.Windows.Forms.Button();
            this.m_btEditPort = new System.Windows.Forms.Button();
            this.m_btDeletePort = new System.Windows.Forms.Button();
            this.m_btAddPort.Location = new System.Drawing.Point(456, 32);
            this.m_btAddPort.Name = "m_btAddPort";
            this.m_btAddPort.Size = new System.Drawing.Size(112, 23);
            this.m_btAddPort.TabIndex = 1;
            this.m_btAddPort.Text = "Add Port";
            this.m_ToolTips.SetToolTip(
                this.m_btAddPort,
                "Add a Virtual Communications Port to the System");
            this.m_btAddPort.Click += new System.EventHandler(this.m_btAddPort_Click);
            this.m_btEditPort.Enabled = false;
            this.m_btEditPort.Location = new System.Drawing.Point(456, 56);
            this.m_btEditPort.Name = "m_btEditPort";
            this.m_btEditPort.Size = new System.Drawing.Size(112, 23);
            this.m_btEditPort.TabIndex = 2;
            this.m_btEditPort.Text = "Edit Port";
            this.m_ToolTips.SetToolTip(
                this.m_btEditPort,
                "Edit the selected Virtual Communiations Port ");
            this.m_btEditPort.Click += new System.EventHandler(this.m_btEditPort_Click);
            this.m_btDeletePort.Location = new System.Drawing.Point(456, 80);
            this.m_btDeletePort.Name = "m_btDeletePort";
            this.m_btDeletePort.Size = new System.Drawing.Size(112, 23);
            this.m_btDeletePort.TabIndex = 3;
            this.m_btDeletePort.Text = "Delete Port";
            this.m_ToolTips.SetToolTip(
                this.m_btDeletePort,
                "Delete a Virtual Communications Port from the System");
            this.m_btDeletePort.Click += new System.EventHandler(this.m_btDeletePort_Click);
            this.m_btImport = new System.Windows.Forms.Button();
            this.m_btImport.Location = new System.Drawing.Point(456, 128);
            this.m_btImport.Name = "m_btImport";
            this.m_btImport.Size = new System.Drawing.Size(112, 23);
            this.m_btImport.TabIndex = 7;
            this.m_btImport.Text = "Import";
            this.m_ToolTips.SetToolTip(
                this.m_btImport,
                "Import Port Settings");
            this.m_btImport.Click += new System.EventHandler(this.m_btImport_Click);
            this.m_btExport = new System.Windows.Forms.Button();
            this.m_btExport.Location = new System.Drawing.Point(456, 152);
            this.m_btExport.Name = "m_btExport";
            this.m_btExport.Size = new System.Drawing.Size(112, 23);
            this.m_btExport.TabIndex = 8;
            this.m_btExport.Text = "Export";
            this.m_ToolTips.SetToolTip(
                this.m_btExport,
                "Export the Port Settings");
            this.m_btExport.Click += new System.EventHandler(this.m_btExport_Click);
            this.m_openFileDialog = new System.Windows.Forms.OpenFileDialog();
            this.m_openFileDialog.DefaultExt = "PRT";
            this.m_openFileDialog.Filter = "Elgar Port Configuration (*.PRT)| *.PRT";
            this.m_openFileDialog.Title = "Import Port Configurations";
            this.m_saveFileDialog = new System.Windows.Forms.SaveFileDialog();
            this.m_saveFileDialog.DefaultExt = "PRT";
            this.m_saveFileDialog.Filter = "Elgar Port Configuration (*.PRT)| *.PRT";
            this.m_saveFileDialog.Title = "Export  Port Configurations";
            this.lbl_CommList = new System.Windows.Forms.Label();
            this.lbl_CommList.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lbl_CommList.Location = new System.Drawing.Point(3, 8);
            this.lbl_CommList.Name = "lbl_CommList";
            this.lbl_CommList.Size = new System.Drawing.Size(344, 23);
            this.lbl_CommList.TabIndex = 10;
            this.lbl_CommList.Text = "Virtual Communications Ports:";
            this.lbl_CommList.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.lbl_Routes = new System.Windows.Forms.Label();
            this.lbl_Routes.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lbl_Routes.Location = new System.Drawing.Point(3, 246);
            this.lbl_Routes.Name = "lbl_Routes";
            this.lbl_Routes.Size = new System.Drawing.Size(176, 23);
            this.lbl_Routes.TabIndex = 11;
            this.lbl_Routes.Text = "Audio Units:";
            this.lbl_Routes.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.m_cbAssign = new System.Windows.Forms.ComboBox();
            this.m_cbAssign.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.m_cbAssign.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.m_cbAssign.Location = new System.Drawing.Point(336, 506);
            this.m_cbAssign.Name = "m_cbAssign";
            this.m_cbAssign.Size = new System.Drawing.Size(240, 28);
            this.m_cbAssign.TabIndex = 12;
            this.m_cbAssign.Click += new System.EventHandler(this.m_cbAssign_Click);
            this.m_cbAssign.SelectedIndexChanged += new System.EventHandler(this.m_cbAssign_SelectedIndexChanged);
            this.m_dgPortList = new RenveNia.CommsManager.CKTCommsManagerGrid();
            ((System.ComponentModel.ISupportInitialize)(this.m_dgPortList)).BeginInit();
            this.m_dgPortList.AllowSorting = false;
            this.m_dgPortList.BackgroundColor = System.Drawing.Color.White;
            this.m_dgPortList.CaptionVisible = false;
            this.m_dgPortList.DataMember = "";
            this.m_dgPortList.GridLineColor = System.Drawing.Color.White;
            this.m_dgPortList.GridLineStyle = System.Windows.Forms.DataGridLineStyle.None;
            this.m_dgPortList.HeaderForeColor = System.Drawing.SystemColors.ControlText;
            this.m_dgPortList.Location = new System.Drawing.Point(2, 32);
            this.m_dgPortList.Name = "m_dgPortList";
            this.m_dgPortList.ParentRowsBackColor = System.Drawing.Color.White;
            this.m_dgPortList.PreferredColumnWidth = 120;
            this.m_dgPortList.PreferredRowHeight = 14;
            this.m_dgPortList.RowHeadersVisible = false;
            this.m_dgPortList.RowHeaderWidth = 0;
            this.m_dgPortList.Size = new System.Drawing.Size(446, 208);
            this.m_dgPortList.TabIndex = 13;
            this.m_ToolTips.SetToolTip(
                this.m_dgPortList,
                "Port Configuration List.  The Physical assignable ports on this machine");
            this.m_dgPortList.Click += new System.EventHandler(this.m_dgPortList_Click);
            this.m_dgDeviceList = new RenveNia.CommsManager.CKTCommsManagerGrid();
            ((System.ComponentModel.ISupportInitialize)(this.m_dgDeviceList)).BeginInit();
            this.m_dgDeviceList.BackgroundColor = System.Drawing.Color.White;
            this.m_dgDeviceList.CaptionVisible = false;
            this.m_dgDeviceList.DataMember = "";
            this.m_dgDeviceList.GridLineColor = System.Drawing.SystemColors.Window;
            this.m_dgDeviceList.HeaderForeColor = System.Drawing.SystemColors.ControlText;
            this.m_dgDeviceList.Location = new System.Drawing.Point(2, 272);
            this.m_dgDeviceList.Name = "m_dgDeviceList";
            this.m_dgDeviceList.PreferredRowHeight = 14;
            this.m_dgDeviceList.RowHeadersVisible = false;
            this.m_dgDeviceList.Size = new System.Drawing.Size(570, 232);
            this.m_dgDeviceList.TabIndex = 14;
            this.m_ToolTips.SetToolTip(
                this.m_dgDeviceList,
                "List of Devices and their Port Type");
            this.m_dgDeviceList.Click += new System.EventHandler(this.m_dgDeviceList_Click);
            this.btFindDevices = new System.Windows.Forms.Button();
            this.btFindDevices.Location = new System.Drawing.Point(456, 216);
            this.btFindDevices.Name = "btFindDevices";
            this.btFindDevices.Size = new System.Drawing.Size(112, 23);
            this.btFindDevices.TabIndex = 16;
            this.btFindDevices.Text = "Detect Devices";
            this.m_ToolTips.SetToolTip(
                this.btFindDevices,
                "Find newly attached serial and ethernet devices and find audio units attached to the Ethernet devices");
            this.btFindDevices.Click += new System.EventHandler(this.btFindDevices_Click);
            this.m_lblAssignedto = new System.Windows.Forms.Label();
            this.m_lblAssignedto.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.m_lblAssignedto.Location = new System.Drawing.Point(160, 506);
            this.m_lblAssignedto.Name = "m_lblAssignedto";
            this.m_lblAssignedto.Size = new System.Drawing.Size(168, 23);
            this.m_lblAssignedto.TabIndex = 20;
            this.m_lblAssignedto.Text = "Assign to Virtual Port:";
            this.m_lblAssignedto.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;

            // CKT_CommsManager
            //
            this.Controls.Add(this.m_lblAssignedto);
            this.Controls.Add(this.btFindDevices);
            this.Controls.Add(this.m_dgDeviceList);
            this.Controls.Add(this.m_dgPortList);
            this.Controls.Add(this.m_cbAssign);
            this.Controls.Add(this.lbl_Routes);
            this.Controls.Add(this.lbl_CommList);
            this.Controls.Add(this.m_btExport);
            this.Controls.Add(this.m_btImport);
            this.Controls.Add(this.m_btDeletePort);
            this.Controls.Add(this.m_btEditPort);
            this.Controls.Add(this.m_btAddPort);
            this.Font = new System.Drawing.Font("Microsoft Sans Serif", 8F);
            this.Name = "CKT_CommsManager";
            this.Load += new System.EventHandler(this.CKT_CommsManager_Load);

            ((System.ComponentModel.ISupportInitialize)(this.m_dgPortList)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_dgDeviceList)).EndInit();
            this.ResumeLayout(false);
        }

        #endregion

        #region Paging

        /// <summary>
        /// On first display the lists are refreshed, then row 0 of each grid is selected and its
        /// click handler is called directly, so the Edit/Delete buttons and the assignment combo
        /// match that row.
        /// </summary>
        private void CKT_CommsManager_Load(object sender, System.EventArgs e)
        {
            System.Windows.Forms.Cursor current = System.Windows.Forms.Cursor.Current;
            try
            {
                System.Windows.Forms.Cursor.Current = System.Windows.Forms.Cursors.WaitCursor;
                System.Windows.Forms.Cursor.Hide();
                System.Windows.Forms.Cursor.Show();
                this.UpdateButtonsAndLists();
                // The binding count check keeps a selection from being set on an empty or unbound
                // grid; with zero rows, row 0 does not exist.
                if (((this.m_dgPortList.DataSource != null) && (this.m_dgPortList.BindingContext[this.m_dgPortList.DataSource, this.m_dgPortList.DataMember].Count > 0)))
                {
                    this.m_dgPortList.CurrentRowIndex = 0;
                    this.m_dgPortList.Select(0);
                    this.m_dgPortList.Invalidate();
                    this.m_dgPortList_Click(null, null);
                }
                if (((this.m_dgDeviceList.DataSource != null) && (this.m_dgDeviceList.BindingContext[this.m_dgDeviceList.DataSource, this.m_dgDeviceList.DataMember].Count > 0)))
                {
                    // The old current row is unselected first, so only row 0 stays highlighted.
                    this.m_dgDeviceList.UnSelect(this.m_dgDeviceList.CurrentRowIndex);
                    this.m_dgDeviceList.CurrentRowIndex = 0;
                    this.m_dgDeviceList.Select(0);
                    this.m_dgDeviceList.Invalidate();
                    this.m_dgDeviceList_Click(null, null);
                }
            }
            catch (System.Exception ex)
            {
                // Load errors are logged through CKT_ErrorObject and not rethrown, so the page
                // still appears.
                CKT_ErrorObject.AddError(KT_ErrorSeverity.ID_ERROR, ex.Message, "Error Loading Configuration", "LoadCommunicationsManager", "RenveNia");
            }
            finally
            {
                // The finally block puts back whichever cursor was current before the wait cursor,
                // even after an error.
                System.Windows.Forms.Cursor.Current = current;
                current = null;
            }
        }

        /// <summary>
        /// Builds one table style per grid and computes the width of each grid's last stretching
        /// column; each grid is set up in its own try block, so a failure in the port grid does not
        /// stop the device grid from being set up.
        /// </summary>
        private void InitialiseDataGrids()
        {
            //
            // PORT LIST
            //
            try
            {
                DataGridTableStyle tsPortList = new DataGridTableStyle();
                // A DataGrid picks the table style whose MappingName equals the bound list's type
                // name, so this gives "ArrayList", matching m_arrSystemPorts when it becomes the
                // DataSource.
                tsPortList.MappingName = m_arrSystemPorts.GetType().Name;
                tsPortList.RowHeaderWidth = 0;
                tsPortList.RowHeadersVisible = false;
                tsPortList.GridLineStyle = DataGridLineStyle.None;
                tsPortList.PreferredRowHeight = 14;
                m_gcPortName = new CKT_CommsManagerGridColumn();
                m_gcPortName.MappingName = "PortName";
                m_gcPortName.HeaderText = "PortName";
                m_gcPortName.Alignment = HorizontalAlignment.Left;
                m_gcPortName.Width = 120;
                tsPortList.GridColumnStyles.Add(m_gcPortName);
                m_gcPortType = new CKT_CommsManagerGridColumn();
                m_gcPortType.MappingName = "CommsPortType";
                m_gcPortType.HeaderText = "Port Type";
                m_gcPortType.Alignment = HorizontalAlignment.Left;
                m_gcPortType.Width = 120;
                tsPortList.GridColumnStyles.Add(m_gcPortType);
                m_gcPortSettings = new CKT_CommsManagerGridColumn();
                m_gcPortSettings.MappingName = "CommsSettings";
                m_gcPortSettings.HeaderText = "Settings";
                m_gcPortSettings.Alignment = HorizontalAlignment.Left;
                m_gcPortSettings.Width = 115;
                tsPortList.GridColumnStyles.Add(m_gcPortSettings);
                // With the designer sizes this is 446 - 120 - 0 - 120 - 4 = 202 pixels for
                // Settings; the scroll bar variant below subtracts
                // SystemInformation.VerticalScrollBarWidth, so a 17-pixel scroll bar gives 185.
                m_iDGWidth_NoScrollbar = (this.m_dgPortList.Width -
                    this.m_gcPortName.Width -
                    this.m_dgPortList.RowHeaderWidth) -
                    this.m_gcPortType.Width - 4;
                m_iDGWidth_Scrollbar = ((this.m_dgPortList.Width -
                    this.m_gcPortName.Width -
                    this.m_dgPortList.RowHeaderWidth) -
                    this.m_gcPortType.Width - 4) - SystemInformation.VerticalScrollBarWidth;
                this.m_dgPortList.TableStyles.Add(tsPortList);
                // The currency manager tracks the current position in m_arrSystemPorts and is
                // fetched again whenever the grid is rebound.
                m_cmPort = (CurrencyManager)this.BindingContext[m_arrSystemPorts];
                m_cmPort.Refresh();
            }
            catch (System.Exception e)
            {
                CKT_ErrorObject.AddError(KT_ErrorSeverity.ID_ERROR, e.Message, "Error Initialising Configuration", "Initialise", "RenveNia");
            }
            //
            // DEVICE LIST
            //
            try
            {
                DataGridTableStyle tsDeviceList = new DataGridTableStyle();
                // Both grids bind an ArrayList, so both table styles map to the same type name;
                // each style is added only to its own grid's TableStyles, which keeps them apart.
                tsDeviceList.MappingName = this.m_arrDeviceList.GetType().Name;
                tsDeviceList.RowHeaderWidth = 0;
                tsDeviceList.RowHeadersVisible = false;
                tsDeviceList.GridLineStyle = DataGridLineStyle.None;
                tsDeviceList.PreferredRowHeight = 14;
                m_gcDeviceAddress = new CKT_CommsManagerGridColumn();
                m_gcDeviceAddress.MappingName = "Address";
                m_gcDeviceAddress.HeaderText = "Add";
                m_gcDeviceAddress.Alignment = HorizontalAlignment.Left;
                m_gcDeviceAddress.Width = 32;
                tsDeviceList.GridColumnStyles.Add(m_gcDeviceAddress);
                m_gcDeviceName = new CKT_CommsManagerGridColumn();
                m_gcDeviceName.MappingName = "UnitName";
                m_gcDeviceName.HeaderText = "Unit Name";
                m_gcDeviceName.Alignment = HorizontalAlignment.Left;
                m_gcDeviceName.Width = 280;
                tsDeviceList.GridColumnStyles.Add(m_gcDeviceName);
                m_gcDeviceType = new CKT_CommsManagerGridColumn();
                m_gcDeviceType.MappingName = "DeviceType";
                m_gcDeviceType.HeaderText = "Device Type";
                m_gcDeviceType.Alignment = HorizontalAlignment.Left;
                m_gcDeviceType.Width = 80;
                tsDeviceList.GridColumnStyles.Add(m_gcDeviceType);
                m_gcAssignedPortName = new CKT_CommsManagerGridColumn();
                m_gcAssignedPortName.MappingName = "AssignedPort";
                m_gcAssignedPortName.HeaderText = "Assigned Port";
                m_gcAssignedPortName.Alignment = HorizontalAlignment.Left;
                m_gcAssignedPortName.Width = 140;
                tsDeviceList.GridColumnStyles.Add(m_gcAssignedPortName);
                m_gcValidDevice = new CKT_CommsManagerGridColumn();
                m_gcValidDevice.MappingName = "Valid";
                m_gcValidDevice.HeaderText = "Valid";
                m_gcValidDevice.Alignment = HorizontalAlignment.Center;
                m_gcValidDevice.Width = 32;
                tsDeviceList.GridColumnStyles.Add(m_gcValidDevice);
                // With the designer sizes this is 570 - 32 - 280 - 80 - 4 - 32 = 142 pixels for
                // Assigned Port; the scroll bar variant below also subtracts the system scroll bar
                // width.
                m_iDGDeviceWidth_NoScrollbar =
                    ((((this.m_dgDeviceList.Width -
                        this.m_gcDeviceAddress.Width -
                        this.m_gcDeviceName.Width) -
                        this.m_gcDeviceType.Width) - 4) - this.m_gcValidDevice.Width);
                m_iDGDeviceWidth_Scrollbar =
                    (((((this.m_dgDeviceList.Width -
                        this.m_gcDeviceAddress.Width -
                        this.m_gcDeviceName.Width) -
                        this.m_gcDeviceType.Width) - 4) - SystemInformation.VerticalScrollBarWidth) - this.m_gcValidDevice.Width);
                this.m_dgDeviceList.TableStyles.Add(tsDeviceList);
                m_cmDevice = (CurrencyManager)this.BindingContext[m_arrDeviceList];
                m_cmDevice.Refresh();
            }
            catch (System.Exception e)
            {
                CKT_ErrorObject.AddError(KT_ErrorSeverity.ID_ERROR, e.Message, "Error Initialising Configuration", "Initialise", "RenveNia");
            }
        }

        /// <summary>
        /// ArrayList raises no change notifications, so the grid is detached, the currency manager
        /// refreshed and the list reattached to make the grid show added, removed or edited ports;
        /// the device grid is then rebuilt the same way.
        /// </summary>
        private void UpdateDataGrid()
        {
            try
            {
                m_dgPortList.DataSource = null;
                m_dgPortList.Refresh();
                m_cmPort = (CurrencyManager)this.BindingContext[m_arrSystemPorts];
                m_cmPort.Refresh();
                m_dgPortList.DataSource = m_arrSystemPorts;
                // Runs after the DataSource is set again, so ScrollbarVisible reflects the new row
                // count.
                this.CheckPortScrolling();
                m_dgPortList.Refresh();
                this.UpdateDeviceList();
            }
            catch (Exception ex)
            {
                CKT_ErrorObject.AddError(KT_ErrorSeverity.ID_ERROR, ex.Message, "Error Updating Configuration", "Update Configuration", "RenveNia");
            }
        }

        /// <summary>
        /// With no devices the DataSource stays null and the device grid shows nothing; the current
        /// row is reselected and scrolled into view after the rebind.
        /// </summary>
        private void UpdateDeviceList()
        {
            m_dgDeviceList.DataSource = null;
            m_dgDeviceList.Refresh();
            if (m_arrDeviceList.Count > 0)
            {
                m_cmDevice = (CurrencyManager)this.BindingContext[m_arrDeviceList];
                m_cmDevice.Refresh();
                m_dgDeviceList.DataSource = m_arrDeviceList;
            }
            this.CheckDeviceListScrolling();
            m_dgDeviceList.Refresh();
            if (-1 != m_dgDeviceList.CurrentRowIndex)
            {
                m_dgDeviceList.Select(m_dgDeviceList.CurrentRowIndex);
                m_dgDeviceList.ScrollToRow(m_dgDeviceList.CurrentRowIndex);
            }
        }

        /// <summary>
        /// Switches the Settings column between the two precomputed widths depending on whether the
        /// vertical scroll bar is shown, and calls UpdateGridStyles only when the width really
        /// changed.
        /// </summary>
        private void CheckPortScrolling()
        {
            Boolean changed = false;
            if (m_dgPortList.ScrollbarVisible == true)
            {
                if (this.m_iDGWidth_Scrollbar != this.m_gcPortSettings.Width)
                {
                    this.m_gcPortSettings.Width = this.m_iDGWidth_Scrollbar;
                    changed = true;
                }
            }
            else
            {
                if (this.m_iDGWidth_NoScrollbar != this.m_gcPortSettings.Width)
                {
                    this.m_gcPortSettings.Width = m_iDGWidth_NoScrollbar;
                    changed = true;
                }
            }
            if (changed) m_dgPortList.UpdateGridStyles();
        }

        /// <summary>
        /// Same width switch for the device grid's Assigned Port column, re-laying out the grid
        /// only on a change.
        /// </summary>
        private void CheckDeviceListScrolling()
        {
            Boolean changed = false;
            if (m_dgDeviceList.ScrollbarVisible == true)
            {
                if (this.m_iDGDeviceWidth_Scrollbar != this.m_gcAssignedPortName.Width)
                {
                    this.m_gcAssignedPortName.Width = this.m_iDGDeviceWidth_Scrollbar;
                    changed = true;
                }
            }
            else
            {
                if (this.m_iDGDeviceWidth_NoScrollbar != this.m_gcAssignedPortName.Width)
                {
                    this.m_gcAssignedPortName.Width = m_iDGDeviceWidth_NoScrollbar;
                    changed = true;
                }
            }
            if (changed) m_dgDeviceList.UpdateGridStyles();
        }
        #endregion

        #region IKT_CommsManager Interface

        #region IKT_CommsManager Methods

        /// <summary>
        /// Returns false when no application is set; otherwise it wires the add-in loader to this
        /// manager and the application, returns the add-in initialisation result, and then loads
        /// saved ports, whose failures are swallowed inside LoadPortSettings and do not change the
        /// result.
        /// </summary>
        public Boolean StartUp()
        {
            Boolean retVal = false;

            if (m_appTheApp != null)
            {
                m_CommsAddIns.theCommsManager = this;
                m_CommsAddIns.theApplication = m_appTheApp;
                retVal = m_CommsAddIns.InitialiseAddIns();
                // Runs after the add-ins are initialised, and each loaded port receives
                // m_arrCommsDeviceTypes as it stands at that point.
                LoadPortSettings();
            }
            return retVal;
        }

        /// <summary>
        /// Saves the ports first, then detaches from the system config and finally raises OnClose;
        /// it returns false, and it uses m_appTheApp for the save path, so theApplication has to be
        /// set beforehand.
        /// </summary>
        public Boolean Shutdown()
        {
            this.SavePorts(m_appTheApp.ApplicationDirectory + m_sFILENAME);
            if (m_SysConfig != null)
            {
                m_SysConfig.RemovePropertyNode(m_tnCommsManagerTopNode);
                m_SysConfig.OnPageLoad -= new PageLoad(CKT_CommsManager_OnPageLoad);
                m_SysConfig.OnOKPressed -= new OKPressed(CKT_CommsManager_OnOKPressed);
                m_SysConfig.OnCancelPressed -= new CancelPressed(CKT_CommsManager_OnCancelPressed);
            }
            if (m_evOnClose != null)
                m_evOnClose();
            return false;
        }

        #endregion

        #region IKT_CommsManager Properties

        /// <summary>
        /// The setter re-hooks the system config for every non-null application; a null value is
        /// stored but GetSystemConfig is not called, so any earlier hooks stay in place.
        /// </summary>
        public IKT_Application theApplication
        {
            get
            {
                return this.m_appTheApp;
            }
            set
            {
                m_appTheApp = value;
                if (m_appTheApp != null)
                    GetSystemConfig();
            }
        }

        #endregion

        #endregion

        #region Private Methods

        /// <summary>
        /// Unhooks the page and tree node from any previous system config before hooking the new
        /// one, so the OK, Cancel and page load handlers are never left attached to two configs; if
        /// the application has no system config, no events are hooked.
        /// </summary>
        private void GetSystemConfig()
        {
            // remove the message handler from the previous system config
            if (m_SysConfig != null)
            {
                m_SysConfig.RemovePropertyNode(m_tnCommsManagerTopNode);
                m_SysConfig.OnPageLoad -= new PageLoad(CKT_CommsManager_OnPageLoad);
                m_SysConfig.OnOKPressed -= new OKPressed(CKT_CommsManager_OnOKPressed);
                m_SysConfig.OnCancelPressed -= new CancelPressed(CKT_CommsManager_OnCancelPressed);
                m_SysConfig = null;
            }
            m_SysConfig = m_appTheApp.SystemConfig;
            if (m_SysConfig != null)
            {
                m_SysConfig.OnPageLoad += new PageLoad(CKT_CommsManager_OnPageLoad);
                m_SysConfig.OnOKPressed += new OKPressed(CKT_CommsManager_OnOKPressed);
                m_SysConfig.OnCancelPressed += new CancelPressed(this.CKT_CommsManager_OnCancelPressed);
                m_SysConfig.AddPropertyNode(m_tnCommsManagerTopNode);
            }
        }

        /// <summary>
        /// Starts a config session: the combo is emptied, the last-selected device is forgotten,
        /// every port stores its state for a possible Cancel, and the device list is rebuilt from
        /// the active document's PortConfigurations when there are any.
        /// </summary>
        private void CKT_CommsManager_OnPageLoad()
        {
            System.Windows.Forms.Cursor current = System.Windows.Forms.Cursor.Current;
            try
            {
                System.Windows.Forms.Cursor.Current = System.Windows.Forms.Cursors.WaitCursor;
                System.Windows.Forms.Cursor.Hide();
                System.Windows.Forms.Cursor.Show();
                m_cbAssign.Items.Clear();
                m_DeviceListLastSelected = -1;
                // StoreState runs on every port before any edit, so RestoreState in the Cancel
                // handler has a snapshot to go back to.
                foreach (CKT_Port port in this.m_arrSystemPorts)
                    port.StoreState();
                if (m_appTheApp.ActiveDocument != null)
                {
                    if (m_appTheApp.ActiveDocument is IKT_Document2)
                    {
                        if (((IKT_Document2)m_appTheApp.ActiveDocument).PortConfigurations != null)
                        {
                            if (((IKT_Document2)m_appTheApp.ActiveDocument).PortConfigurations.Count > 0)
                            {
                                // The device list is cleared and rebuilt only when the document
                                // has at least one configuration; with none, whatever the list
                                // held stays, though OK and Cancel both empty it.
                                m_arrDeviceList.Clear();
                                foreach (object devConfig in ((IKT_Document2)m_appTheApp.ActiveDocument).PortConfigurations)
                                {
                                    // Each document configuration is wrapped so the grid can bind
                                    // Address, UnitName, DeviceType, AssignedPort and Valid
                                    // columns to it.
                                    CKT_DeviceConfigurationWrapper wrapper = new CKT_DeviceConfigurationWrapper(devConfig);
                                    m_arrDeviceList.Add(wrapper);
                                    wrapper = null;
                                }
                            }
                        }
                    }
                    if (this.m_arrDeviceList.Count > 0)
                    {
                        // Only the first device decides the initial combo contents: an offline
                        // unit gets the assignable ports, an online unit gets the single "Unit
                        // Online" entry.
                        if (((CKT_DeviceConfigurationWrapper)m_arrDeviceList[0]).UnitOffLine)
                        {
                            this.PopulatePortComboBox();
                        }
                        else
                        {
                            this.m_cbAssign.Items.Clear();
                            this.m_cbAssign.Items.Add("Unit Online");
                            this.m_cbAssign.SelectedIndex = 0;
                        }
                    }
                }
            }
            catch (System.Exception ex)
            {
                CKT_ErrorObject.AddError(KT_ErrorSeverity.ID_ERROR, ex.Message, "Displaying Port Configuration", "OnPageLoad", "RenveNia");
            }
            finally
            {
                System.Windows.Forms.Cursor.Current = current;
                // UpdateButtonsAndLists runs in the finally block, so the grids are rebound even
                // when building the device list failed.
                UpdateButtonsAndLists();
                current = null;
            }
        }

        private void GetAvailableComPorts()
        {
            m_ComPortEnumerator.GetComPortList();
        }

        /// <summary>
        /// Commits the session: added ports are kept simply by forgetting the added list, deleted
        /// ports are disposed, and the device configurations are written back to the document as a
        /// new list.
        /// </summary>
        private void CKT_CommsManager_OnOKPressed()
        {
            try
            {
                this.m_arrAddedPorts.Clear();
                if (m_arrDeletedPorts != null)
                {
                    // Uses the same front-removal loop as Dispose: each deleted port is disposed
                    // and removed until the list is empty.
                    if (m_arrDeletedPorts.Count > 0)
                        for (var i = 0; i < m_arrDeletedPorts.Count; )
                        {
                            ((CKT_Port)m_arrDeletedPorts[0]).Dispose();
                            m_arrDeletedPorts.RemoveAt(0);
                        }
                    m_arrDeletedPorts.Clear();
                }
                if (m_appTheApp.ActiveDocument != null)
                {
                    if (m_appTheApp.ActiveDocument is IKT_Document2)
                    {
                        ArrayList arrConfigs = new ArrayList();
                        foreach (CKT_DeviceConfigurationWrapper wrapper in m_arrDeviceList)
                        {
                            // IKT_DevicePortConfiguration is tested first, so an object
                            // implementing both interfaces is added through that branch; a wrapped
                            // object implementing neither is left out of the new list.
                            if (wrapper.InternalObject is IKT_DevicePortConfiguration)
                                arrConfigs.Add((IKT_DevicePortConfiguration)wrapper.InternalObject);
                            else if (wrapper.InternalObject is IKT_DevicePortConfiguration2)
                                arrConfigs.Add((IKT_DevicePortConfiguration2)wrapper.InternalObject);
                        }
                        ((IKT_Document2)m_appTheApp.ActiveDocument).PortConfigurations = arrConfigs;
                    }
                }
                // The device wrappers and combo entries are dropped once committed; the next page
                // load rebuilds them from the document.
                this.m_arrDeviceList.Clear();
                this.m_cbAssign.Items.Clear();
            }
            catch (System.Exception ex)
            {
                CKT_ErrorObject.AddError(KT_ErrorSeverity.ID_ERROR, ex.Message, "Exit Config Setup", "AcceptChanges", "RenveNia");
            }
        }

        /// <summary>
        /// Undoes the session's port changes; the device wrappers are then dropped without writing
        /// the device list back to the document.
        /// </summary>
        private void CKT_CommsManager_OnCancelPressed()
        {
            try
            {
                // Cancel undoes the session in this order: deleted ports are put back, added ports
                // are taken out and disposed, then each remaining port restores the state stored
                // by OnPageLoad.
                foreach (CKT_Port port in m_arrDeletedPorts)
                    m_arrSystemPorts.Add(port);
                m_arrDeletedPorts.Clear();
                foreach (CKT_Port port in m_arrAddedPorts)
                {
                    m_arrSystemPorts.Remove(port);
                    port.Dispose();
                }
                m_arrAddedPorts.Clear();
                foreach (CKT_Port port in m_arrSystemPorts)
                    port.RestoreState();
                this.m_arrDeviceList.Clear();
                this.m_cbAssign.Items.Clear();
            }
            catch (System.Exception ex)
            {
                CKT_ErrorObject.AddError(KT_ErrorSeverity.ID_ERROR, ex.Message, "Cancelling Port Configuration Changes", "Cancel Changes", "RenveNia");
            }
        }

        /// <summary>
        /// A new port shares the registered device types and opens its dialog in add mode (Editing
        /// false); only an OK result adds it to both the live list and the added list, so Cancel
        /// can remove it later, while any other result disposes it.
        /// </summary>
        private void m_btAddPort_Click(System.Object sender, System.EventArgs e)
        {
            CKT_Port newPort = new CKT_Port(this);
            newPort.CommsDeviceTypes = m_arrCommsDeviceTypes;
            Int32 Index = -1;
            try
            {
                newPort.Editing = false;
                if (DialogResult.OK == newPort.ShowDialog())
                {
                    Index = m_arrSystemPorts.Add(newPort);
                    m_arrAddedPorts.Add(newPort);
                }
                else
                {
                    newPort.Dispose();
                    newPort = null;
                }
            }
            catch (System.Exception) { }
            finally
            {
                // Index stays -1 unless the port was added, so the grids are rebound and the new
                // row selected and scrolled to only after a successful add.
                if (Index >= 0)
                {
                    UpdateButtonsAndLists();
                    m_dgPortList.CurrentRowIndex = Index;
                    m_dgPortList.Select(Index);
                    m_dgPortList.ScrollToRow(Index);
                }
                Int32 deviceIndex = this.m_dgDeviceList.CurrentRowIndex;
                if (-1 != deviceIndex)
                {
                    // The new port may now be a candidate for the selected device, so its combo is
                    // rebuilt when the unit is offline; an online unit keeps the single "Unit
                    // Online" entry.
                    if (((CKT_DeviceConfigurationWrapper)m_arrDeviceList[deviceIndex]).UnitOffLine)
                    {
                        PopulatePortComboBox();
                    }
                    else
                    {
                        this.m_cbAssign.Items.Clear();
                        this.m_cbAssign.Items.Add("Unit Online");
                        this.m_cbAssign.SelectedIndex = 0;
                    }
                }
            }
        }

        /// <summary>
        /// Opens the selected port in edit mode, telling the dialog which device types every
        /// attached device supports, and afterwards keeps, renames or unassigns each attached
        /// device depending on whether it supports the port's new type.
        /// </summary>
        private void m_btEditPort_Click(System.Object sender, System.EventArgs e)
        {
            if (-1 != m_dgPortList.CurrentRowIndex)
            {
                try
                {
                    CKT_Port port = (CKT_Port)m_arrSystemPorts[m_dgPortList.CurrentRowIndex];
                    port.Editing = true;
                    // The name is copied before the dialog opens, since the dialog may rename the
                    // port and attached devices are matched by the old name.
                    String OldPortName = (String)port.PortName.Clone();
                    Boolean attachedDevices = false;
                    ArrayList AttachedDevices = new ArrayList();
                    for (Int32 i = 0; i < m_arrDeviceList.Count; i++)
                    {
                        CKT_DeviceConfigurationWrapper deviceWrapper = (CKT_DeviceConfigurationWrapper)m_arrDeviceList[i];
                        // A device counts as attached only when it names this port and also
                        // supports the port's current type.
                        if ((deviceWrapper.AssignedPort == OldPortName) && deviceWrapper.CommsDeviceTypes.Contains(port.CommsPortType))
                        {
                            attachedDevices = true;
                            AttachedDevices.Add(deviceWrapper);
                        }
                    }
                    ArrayList CommonTypes = new ArrayList();
                    if (attachedDevices)
                    {
                        // Every type of the first attached device is tested against all attached
                        // devices. found stays set only when every one of them contains the type.
                        // So CommonTypes receives the types all attached devices support.
                        foreach (String devType in ((CKT_DeviceConfigurationWrapper)AttachedDevices[0]).CommsDeviceTypes)
                        {
                            // Example: attached devices with types {"Serial", "Ethernet"} and
                            // {"Serial"} give CommonTypes {"Serial"}; with no attached devices
                            // CommonTypes stays empty.
                            Boolean found = true;
                            for (Int32 deviceCount = 0; deviceCount < AttachedDevices.Count; deviceCount++)
                            {
                                if (!((CKT_DeviceConfigurationWrapper)AttachedDevices[deviceCount]).CommsDeviceTypes.Contains(devType))
                                    found = false;
                            }
                            if (found)
                                CommonTypes.Add(devType);
                        }
                        port.AssignedCommonTypes = CommonTypes;
                    }
                    else
                        port.AssignedCommonTypes = CommonTypes;
                    // After OK, each attached device loses its comms device first; a device that
                    // supports the possibly changed port type takes the possibly new port name and
                    // gets a device from the port, otherwise it becomes "Not Assigned".
                    if (DialogResult.OK == port.ShowDialog())
                    {
                        foreach (CKT_DeviceConfigurationWrapper wrapper in AttachedDevices)
                        {
                            Boolean updatedWrappers = false;
                            foreach (String devType in wrapper.CommsDeviceTypes)
                            {
                                if (devType == port.CommsPortType)
                                    updatedWrappers = true;
                            }
                            wrapper.CommsDevice = null;
                            if (updatedWrappers)
                            {
                                wrapper.AssignedPort = port.PortName;
                                port.UpdateWrappersCommsDevice(wrapper);
                            }
                            else
                                wrapper.AssignedPort = "Not Assigned";
                        }
                    }
                }
                catch (System.Exception ex)
                {
                    CKT_ErrorObject.AddError(KT_ErrorSeverity.ID_ERROR, ex.Message, "Edit Port Settings", "Edit Port", "RenveNia");
                }
            }
            else
            {
                MessageBox.Show("No Port Selected to Edit", "Edit Port", MessageBoxButtons.OK, MessageBoxIcon.Information);
            }
            // Runs whether or not the edit succeeded: the grids are rebound, the combo is rebuilt
            // for the selected device, and both grid selections are restored and scrolled into
            // view.
            this.UpdateButtonsAndLists();
            Int32 deviceIndex = this.m_dgDeviceList.CurrentRowIndex;
            if (-1 != deviceIndex)
            {
                if (((CKT_DeviceConfigurationWrapper)m_arrDeviceList[deviceIndex]).UnitOffLine)
                {
                    PopulatePortComboBox();
                }
                else
                {
                    this.m_cbAssign.Items.Clear();
                    this.m_cbAssign.Items.Add("Unit Online");
                    this.m_cbAssign.SelectedIndex = 0;
                }
            }
            if (-1 != m_dgPortList.CurrentRowIndex)
            {
                m_dgPortList.Select(m_dgPortList.CurrentRowIndex);
                m_dgPortList.ScrollToRow(m_dgPortList.CurrentRowIndex);
            }
            if (-1 != m_dgDeviceList.CurrentRowIndex)
            {
                m_dgDeviceList.Select(m_dgDeviceList.CurrentRowIndex);
                m_dgDeviceList.ScrollToRow(m_dgDeviceList.CurrentRowIndex);
                // Calling the click handler updates the combo for the current device row; it has
                // no effect when that row is already m_DeviceListLastSelected.
                this.m_dgDeviceList_Click(null, null);
            }
        }

        /// <summary>
        /// The main refresh: sets the port buttons, enables the combo only when the device grid has
        /// rows, sets the import/export buttons from the online state of the units, and then
        /// rebinds both grids through UpdateDataGrid.
        /// </summary>
        private void UpdateButtonsAndLists()
        {
            try
            {
                // With at least one port all three buttons are enabled; with none, Edit and Delete
                // are disabled whatever row the grid reports, and Add stays enabled.
                if (m_arrSystemPorts.Count > 0)
                {
                    this.m_btAddPort.Enabled = true;
                    this.m_btEditPort.Enabled = true;
                    this.m_btDeletePort.Enabled = true;
                }
                else
                {
                    if (-1 == m_dgPortList.CurrentRowIndex)
                    {
                        this.m_btAddPort.Enabled = true;
                        this.m_btEditPort.Enabled = false;
                        this.m_btDeletePort.Enabled = false;
                    }
                    else
                    {
                        this.m_btAddPort.Enabled = true;
                        this.m_btEditPort.Enabled = false;
                        this.m_btDeletePort.Enabled = false;
                    }
                }
                // When the device grid has no DataSource the combo's enabled state is left as it
                // was.
                if (m_dgDeviceList.DataSource != null)
                    this.m_cbAssign.Enabled = !((this.m_dgDeviceList.BindingContext[m_dgDeviceList.DataSource, m_dgDeviceList.DataMember].Count) == 0);
                this.AllowedToImportExport();
                this.UpdateDataGrid();
            }
            catch (System.Exception e)
            {
                CKT_ErrorObject.AddError(KT_ErrorSeverity.ID_ERROR, e.Message, "Loading Port Configuration Page", "UpdateConfiguration", "RenveNia");
            }
        }
        #endregion

        #region Public Interface Methods


        #region Public Methods

        /// <summary>
        /// A type already in the list (by Contains) is ignored, so registering the same type twice
        /// leaves one entry.
        /// </summary>
        public void AddCommsDeviceType(IKT_CommsDeviceType DeviceType)
        {
            if (!this.m_arrCommsDeviceTypes.Contains(DeviceType))
                this.m_arrCommsDeviceTypes.Add(DeviceType);
        }

        public void RemoveCommsDeviceType(IKT_CommsDeviceType DeviceType)
        {
            if (this.m_arrCommsDeviceTypes.Contains(DeviceType))
                this.m_arrCommsDeviceTypes.Remove(DeviceType);
        }

        #endregion

        #region Public Properties


        /// <summary>
        /// Passes through the file version list collected by the add-in loader.
        /// </summary>
        public ArrayList InstalledFileVersionInfos
        {
            get
            {
                return m_CommsAddIns.FileVersionInfos;
            }
        }

        #endregion

        /// <summary>
        /// True when no port, including one being edited, has exactly this name; the comparison is
        /// case-sensitive. ValidatePortName below skips the port being checked.
        /// </summary>
        public Boolean PortNameUnique(String PortName)
        {
            Boolean retVal = true;

            foreach (CKT_Port port in this.m_arrSystemPorts)
            {
                if (port.PortName == PortName) retVal = false;
            }
            return retVal;
        }

        /// <summary>
        /// Asks for confirmation with No as the default, moves the port to the deleted list,
        /// unassigns every device that named it, rebinds, then selects the row that took the
        /// deleted row's place or the new last row.
        /// </summary>
        private void m_btDeletePort_Click(System.Object sender, System.EventArgs e)
        {
            try
            {
                if (-1 != m_dgPortList.CurrentRowIndex)
                {
                    if (DialogResult.Yes == MessageBox.Show("Delete the Currently selected Port?\nThis will unassign any devices connected to this port!", "Delete Port", MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button2))
                    {
                        CKT_Port port = (CKT_Port)m_arrSystemPorts[m_dgPortList.CurrentRowIndex];
                        // The port goes into m_arrDeletedPorts so Cancel can re-add it. OK
                        // disposes it.
                        m_arrDeletedPorts.Add(port);
                        // Devices are unassigned by name only, whatever their type, and lose their
                        // comms device.
                        foreach (CKT_DeviceConfigurationWrapper wrapper in m_arrDeviceList)
                        {
                            if (wrapper.AssignedPort == port.PortName)
                            {
                                wrapper.AssignedPort = "Not Assigned";
                                wrapper.CommsDevice = null;
                            }
                        }
                        // This is the deleted port's row index, read before removal; e.g. with
                        // three ports, deleting row 2 leaves two, and since 2 > 1 the last row 1
                        // is selected, while deleting row 0 selects the new row 0.
                        Int32 deviceIndex = m_arrSystemPorts.IndexOf(port);
                        m_arrSystemPorts.Remove(port);
                        port = null;
                        UpdateButtonsAndLists();
                        Int32 index = this.m_dgDeviceList.CurrentRowIndex;
                        if (-1 != index)
                        {
                            if (((CKT_DeviceConfigurationWrapper)m_arrDeviceList[index]).UnitOffLine)
                            {
                                PopulatePortComboBox();
                            }
                            else
                            {
                                this.m_cbAssign.Items.Clear();
                                this.m_cbAssign.Items.Add("Unit Online");
                                this.m_cbAssign.SelectedIndex = 0;
                            }
                        }
                        if (m_arrSystemPorts.Count > 0)
                        {
                            if (deviceIndex > (m_arrSystemPorts.Count - 1))
                            {
                                // When the selection moves to the last port row, these device
                                // columns are told that no row is selected.
                                m_gcDeviceName.SelectedRowIndex = -1;
                                m_gcDeviceType.SelectedRowIndex = -1;
                                m_gcAssignedPortName.SelectedRowIndex = -1;
                                m_dgPortList.Select(m_arrSystemPorts.Count - 1);
                                m_dgPortList.ScrollToRow(m_arrSystemPorts.Count - 1);
                            }
                            else
                            {
                                m_dgPortList.Select(deviceIndex);
                                if (-1 != deviceIndex)
                                    m_dgPortList.ScrollToRow(deviceIndex);
                            }
                        }
                    }
                }
                else
                {
                    MessageBox.Show("No Port Selected to Delete", "Delete Port", MessageBoxButtons.OK, MessageBoxIcon.Information);
                }
            }
            catch (System.Exception)
            {
                // On any error the first port row is selected when one exists, and the finally
                // block still restores the device selection.
                if (m_arrSystemPorts.Count > 0)
                {
                    m_dgPortList.Select(0);
                    m_dgPortList.ScrollToRow(0);
                }
            }
            finally
            {
                if (m_dgDeviceList.CurrentRowIndex != -1)
                {
                    this.m_dgDeviceList.Select(m_dgDeviceList.CurrentRowIndex);
                    this.m_dgDeviceList.ScrollToRow(m_dgDeviceList.CurrentRowIndex);
                    this.m_dgDeviceList_Click(null, null);
                }
            }
        }

        /// <summary>
        /// Loads saved ports when the file exists; a file whose first node is not an XML
        /// declaration is only warned about, and any other exception is swallowed so start-up
        /// continues with no ports.
        /// </summary>
        private void LoadPortSettings()
        {
            XmlTextReader reader = null;
            try
            {
                if (File.Exists(m_appTheApp.ApplicationDirectory + m_sFILENAME))
                {
                    reader = new XmlTextReader(m_appTheApp.ApplicationDirectory + m_sFILENAME);
                    // With no resolver the reader does not fetch external resources the file
                    // refers to.
                    reader.XmlResolver = null;
                    reader.WhitespaceHandling = WhitespaceHandling.None;
                    reader.Read();
                    if (reader.NodeType != XmlNodeType.XmlDeclaration)
                    {
                        CKT_ErrorObject.AddError(KT_ErrorSeverity.ID_WARNING, "No XML Declaration Node.  Not a Valid File Type.", "Loading Port Configuration");
                    }
                    else
                    {
                        LoadCommsManager(reader);
                    }
                }
            }
            catch (System.Exception) { } // we only show errors if the user has specifically asked to load Ports from file 
            finally
            {
                if (reader != null)
                {
                    reader.Close();
                    reader = null;
                }
            }
        }

        /// <summary>
        /// Expects the reader just past the XML declaration, then a CommsManager element holding a
        /// port config element whose attributes give the class version and the port count, followed
        /// by the port elements that each CKT_Port reads for itself.
        /// </summary>
        private void LoadCommsManager(XmlTextReader reader)
        {
            reader.ReadStartElement("CommsManager");
            if (reader.IsStartElement("ElgarPortConfig") && (reader.HasAttributes))
            {
                // Attributes are read by position: the first is taken as the version and the
                // second as the count, matching the Ver then Ports order SavePorts writes; a file
                // with the attributes swapped or missing would be misread or throw.
                reader.MoveToNextAttribute();
                Int32 classVer = Int32.Parse((reader.Value));
                reader.MoveToNextAttribute();
                Int32 arraySize = Int32.Parse((reader.Value));
                reader.Read();
                // The version is checked before any port is removed, so a file from a newer class
                // version leaves the current ports untouched.
                if (classVer > m_ClassVersion)
                {
                    CKT_ErrorObject.AddError(KT_ErrorSeverity.ID_WARNING, "Invalid Class Version. Download a more recent version of the Elgar software please.", "Loading Comms Configuration");
                    return;
                }
                // Existing ports are disposed and cleared before the new ones are read; they are
                // not placed in the deleted list, so Cancel cannot bring them back.
                foreach (CKT_Port port in m_arrSystemPorts)
                    port.Dispose();
                m_arrSystemPorts.Clear();
                // Exactly arraySize ports are read from the shared reader; a port whose ReadXML
                // returns false is dropped, and one that throws is reported as a warning while the
                // loop goes on to the next.
                for (Int32 count = 1; count <= arraySize; count++)
                {
                    try
                    {
                        CKT_Port newPort = new CKT_Port(this);
                        newPort.CommsDeviceTypes = m_arrCommsDeviceTypes;
                        if (newPort.ReadXML(reader))
                            m_arrSystemPorts.Add(newPort);
                    }
                    catch (System.Exception e)
                    {
                        CKT_ErrorObject.AddError(KT_ErrorSeverity.ID_WARNING, e.Message, "Loading Comms Ports Configuration");
                    }
                }
                this.UpdateButtonsAndLists();
                Int32 index = this.m_dgDeviceList.CurrentRowIndex;
                if (-1 != index)
                {
                    if (((CKT_DeviceConfigurationWrapper)m_arrDeviceList[index]).UnitOffLine)
                    {
                        PopulatePortComboBox();
                    }
                    else
                    {
                        this.m_cbAssign.Items.Clear();
                        this.m_cbAssign.Items.Add("Unit Online");
                        this.m_cbAssign.SelectedIndex = 0;
                    }
                }
            }
        }

        /// <summary>
        /// Asks before overwriting existing ports, sets every device offline, loads the chosen
        /// file, then re-enumerates the hardware and tries to reconcile each device with a port,
        /// warning when any device cannot be matched.
        /// </summary>
        private void m_btImport_Click(System.Object sender, System.EventArgs e)
        {
            XmlTextReader reader = null;
            DialogResult OKToContinue = DialogResult.Yes;
            if (m_arrSystemPorts.Count > 0)
                OKToContinue = MessageBox.Show("Importing new Port settings, will overwite the current settings.  This may invalidate the settings for the current document.\nDo you want to continue?", "Import Port Settings", MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button2);
            if (OKToContinue == DialogResult.Yes)
            {
                try
                {
                    if (m_evOnSetAllDevicesOffline != null)
                        m_evOnSetAllDevicesOffline();
                    // The dialog opens in the system config's file path.
                    m_openFileDialog.InitialDirectory = m_SysConfig.FilePath;
                    m_openFileDialog.FilterIndex = 0;
                    if (DialogResult.OK == m_openFileDialog.ShowDialog())
                    {
                        reader = new XmlTextReader(m_openFileDialog.FileName);
                        reader.XmlResolver = null;
                        reader.WhitespaceHandling = WhitespaceHandling.None;
                        reader.Read();
                        if (reader.NodeType != XmlNodeType.XmlDeclaration)
                        {
                            CKT_ErrorObject.AddError(KT_ErrorSeverity.ID_WARNING, "No XML Declaration Node.  Not a Valid File Type.", "Loading Port Configuration");
                        }
                        else
                        {
                            LoadCommsManager(reader);
                        }
                        // DoEvents lets pending window messages run between loading and the device
                        // search, and the cursor current before it is put back afterwards.
                        System.Windows.Forms.Cursor crCursor = System.Windows.Forms.Cursor.Current;
                        Application.DoEvents();
                        System.Windows.Forms.Cursor.Current = crCursor;
                        crCursor = null;
                        FindDevices(false);
                        if (m_arrDeviceList.Count > 0)
                        {
                            Boolean OK = true;
                            foreach (CKT_DeviceConfigurationWrapper wrapper in m_arrDeviceList)
                            {
                                // Validation rewrites unmatched devices to "Unknown Port", and the
                                // loop goes on after a failure so every device is checked.
                                if (!(ValidateTheDevicePortConfig(wrapper)))
                                    OK = false;
                            }
                            if (!OK)
                                MessageBox.Show("Unable to reconcile all the devices with their Communication protocols.\n", "Reconciling Communications", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                        }
                    }
                }
                catch (System.Exception ex)
                {
                    CKT_ErrorObject.AddError(KT_ErrorSeverity.ID_ERROR, (ex.InnerException != null ? ex.InnerException.Message : ex.Message), "Loading Port Configuration", "ImportConfiguration", "RenveNia");
                }
                finally
                {
                    if (reader != null)
                    {
                        reader.Close();
                        reader = null;
                    }
                    // The finally block closes the file and rebinds the grids even when the import
                    // failed or the dialog was cancelled.
                    UpdateButtonsAndLists();
                }
            }
        }

        /// <summary>
        /// Suggests the name "Untitled" in the system config path and saves only when the dialog
        /// returns a non-empty file name.
        /// </summary>
        private void m_btExport_Click(System.Object sender, System.EventArgs e)
        {
            m_saveFileDialog.InitialDirectory = m_SysConfig.FilePath;
            m_saveFileDialog.FileName = "Untitled";
            if (DialogResult.OK == m_saveFileDialog.ShowDialog())
            {
                if (m_saveFileDialog.FileName.Length > 0)
                    this.SavePorts(m_saveFileDialog.FileName);
                else
                {
                    CKT_ErrorObject.AddError(KT_ErrorSeverity.ID_WARNING, "No File Name Entered.", "Saving Port Configuration");
                }
            }
        }

        /// <summary>
        /// Writes all current ports under a CommsManager element and a port config element carrying
        /// the class version and port count; a read-only target is reported and skipped, and write
        /// errors are logged, preferring the inner exception's message.
        /// </summary>
        private void SavePorts(String FileName)
        {
            Boolean OKToSave = true;
            XmlTextWriter writer = null;
            try
            {
                if (File.Exists(FileName))
                {
                    FileAttributes fileAttributes = File.GetAttributes(FileName);
                    if ((FileAttributes.ReadOnly == (fileAttributes & FileAttributes.ReadOnly)))
                    {
                        CKT_ErrorObject.AddError(KT_ErrorSeverity.ID_WARNING, "File is Read Only " + FileName, "Saving Port Configuration");
                        OKToSave = false;
                    }
                }
                if (OKToSave)
                {
                    // A null encoding makes XmlTextWriter write UTF-8, and the file is created or
                    // overwritten.
                    writer = new XmlTextWriter(FileName, null);
                    writer.Formatting = Formatting.Indented;
                    writer.WriteStartDocument();
                    writer.WriteStartElement("CommsManager");
                    writer.WriteStartElement("ElgarPortConfig");
                    writer.WriteAttributeString("Ver", m_ClassVersion.ToString());
                    // The count written here is the number LoadCommsManager later uses to decide
                    // how many port elements to read back.
                    writer.WriteAttributeString("Ports", m_arrSystemPorts.Count.ToString());
                    foreach (CKT_Port port in this.m_arrSystemPorts)
                        port.WriteXML(writer);
                    writer.WriteEndElement(); // ElgarPortConfig
                    writer.WriteEndElement(); // CommsManager
                    writer.WriteEndDocument();
                }
            }
            catch (System.Exception ex)
            {
                CKT_ErrorObject.AddError(KT_ErrorSeverity.ID_ERROR, (ex.InnerException != null ? ex.InnerException.Message : ex.Message), "Saving Port Configuration", "SavePorts", "RenveNia");
            }
            finally
            {
                if (writer != null)
                {
                    writer.Close();
                    writer = null;
                }
            }
        }

        /// <summary>
        /// Rebuilds the combo only when the current device row differs from the last one handled:
        /// an offline unit gets "Not Assigned" plus suitable ports, except that a unit with no
        /// device types gets only "Not Assigned", and an online unit gets just "Unit Online".
        /// </summary>
        private void m_dgDeviceList_Click(System.Object sender, System.EventArgs e)
        {
            Boolean populate = true;
            try
            {
                Int32 index = m_dgDeviceList.CurrentRowIndex;
                if ((-1 != index) && (m_DeviceListLastSelected != index))
                {
                    m_DeviceListLastSelected = index;
                    this.m_cbAssign.Items.Clear();
                    if (((CKT_DeviceConfigurationWrapper)m_arrDeviceList[index]).UnitOffLine)
                    {
                        this.m_cbAssign.Items.Add("Not Assigned");
                        if (((CKT_DeviceConfigurationWrapper)m_arrDeviceList[index]).CommsDeviceTypes.Count == 0)
                        {
                            this.m_cbAssign.SelectedIndex = 0;
                            populate = false; // non valid device, cannot connect to anything.
                        }
                        if (populate)
                            this.PopulatePortComboBox();
                    }
                    else
                    {
                        this.m_cbAssign.Items.Add("Unit Online");
                        this.m_cbAssign.SelectedIndex = 0;
                    }
                }
            }
            catch (System.Exception ex)
            {
                CKT_ErrorObject.AddError(KT_ErrorSeverity.ID_ERROR, (ex.InnerException != null ? ex.InnerException.Message : ex.Message), "Device List Click Error", "DeviceListClick", "RenveNia");
            }
        }

        /// <summary>
        /// Lists "Not Assigned" and every port whose type the selected device supports, leaving out
        /// ports that are full unless the device is already on them, then selects the device's
        /// current port, index 0, or an added "Missing Port(...)" entry; with no devices the combo
        /// is disabled.
        /// </summary>
        private void PopulatePortComboBox()
        {
            try
            {
                this.m_cbAssign.Items.Clear();
                if (m_arrDeviceList.Count > 0)
                {
                    this.m_cbAssign.Items.Add("Not Assigned");
                    Int32 deviceIndex = m_dgDeviceList.CurrentRowIndex;
                    if ((m_arrDeviceList.Count > deviceIndex) && (deviceIndex != -1) && (m_arrDeviceList.Count > 0))
                    {
                        Boolean found = false;
                        foreach (CKT_Port port in this.m_arrSystemPorts)
                        {
                            // count is the number of devices assigned to this port that also
                            // support its type; e.g. with MaxAttachments 1 and one other device on
                            // a port, that port is skipped for this device unless this device is
                            // the one already on it.
                            Int32 count = 0;
                            for (Int32 devCount = 0; devCount < this.m_arrDeviceList.Count; devCount++)
                            {
                                CKT_DeviceConfigurationWrapper wrapper = (CKT_DeviceConfigurationWrapper)m_arrDeviceList[devCount];
                                if (wrapper.CommsDeviceTypes.Contains(port.CommsPortType) && port.PortName == wrapper.AssignedPort)
                                    count++;
                            }
                            // The inner loops stop at the first device type matching the port, so
                            // each port is added at most once.
                            foreach (String supportedPorts in ((CKT_DeviceConfigurationWrapper)m_arrDeviceList[deviceIndex]).CommsDeviceTypes)
                            {
                                if (port.CommsPortType == supportedPorts)
                                {
                                    if ((count >= port.MaxAttachments) && (port.PortName != ((CKT_DeviceConfigurationWrapper)m_arrDeviceList[deviceIndex]).AssignedPort))
                                    {
                                        break;
                                    }
                                    Int32 retVal = this.m_cbAssign.Items.Add(port.PortName);
                                    if (port.PortName == ((CKT_DeviceConfigurationWrapper)m_arrDeviceList[deviceIndex]).AssignedPort)
                                    {
                                        found = true;
                                        // Setting SelectedIndex raises SelectedIndexChanged;
                                        // unless the repopulating flag is set, that handler
                                        // assigns the device to the same port again.
                                        this.m_cbAssign.SelectedIndex = retVal;
                                    }
                                    break;
                                }
                            }
                        }
                        // An assigned name of "Not Assigned" selects index 0; any other name with
                        // no matching listed port gets a "Missing Port(name)" entry, which
                        // SelectedIndexChanged then ignores.
                        if ((((CKT_DeviceConfigurationWrapper)m_arrDeviceList[deviceIndex]).AssignedPort == "Not Assigned") || (((CKT_DeviceConfigurationWrapper)m_arrDeviceList[deviceIndex]).AssignedPort.Length == 0) || (!found))
                        {
                            if ((!found) && ("Not Assigned" != ((CKT_DeviceConfigurationWrapper)m_arrDeviceList[deviceIndex]).AssignedPort))
                            {
                                this.m_cbAssign.SelectedIndex = this.m_cbAssign.Items.Add("Missing Port(" + ((CKT_DeviceConfigurationWrapper)m_arrDeviceList[deviceIndex]).AssignedPort + ")");
                            }
                            else this.m_cbAssign.SelectedIndex = 0;
                        }
                    }
                    this.m_cbAssign.Enabled = true;
                }
                else this.m_cbAssign.Enabled = false;
            }
            catch (System.Exception) { }
        }

        /// <summary>
        /// Applies the chosen entry to the selected device: "Not Assigned" clears it and rebuilds
        /// the list under the repopulating flag, "Unit Online" and "Missing Port(...)" change
        /// nothing, "Unknown Port" clears the device and sets that name, and a port name binds the
        /// device through that port.
        /// </summary>
        private void m_cbAssign_SelectedIndexChanged(System.Object sender, System.EventArgs e)
        {
            if (m_bRePopulatingList == false)
            {
                // The current device row is used as an index into m_arrDeviceList, so this handler
                // relies on a device being selected in the grid.
                if ("Not Assigned" == this.m_cbAssign.SelectedItem.ToString())
                {
                    ((CKT_DeviceConfigurationWrapper)m_arrDeviceList[m_dgDeviceList.CurrentRowIndex]).CommsDevice = null;
                    ((CKT_DeviceConfigurationWrapper)m_arrDeviceList[m_dgDeviceList.CurrentRowIndex]).AssignedPort = "Not Assigned";
                    m_bRePopulatingList = true;
                    PopulatePortComboBox();
                }
                else if ("Unit Online" == this.m_cbAssign.SelectedItem.ToString() || this.m_cbAssign.SelectedItem.ToString().StartsWith("Missing Port("))
                {
                    // do nothing 
                }
                else if ("Unknown Port" == this.m_cbAssign.SelectedItem.ToString())
                {
                    ((CKT_DeviceConfigurationWrapper)m_arrDeviceList[m_dgDeviceList.CurrentRowIndex]).CommsDevice = null;
                    ((CKT_DeviceConfigurationWrapper)m_arrDeviceList[m_dgDeviceList.CurrentRowIndex]).AssignedPort = "Unknown Port";
                }
                else
                {
                    foreach (CKT_Port port in m_arrSystemPorts)
                    {
                        if (this.m_cbAssign.SelectedItem.ToString() == port.PortName)
                        {
                            port.UpdateWrappersCommsDevice((CKT_DeviceConfigurationWrapper)m_arrDeviceList[m_dgDeviceList.CurrentRowIndex]);
                            break;
                        }
                    }
                    ((CKT_DeviceConfigurationWrapper)m_arrDeviceList[m_dgDeviceList.CurrentRowIndex]).AssignedPort =
                        this.m_cbAssign.SelectedItem.ToString();
                }
                // The Tag is true after a user click and null before the first selection; only
                // then is the device grid rebound, and the Tag is set to false so later
                // programmatic selections skip the rebind.
                if (this.m_cbAssign.Tag == null || (Boolean)this.m_cbAssign.Tag)
                {
                    this.UpdateDeviceList();
                    this.m_cbAssign.Tag = false;
                }
                // Clearing the flag here re-enables the handler after the rebuild started by the
                // "Not Assigned" case.
                m_bRePopulatingList = false;
            }
        }

        /// <summary>
        /// Marks the next selection change as user-driven, so the device grid is rebound to show
        /// the new assignment.
        /// </summary>
        private void m_cbAssign_Click(System.Object sender, System.EventArgs e)
        {
            this.m_cbAssign.Tag = true;
        }

        /// <summary>
        /// Runs the device search dialog with both enumerators, then revalidates every port and
        /// rebinds the grids before disposing the dialog.
        /// </summary>
        private void btFindDevices_Click(object sender, EventArgs e)
        {
            CKT_FindPortNames FindDevs = new CKT_FindPortNames(this, m_ComPortEnumerator, m_EthernetPortEnumerator);
            FindDevs.ShowDialog();
            ValidatePorts();
            FindDevs.Dispose();
            FindDevs = null;
        }

        /// <summary>
        /// Refreshes the COM and Ethernet port lists and revalidates each port against them; the
        /// grids are rebound only when asked, so the Import handler can rebind once in its own
        /// finally block.
        /// </summary>
        private void FindDevices(Boolean UpdateButtonsDevices)
        {
            CKT_StaticFunctions.CursorWaiting();
            this.GetAvailableComPorts();
            m_EthernetPortEnumerator.RegeneratePortList();
            foreach (CKT_Port port in m_arrSystemPorts)
                port.ValidateConfig();
            if (UpdateButtonsDevices)
                this.UpdateButtonsAndLists();
        }

        /// <summary>
        /// Lets each port check its settings against the current hardware lists, then rebinds the
        /// grids.
        /// </summary>
        public void ValidatePorts()
        {
            foreach (CKT_Port port in this.m_arrSystemPorts)
                port.ValidateConfig();
            UpdateButtonsAndLists();
        }

        /// <summary>
        /// Returns the live port list, so changes made by a caller act on the ports this page shows
        /// and saves.
        /// </summary>
        public ArrayList Ports
        {
            get
            {
                return m_arrSystemPorts;
            }
        }

        /// <summary>
        /// Wraps the configuration and validates it through ValidateTheDevicePortConfig, so the
        /// interface variants share one set of rules.
        /// </summary>
        public Boolean ValidateDevicePortConfig(IKT_DevicePortConfiguration DeviceConfig)
        {
            CKT_DeviceConfigurationWrapper Config = new CKT_DeviceConfigurationWrapper(DeviceConfig);
            Boolean retVal = ValidateTheDevicePortConfig(Config);
            Config = null;
            return retVal;
        }

        public Boolean ValidateDevicePortConfig(IKT_DevicePortConfiguration2 DeviceConfig)
        {
            CKT_DeviceConfigurationWrapper Config = new CKT_DeviceConfigurationWrapper(DeviceConfig);
            Boolean retVal = ValidateTheDevicePortConfig(Config);
            Config = null;
            return retVal;
        }

        /// <summary>
        /// Returns true for an unassigned device; for an assigned one, the port with that exact
        /// name must exist and have a type the device supports, in which case the device is bound
        /// to it; otherwise the device is set to "Unknown Port" with no comms device.
        /// </summary>
        private Boolean ValidateTheDevicePortConfig(CKT_DeviceConfigurationWrapper DeviceConfig)
        {
            Boolean retVal = false;

            if ((DeviceConfig.AssignedPort.Length == 0) || ("Not Assigned" == DeviceConfig.AssignedPort))
            {
                retVal = true;
            }
            else
            {
                // Example: a device on "COM1" supporting only "Ethernet", where port "COM1" has
                // type "Serial", stops at that port with false and ends up as "Unknown Port".
                foreach (CKT_Port port in m_arrSystemPorts)
                {
                    if (DeviceConfig.AssignedPort == port.PortName)
                    {
                        if (DeviceConfig.CommsDeviceTypes.Contains(port.CommsPortType))
                        {
                            port.UpdateWrappersCommsDevice(DeviceConfig);
                            DeviceConfig.AssignedPort = port.PortName;
                            retVal = true;
                            break;
                        }
                        else
                        {
                            retVal = false;
                            break;
                        }
                    }
                }
                if (!retVal)
                {
                    DeviceConfig.AssignedPort = "Unknown Port";
                    DeviceConfig.CommsDevice = null;
                }
            }
            return retVal;
        }

        /// <summary>
        /// Like PortNameUnique, but the port being checked is skipped by reference, so an edited
        /// port may keep its own name.
        /// </summary>
        public Boolean ValidatePortName(CKT_Port CheckingPort, String NameToCheck)
        {
            Boolean retVal = true;

            foreach (CKT_Port port in m_arrSystemPorts)
            {
                if (port == CheckingPort)
                    continue;
                if (port.PortName == NameToCheck)
                {
                    retVal = false;
                    break;
                }
            }
            return retVal;
        }

        /// <summary>
        /// Free COM ports are listed by the COM enumerator into the given control; nothing happens
        /// when that enumerator is absent.
        /// </summary>
        public void ListFreePorts(Int32 CurrentPort, ComboBox ListToPopulate)
        {
            if (m_ComPortEnumerator != null)
                m_ComPortEnumerator.ListFreePorts(CurrentPort, ListToPopulate);
        }

        public void ListFreePorts(Int32 CurrentPort, ListBox ListToPopulate)
        {
            if (m_ComPortEnumerator != null)
                m_ComPortEnumerator.ListFreePorts(CurrentPort, ListToPopulate);
        }

        /// <summary>
        /// Free Ethernet addresses are listed by the Ethernet enumerator, with the current address
        /// passed on.
        /// </summary>
        public void ListFreeAddresses(String CurrentAddress, ComboBox ListToPopulate)
        {
            if (m_ComPortEnumerator != null)
                m_EthernetPortEnumerator.ListFreePorts(CurrentAddress, ListToPopulate);
        }

        public void ListFreeAddresses(String CurrentAddress, ListBox ListToPopulate)
        {
            if (m_ComPortEnumerator != null)
                m_EthernetPortEnumerator.ListFreePorts(CurrentAddress, ListToPopulate);
        }

        /// <summary>
        /// For every Ethernet port, asks the application's detectable add-ins in turn to identify
        /// devices and write them into m_PortNames; the first detector that reports success ends
        /// the search for that port.
        /// </summary>
        public void GetEthernetPortNames()
        {
            try
            {
                Boolean retVal = false;
                if (m_EthernetPortEnumerator != null)
                {
                    ArrayList ports = m_EthernetPortEnumerator.GetPortList(false);
                    m_PortNames.Clear();
                    // The application is cast to CKT_Application to reach its add-ins; if the cast
                    // fails, the exception is logged by the catch below and m_PortNames stays
                    // cleared.
                    CKT_AddIns theAddins = ((CKT_Application)m_appTheApp).AddIns;
                    foreach (String port in ports)
                    {
                        foreach (IKT_Detectable detector in theAddins.Items)
                        {
                            retVal = detector.Detect(port, ref m_PortNames);
                            if (retVal)
                            {
                                retVal = false;
                                break;
                            }
                        }
                    }
                    ports.Clear();
                    ports = null;
                }
            }
            catch (System.Exception ex)
            {
                CKT_ErrorObject.AddError(KT_ErrorSeverity.ID_ERROR, ex.Message, "Comms Manager ListFreeAddresses");
            }
        }

        /// <summary>
        /// The setter replaces the table object, so the next GetEthernetPortNames clears and fills
        /// whatever table was set.
        /// </summary>
        public Hashtable PortNames
        {
            get { return m_PortNames; }
            set { m_PortNames = value; }
        }
        #endregion

        #region IKT_CommsManager2 Members

        /// <summary>
        /// Version-2 device types go into the same list as the first kind, with the same rule
        /// against duplicates.
        /// </summary>
        void IKT_CommsManagerSetUp2.AddCommsDeviceType(IKT_CommsDeviceType2 DeviceType)
        {
            if (!this.m_arrCommsDeviceTypes.Contains(DeviceType))
                this.m_arrCommsDeviceTypes.Add(DeviceType);

        }

        void IKT_CommsManagerSetUp2.RemoveCommsDeviceType(IKT_CommsDeviceType2 DeviceType)
        {
            if (this.m_arrCommsDeviceTypes.Contains(DeviceType))
                this.m_arrCommsDeviceTypes.Remove(DeviceType);
        }

        #endregion

        /// <summary>
        /// Edit and Delete are disabled while any online unit is assigned to the selected port, and
        /// enabled otherwise, overriding what UpdateButtonsAndLists set.
        /// </summary>
        private void m_dgPortList_Click(object sender, EventArgs e)
        {
            if (-1 != m_dgPortList.CurrentRowIndex)
            {
                Boolean attachedDevices = false;
                CKT_Port port = (CKT_Port)m_arrSystemPorts[m_dgPortList.CurrentRowIndex];
                foreach (CKT_DeviceConfigurationWrapper wrapper in m_arrDeviceList)
                {
                    if ((wrapper.AssignedPort == port.PortName) && (!(wrapper.UnitOffLine)))
                    {
                        attachedDevices = true;
                        break;
                    }
                }
                if (attachedDevices)
                {
                    this.m_btDeletePort.Enabled = false;
                    this.m_btEditPort.Enabled = false;
                }
                else
                {
                    this.m_btDeletePort.Enabled = true;
                    this.m_btEditPort.Enabled = true;
                }
            }
        }

        /// <summary>
        /// Import and Export are disabled while any unit in the device list is online; with an
        /// empty list both are enabled.
        /// </summary>
        private void AllowedToImportExport()
        {
            Boolean OnlineUnits = false;
            foreach (CKT_DeviceConfigurationWrapper wrapper in m_arrDeviceList)
            {
                if (!(wrapper.UnitOffLine))
                {
                    OnlineUnits = true;
                    break;
                }
            }
            if (OnlineUnits)
            {
                this.m_btImport.Enabled = false;
                this.m_btExport.Enabled = false;
            }
            else
            {
                this.m_btImport.Enabled = true;
                this.m_btExport.Enabled = true;
            }
        }

        /// <summary>
        /// Asks for confirmation with No as the default before re-enumerating ports and
        /// revalidating them.
        /// </summary>
        private void button1_Click(object sender, EventArgs e)
        {
            DialogResult retry = MessageBox.Show("Are you sure you want to reset the Comms Resources Yes\\No?\nThis will force all devices to go offline!",
                "Reset Comms Resources", MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button2);
            if (retry == DialogResult.Yes)
                FindAndValidatePorts();
        }

        /// <summary>
        /// Pending messages are handled first, then the wait cursor is shown during the search and
        /// the default cursor is set afterwards; the grids are not rebound here.
        /// </summary>
        private void FindAndValidatePorts()
        {
            Application.DoEvents();
            CKT_StaticFunctions.CursorWaiting();
            this.FindDevices(false);
            CKT_StaticFunctions.CursorDefault();
        }

        /// <summary>
        /// Handlers are added and removed while holding a lock on the page, so concurrent
        /// subscribers do not lose each other's delegates.
        /// </summary>
        public event CloseCommsManager OnClose
        {
            add
            {
                lock (this)
                {
                    this.m_evOnClose += value;
                }
            }
            remove
            {
                lock (this)
                {
                    this.m_evOnClose -= value;
                }
            }
        }

        /// <summary>
        /// Same locking rule as OnClose; the Import handler raises this event.
        /// </summary>
        public event SetAllDevicesOffline OnSetAllDevicesOffline
        {
            add
            {
                lock (this) this.m_evOnSetAllDevicesOffline += value;
            }
            remove
            {
                lock (this) this.m_evOnSetAllDevicesOffline -= value;
            }
        }
    }
}
