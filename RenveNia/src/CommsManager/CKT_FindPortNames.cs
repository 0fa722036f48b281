/*
 * Dialog that lists the PC's serial and Ethernet ports and can run a search that names the devices
 * on the Ethernet ports. The refresh button rebuilds both lists synchronously on the form's
 * thread. The start button does the same refresh, then starts a thread that hands the Ethernet
 * ports and the application's add-in list to CKT_FindEtherNetPortNamesWorker, which reports back
 * through the three public delegates. ThreadFinished, posted when the worker ends or is stopped,
 * either passes the found names to the parent or resets the progress bar after a cancel. Both
 * buttons first take the active document offline when it supports that, and give the parent an
 * empty name table.
 */
using System;
using System.Drawing;
using System.Collections;
using System.ComponentModel;
using System.Windows.Forms;
using RenreVio;
using System.Threading;

namespace RenveNia.CommsManager
{
    /// <summary>
    /// Summary description for CKT_FindPortNames.
    /// </summary>
    public class CKT_FindPortNames : Form
    {
        /// <summary>
        /// Its PortNames table is what UpdateComboBoxes reads names from, and both buttons replace
        /// it with an empty table before searching.
        /// </summary>
        private CKT_CommsManager m_frmParent = null;
        /// <summary>
        /// Filled by the worker through a ref parameter. After a completed search the parent is
        /// handed this same table instance.
        /// </summary>
        private Hashtable m_PortNames = new Hashtable();
        private CKT_COMPortEnumerator m_ComPortEnumerator = null;

        // Ethernet controls
        private RenreVio.Comms.CKT_EthernetPortEnumerator m_EthernetPortEnumerator = null;

        // Delegates
        public DelegateUpdateStatusBar m_DelegateUpdateStatusBar;
        /// <summary>
        /// These delegate fields are public so the worker can post UpdateStatusBar, ThreadFinished
        /// and UpdateProgress to this form with BeginInvoke. They are created in the constructor
        /// and nulled in Dispose.
        /// </summary>
        public DelegateThreadFinished m_DelegateThreadFinished;
        public DelegateUpdateProgressBar m_DelegateUpdateProgressBar;

        // Controls
        private System.Windows.Forms.StatusBar m_StatusBar;
        private System.Windows.Forms.ProgressBar m_Progressbar;
        private System.Windows.Forms.Button m_btCancelFindPorts;
        private System.Windows.Forms.Button m_btStart;
        private System.Windows.Forms.Button m_btExit;
        private System.Windows.Forms.Label m_lblSerial;
        private System.Windows.Forms.Label m_lblEthernet;
        private System.Windows.Forms.Button m_btFindPorts;
        private System.Windows.Forms.ListBox m_lbxComPorts;
        private System.Windows.Forms.ToolTip m_toolTip1;
        private System.Windows.Forms.ListBox m_lbxEthernetPorts;
        private System.ComponentModel.IContainer components;

        // Threads
        private Thread m_WorkerThread = null;
        /// <summary>
        /// The cancel handler sets the stop event and the worker polls it after each port. The
        /// worker sets the stopped event when it exits for that reason. Both start unsignalled and
        /// are reset before each search.
        /// </summary>
        ManualResetEvent m_EventStopThread = null;
        ManualResetEvent m_EventThreadStopped = null;
        /// <summary>
        /// Worker object of the current search, kept so that cancel can clear its
        /// ContinueProcessing flag. It is null until the first search starts.
        /// </summary>
        CKT_FindEtherNetPortNamesWorker m_EthernetNamesWorkerThread = null;        
        /// <summary>
        /// Set by cancel and cleared by start. WorkerFindNames and ThreadFinished read it to tell a
        /// cancelled run from a completed one.
        /// </summary>
        private bool m_bCancelled = false;

        public CKT_FindPortNames(CKT_CommsManager frmParent, CKT_COMPortEnumerator ComPortEnumerator, RenreVio.Comms.CKT_EthernetPortEnumerator EthernetPortEnumerator)
        {
            //
            // Required for Windows Form Designer support
            //
            InitializeComponent();

            // Parent
            m_frmParent = frmParent;
            // Com Ports
            m_ComPortEnumerator = ComPortEnumerator;

            // Ethernet PortEnumerator
            m_EthernetPortEnumerator = EthernetPortEnumerator;

            // Delegates
            m_DelegateUpdateStatusBar = new DelegateUpdateStatusBar(UpdateStatusBar);
            m_DelegateThreadFinished = new DelegateThreadFinished(ThreadFinished);
            m_DelegateUpdateProgressBar = new DelegateUpdateProgressBar(UpdateProgress);

            m_EventStopThread = new ManualResetEvent(false);
            m_EventThreadStopped = new ManualResetEvent(false);
        }

        /// Clean up any resources being used.
        ///
        protected override void Dispose(bool disposing)
        {
            // Only the disposing path releases components and closes the two events.
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }

                m_frmParent = null;
                m_ComPortEnumerator = null;
                m_EthernetPortEnumerator = null;

                m_DelegateUpdateStatusBar = null;
                m_DelegateThreadFinished = null;
                m_DelegateUpdateProgressBar = null;

                m_EthernetNamesWorkerThread = null;

                m_EventStopThread.Close();
                m_EventStopThread = null;
                m_EventThreadStopped.Close();
                m_EventThreadStopped = null;
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code
        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.m_StatusBar = new System.Windows.Forms.StatusBar();
            this.m_Progressbar = new System.Windows.Forms.ProgressBar();
            this.m_btCancelFindPorts = new System.Windows.Forms.Button();
            this.m_btStart = new System.Windows.Forms.Button();
            this.m_btExit = new System.Windows.Forms.Button();
            this.m_lblSerial = new System.Windows.Forms.Label();
            this.m_lblEthernet = new System.Windows.Forms.Label();
            this.m_btFindPorts = new System.Windows.Forms.Button();
            this.m_lbxComPorts = new System.Windows.Forms.ListBox();
            this.m_toolTip1 = new System.Windows.Forms.ToolTip(this.components);
            this.m_lbxEthernetPorts = new System.Windows.Forms.ListBox();
            this.SuspendLayout();
            // 
            // m_StatusBar
            // 
            this.m_StatusBar.Location = new System.Drawing.Point(0, 513);
            this.m_StatusBar.Name = "m_StatusBar";
            this.m_StatusBar.Size = new System.Drawing.Size(778, 30);
            this.m_StatusBar.TabIndex = 0;
            this.m_toolTip1.SetToolTip(this.m_StatusBar, "Status Messages are displayed here");
            // 
            // m_Progressbar
            // 
            this.m_Progressbar.Location = new System.Drawing.Point(8, 488);
            this.m_Progressbar.Name = "m_Progressbar";
            this.m_Progressbar.Size = new System.Drawing.Size(768, 28);
            this.m_Progressbar.TabIndex = 20;
            this.m_toolTip1.SetToolTip(this.m_Progressbar, "Progress bar");
            // 
            // m_btCancelFindPorts
            // 
            this.m_btCancelFindPorts.Enabled = false;
            this.m_btCancelFindPorts.Location = new System.Drawing.Point(608, 184);
            this.m_btCancelFindPorts.Name = "m_btCancelFindPorts";
            this.m_btCancelFindPorts.Size = new System.Drawing.Size(168, 40);
            this.m_btCancelFindPorts.TabIndex = 19;
            this.m_btCancelFindPorts.Text = "Cancel";
            this.m_toolTip1.SetToolTip(this.m_btCancelFindPorts, "Cancel Finding Ethernet Device Names");
            this.m_btCancelFindPorts.Click += new System.EventHandler(this.m_btCancelFindPorts_Click);
            // 
            // m_btStart
            // 
            this.m_btStart.Location = new System.Drawing.Point(608, 144);
            this.m_btStart.Name = "m_btStart";
            this.m_btStart.Size = new System.Drawing.Size(168, 40);
            this.m_btStart.TabIndex = 21;
            this.m_btStart.Text = "Find Ethernet Device Names";
            this.m_toolTip1.SetToolTip(this.m_btStart, "Find the device types and names of devices connected to available Ethernet ports");
            this.m_btStart.Click += new System.EventHandler(this.m_btStart_Click);
            // 
            // m_btExit
            // 
            this.m_btExit.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.m_btExit.Location = new System.Drawing.Point(608, 440);
            this.m_btExit.Name = "m_btExit";
            this.m_btExit.Size = new System.Drawing.Size(168, 40);
            this.m_btExit.TabIndex = 22;
            this.m_btExit.Text = "Exit";
            this.m_toolTip1.SetToolTip(this.m_btExit, "Exit back to the Comms Manager");
            this.m_btExit.Click += new System.EventHandler(this.m_btExit_Click);
            // 
            // m_lblSerial
            // 
            this.m_lblSerial.Location = new System.Drawing.Point(8, 8);
            this.m_lblSerial.Name = "m_lblSerial";
            this.m_lblSerial.Size = new System.Drawing.Size(200, 23);
            this.m_lblSerial.TabIndex = 25;
            this.m_lblSerial.Text = "Discovered Serial Devices";
            // 
            // m_lblEthernet
            // 
            this.m_lblEthernet.Location = new System.Drawing.Point(8, 216);
            this.m_lblEthernet.Name = "m_lblEthernet";
            this.m_lblEthernet.Size = new System.Drawing.Size(248, 23);
            this.m_lblEthernet.TabIndex = 26;
            this.m_lblEthernet.Text = "Discovered Ethernet Devices";
            // 
            // m_btFindPorts
            // 
            this.m_btFindPorts.Location = new System.Drawing.Point(608, 32);
            this.m_btFindPorts.Name = "m_btFindPorts";
            this.m_btFindPorts.Size = new System.Drawing.Size(168, 40);
            this.m_btFindPorts.TabIndex = 27;
            this.m_btFindPorts.Text = "Refresh Device Lists";
            this.m_toolTip1.SetToolTip(this.m_btFindPorts, "Search for new Serial and Ethernet devices");
            this.m_btFindPorts.Click += new System.EventHandler(this.m_btFindPorts_Click);
            // 
            // m_lbxComPorts
            // 
            this.m_lbxComPorts.ItemHeight = 20;
            this.m_lbxComPorts.Location = new System.Drawing.Point(8, 32);
            this.m_lbxComPorts.Name = "m_lbxComPorts";
            this.m_lbxComPorts.SelectionMode = System.Windows.Forms.SelectionMode.None;
            this.m_lbxComPorts.Size = new System.Drawing.Size(592, 184);
            this.m_lbxComPorts.Sorted = true;
            this.m_lbxComPorts.TabIndex = 28;
            this.m_toolTip1.SetToolTip(this.m_lbxComPorts, "List of Serial Ports on this PC");
            // 
            // m_lbxEthernetPorts
            // 
            this.m_lbxEthernetPorts.ItemHeight = 20;
            this.m_lbxEthernetPorts.Location = new System.Drawing.Point(8, 240);
            this.m_lbxEthernetPorts.Name = "m_lbxEthernetPorts";
            this.m_lbxEthernetPorts.SelectionMode = System.Windows.Forms.SelectionMode.None;
            this.m_lbxEthernetPorts.Size = new System.Drawing.Size(592, 244);
            this.m_lbxEthernetPorts.Sorted = true;
            this.m_lbxEthernetPorts.TabIndex = 29;
            this.m_toolTip1.SetToolTip(this.m_lbxEthernetPorts, "List of Ethernet Ports on this PC");
            // 
            // CKT_FindPortNames
            // 
            this.AutoScale = false;
            this.AutoScaleBaseSize = new System.Drawing.Size(8, 19);
            this.CancelButton = this.m_btExit;
            this.ClientSize = new System.Drawing.Size(778, 543);
            this.ControlBox = false;
            this.Controls.Add(this.m_lbxEthernetPorts);
            this.Controls.Add(this.m_lbxComPorts);
            this.Controls.Add(this.m_btFindPorts);
            this.Controls.Add(this.m_lblEthernet);
            this.Controls.Add(this.m_lblSerial);
            this.Controls.Add(this.m_btExit);
            this.Controls.Add(this.m_btStart);
            this.Controls.Add(this.m_Progressbar);
            this.Controls.Add(this.m_btCancelFindPorts);
            this.Controls.Add(this.m_StatusBar);
            this.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((byte)(0)));
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedToolWindow;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "CKT_FindPortNames";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Detect Devices";
            this.Load += new System.EventHandler(this.CKT_FindPortNames_Load);
            this.ResumeLayout(false);
        }
        #endregion
      
        /// <summary>
        /// Called on the form's thread for each step the worker posts. Each call advances the bar
        /// by Step, which WorkerFindNames sets to 5.
        /// </summary>
        public void UpdateProgress()
        {
            m_Progressbar.PerformStep();
            m_Progressbar.Invalidate();
            BringToFront();
            CKT_StaticFunctions.CursorWaiting();
        }

        /// <summary>
        /// Called directly on the form's thread or posted by the worker through
        /// m_DelegateUpdateStatusBar.
        /// </summary>
        public void UpdateStatusBar(string s)
        {
            m_StatusBar.Text = s;
            CKT_StaticFunctions.CursorWaiting();
        }

        /// <summary>
        /// The confirmation defaults to No (Button2). On Yes the lists are refreshed synchronously
        /// and then a worker thread runs the naming search. If preparation throws, the error is
        /// logged, the controls are restored and no thread starts.
        /// </summary>
        private void m_btStart_Click(object sender, System.EventArgs e)
        {
            if (DialogResult.Yes == MessageBox.Show("Are you sure you want to find the names of devices connected to this PC\nAccepting will turn all devices Offline.\n",
                "Find Ethernet Devices and their Names attached to this PC", MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button2))
            {
                Application.DoEvents();
                
                // find the ports
                try
                {
                    CKT_StaticFunctions.CursorWaiting();

                    // Toggle all devices offline
                    IKT_Document document = m_frmParent.theApplication.ActiveDocument;
                    // GoOffline is only called on documents that implement IKT_Document5; other
                    // documents are left as they are. The one-second sleep that follows lets the
                    // offline messages go out before any port is probed.
                    if( document != null )
                    {
                        if( document is IKT_Document5 )
                        {
                            ((IKT_Document5)document).GoOffline(null);
                        }
                    }
                    // Give it chance to send the messages and all devices appear offline
                    Thread.Sleep(1000);
                    CKT_StaticFunctions.CursorDefault();

                    // Make sure the list is empty
                    m_frmParent.PortNames = new Hashtable();
                    m_Progressbar.Value = 0;
                    
                    // Cleared before the thread starts so that WorkerFindNames does not treat a
                    // new run as cancelled by an earlier Cancel click.
                    m_bCancelled = false;
                    // enable/disable buttons
                    m_btStart.Enabled = false;
                    // Only Cancel stays usable during the search; ThreadFinished enables Start and
                    // Exit again.
                    m_btCancelFindPorts.Enabled = true;
                    m_btExit.Enabled = false;

                    // Disable the port enumerators while thread is running
                    m_lbxComPorts.Enabled = false;
                    m_lbxEthernetPorts.Enabled = false;

                    // status bar update
                    UpdateStatusBar("Finding Port Numbers");
                    // Rebuilds the serial and Ethernet port lists before the worker reads the
                    // Ethernet list with GetPortList.
                    FindAndValidatePorts();
                    CKT_StaticFunctions.CursorWaiting();

                    // Clears any signal left over from a cancelled run. If the stop event were
                    // still set, the new worker would see it and quit after its first port.
                    m_EventStopThread.Reset();
                    m_EventThreadStopped.Reset();
                }
                catch (Exception ex)
                {
                    CKT_ErrorObject.AddError(KT_ErrorSeverity.ID_ERROR, ex.Message, "Error Finding Ethernet Ports");

                    m_btStart.Enabled = true;
                    m_btCancelFindPorts.Enabled = false;
                    m_btExit.Enabled = true;

                    // Enable the port enumerators when thread is not running
                    m_lbxComPorts.Enabled = true;
                    m_lbxEthernetPorts.Enabled = true;
                    // Nothing was prepared, so no search is started.
                    return;
                }
                // -----------------------------------
                // Start Ethernet Worker Thread
                //
                m_WorkerThread = new Thread(new ThreadStart(WorkerFindNames));
                m_WorkerThread.Name = "FindingPortNames";
                // Start returns at once, and this handler then returns to the message loop so the
                // worker's posted updates can run.
                m_WorkerThread.Start();

                CKT_StaticFunctions.CursorWaiting();
            }
        }
        private void WorkerFindNames()
        {
            // Runs on the worker thread, so the progress bar and status bar are set on the form's
            // thread through BeginInvoke.
            ArrayList Ports = m_EthernetPortEnumerator.GetPortList(true);  // Sorted
            // Both lists are read on the worker thread. Entries of AddIns.Items that do not
            // implement IKT_Detectable still cost progress steps.
            ArrayList DeviceTypeList = ((CKT_Application)m_frmParent.theApplication).AddIns.Items;

            BeginInvoke(new MethodInvoker(delegate
            {
                m_Progressbar.Value = 5;
                m_Progressbar.Step = 5;
                // Example: 3 device types and 4 ports give ((3*4)+3+1)*5 = 80, with the bar
                // starting at 5 and stepping by 5. Each port adds up to one step per type tried
                // plus one from the worker's finally. On a completed run ThreadFinished sets the
                // bar to Maximum anyway.
                m_Progressbar.Maximum = ((DeviceTypeList.Count * Ports.Count) + DeviceTypeList.Count + 1) * 5;
            }));

            BeginInvoke(m_DelegateUpdateStatusBar, new object[] { "Finding Port Names" });
            if (m_EthernetNamesWorkerThread != null)
            {
                m_EthernetNamesWorkerThread = null;
            }
            // If Cancel was pressed before this point, no search runs and ThreadFinished is posted
            // directly, so the buttons are still restored.
            if (!m_bCancelled)
            {
                // After a completed run the parent holds this same table. The start handler gives
                // the parent a new table before this thread starts, so this clear does not empty
                // the parent's names.
                m_PortNames.Clear();
                m_EthernetNamesWorkerThread = new CKT_FindEtherNetPortNamesWorker(m_EventStopThread, m_EventThreadStopped);
                // Runs synchronously on this thread until all ports are done or the stop event is
                // seen. The worker posts ThreadFinished itself in both cases.
                m_EthernetNamesWorkerThread.FindPortNames(DeviceTypeList, Ports, ref m_PortNames, this);
            }
            else
            {
                BeginInvoke(m_DelegateThreadFinished);
            }
        }       

        // This method is called when the thread is finished.
        // However, it may get invoked when the thread is cancelled, in which case it does not run the search.
        private void ThreadFinished()
        {
            
            if (!m_bCancelled) // it is actually finished all the searching
            {
                m_Progressbar.Value = m_Progressbar.Maximum;
                // The parent now shares m_PortNames, and UpdateComboBoxes below reads it back
                // through m_frmParent.PortNames to relabel the Ethernet list.
                m_frmParent.PortNames = m_PortNames;
                UpdateComboBoxes();
                m_lbxComPorts.Enabled = true;
                m_lbxEthernetPorts.Enabled = true;
                UpdateStatusBar("Finished");
            }
            else // it is not actually finished, its just finshing because it was cancelled.
            {
                // After a cancel the list boxes stay disabled, as the status text says.
                m_Progressbar.Value = 0;
                UpdateStatusBar("Cancelled.  Port Lists disabled.");
            }
            
            m_btStart.Enabled = true;
            m_btCancelFindPorts.Enabled = false;
            m_btExit.Enabled = true;

            Cursor.Current = Cursors.Default;
            Invalidate();
            // Runs for both outcomes; on a completed run the parent's name table has already been
            // replaced above.
            m_frmParent.ValidatePorts();

            Application.DoEvents();
        }
        /// <summary>
        /// Runs on the form's thread and blocks it until the worker thread has ended or has
        /// signalled that it stopped.
        /// </summary>
        private void m_btCancelFindPorts_Click(object sender, System.EventArgs e)
        {
            // If applicable this will cancel the WorkerFindNames Thread
            if (m_EthernetNamesWorkerThread != null)
            {
                m_EthernetNamesWorkerThread.ContinueProcessing = false;
            }

            // Set before the wait so that the ThreadFinished call posted by the stopping worker
            // takes the cancelled branch.
            m_bCancelled = true;

            //This will finish the worker thread
            if (m_WorkerThread != null)
            {
                if (m_WorkerThread.IsAlive)
                {
                    // Wait for thread to stop
                    m_EventStopThread.Set();
                    while (m_WorkerThread.IsAlive)
                    {
                        // Polls in 100 ms slices. The outer loop also ends if the thread finishes
                        // without signalling, for example when it completes its last port during
                        // the wait.
                        if (System.Threading.WaitHandle.WaitAll(new ManualResetEvent[] { m_EventThreadStopped }, 100, true))
                        {
                            break;
                        }
                    }
                }
            }
            // ThreadFinished, queued by the worker, runs after this handler returns. It zeroes the
            // bar again and restores the buttons.
            m_Progressbar.Value = 0;
        }

        private void CKT_FindPortNames_Load(object sender, System.EventArgs e)
        {
            UpdateStatusBar("");
            m_Progressbar.Value = 0;
            // Load only lists the ports and does not search, so Ethernet entries carry names only
            // if the parent already holds some.
            UpdateComboBoxes();
        }

        private void UpdateComboBoxes()
        {
            m_lbxEthernetPorts.Sorted = true;
            m_lbxComPorts.Sorted = true;

            // Fills the serial list box. An empty result is replaced by help lines, and Sorted is
            // turned off first so those lines keep their order.
            m_ComPortEnumerator.ListofAvailableComPorts(m_lbxComPorts);

            if (m_lbxComPorts.Items.Count <= 0)
            {
                m_lbxComPorts.Sorted = false;
                m_lbxComPorts.Items.Add("No Com Ports Found.");
                m_lbxComPorts.Items.Add("");
                m_lbxComPorts.Items.Add("This may be because:");
                m_lbxComPorts.Items.Add("a) PC has no physical ports.");
                m_lbxComPorts.Items.Add("b) USB or Ethernet to serial device not connected or switched on.");
                m_lbxComPorts.Items.Add("c) USB to serial device was plugged in after Elgar started.");
                m_lbxComPorts.Items.Add("d) USB to serial device has not been correctly configured.");
                m_lbxComPorts.Items.Add("e) Ethernet to serial device not correctly configured.");
            }

            m_EthernetPortEnumerator.ListAllAvailablePorts(m_lbxEthernetPorts);

            // Put the parsed device names into the port list
            if( m_frmParent != null )
            {
                // Looked up by the exact list box text; the value found replaces that entry.
                Hashtable PortNames = m_frmParent.PortNames;

                // With an empty table the Ethernet entries stay as the enumerator listed them.
                // Once any name exists, each unmatched entry gets " Device Unknown" appended.
                // Example: a table holding only key A, and a list [A, B], gives [table value for
                // A, "B Device Unknown"].
                if (PortNames.Count > 0)
                {
                    {
                        string s;
                        // Each item is replaced in place at the same index, so the loop count is
                        // unchanged and no item is skipped. Sorting is off while it is done, or the
                        // insert would put the name where it sorts.
                        m_lbxEthernetPorts.Sorted = false;
                        for (int i = 0; i < m_lbxEthernetPorts.Items.Count; i++)
                        {
                            s = (string)m_lbxEthernetPorts.Items[i];
                            if (PortNames.Contains(s))
                            {
                                m_lbxEthernetPorts.Items.RemoveAt(i);
                                m_lbxEthernetPorts.Items.Insert(i, PortNames[s]);
                            }
                            else
                            {
                                m_lbxEthernetPorts.Items.RemoveAt(i);
                                m_lbxEthernetPorts.Items.Insert(i, s + " Device Unknown");
                            }
                        }
                    }
                }
            }

            // Relabelling keeps the item count, so this only fires when the enumerator listed no
            // Ethernet ports.
            if (m_lbxEthernetPorts.Items.Count <= 0)
            {
                m_lbxEthernetPorts.Sorted = false;
                m_lbxEthernetPorts.Items.Add("No Ethernet Ports Found");
                m_lbxEthernetPorts.Items.Add("");
                m_lbxEthernetPorts.Items.Add("This may be because:");
                m_lbxEthernetPorts.Items.Add("a) There are no ethernet devices in the system.");
                m_lbxEthernetPorts.Items.Add("b) Devices are not switched on.");
                m_lbxEthernetPorts.Items.Add("c) Devices have an unreachable network range;");
                m_lbxEthernetPorts.Items.Add("   e.g. PC is on 192.168 range, Device is on 10.20 range.");
                m_lbxEthernetPorts.Items.Add("d) Devices are not connected to the network.");
                m_lbxEthernetPorts.Items.Add("e) Elgar is running behind a fire wall, which is blocking outgoing messages.");
                m_lbxEthernetPorts.Items.Add("f) PC network adapter has been configured to filter certain ethernet packets.");
            }
        }

        /// <summary>
        /// Rebuilds both enumerator lists on the form's thread, with a 150 ms pause between the
        /// serial and Ethernet passes, then runs the parent's ValidatePorts.
        /// </summary>
        private void FindDevices()
        {
            CKT_StaticFunctions.CursorWaiting();
            m_StatusBar.Text = "Generating Serial Port List";
            m_ComPortEnumerator.GetComPortList();
            Thread.Sleep(150);

            m_StatusBar.Text = "Generating Ethernet Port List";
            m_EthernetPortEnumerator.RegeneratePortList();
            m_frmParent.ValidatePorts();
        }

        /// <summary>
        /// Used by the start handler; the refresh button runs the same FindDevices and
        /// UpdateComboBoxes sequence inline.
        /// </summary>
        private void FindAndValidatePorts()
        {
            Application.DoEvents();
            CKT_StaticFunctions.CursorWaiting();
            FindDevices();
            UpdateComboBoxes();
            CKT_StaticFunctions.CursorDefault();
        }

        private void m_btExit_Click(object sender, System.EventArgs e)
        {
            Close();
        }

        /// <summary>
        /// Takes the same offline, clear and refresh steps as the start handler but without a
        /// worker thread. Because the parent's table has just been replaced with an empty one, the
        /// Ethernet list shows no device names afterwards.
        /// </summary>
        private void m_btFindPorts_Click(object sender, System.EventArgs e)
        {
            m_Progressbar.Value = 0;
            
            if (DialogResult.Yes == MessageBox.Show("Are you sure you want to search for new Serial and Ethernet Ports Yes\\No?\nAccepting will turn all devices Offline.\nThis will also remove the names of devices from the list.",
                "Find Serial and Ethernet Devices attached to this PC", MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button2))
            {
                Application.DoEvents();
                CKT_StaticFunctions.CursorWaiting();
                // Toggle all devices offline
                IKT_Document document = m_frmParent.theApplication.ActiveDocument;
                if (document != null)
                {
                    if (document is IKT_Document5)
                    {
                        ((IKT_Document5)document).GoOffline(null);
                    }
                }
                // Give it chance to send the messages
                System.Threading.Thread.Sleep(1000);

                // Make sure the list is empty
                m_frmParent.PortNames = new Hashtable();
                CKT_StaticFunctions.CursorWaiting();
                FindDevices();
                UpdateComboBoxes();
                CKT_StaticFunctions.CursorDefault();
                m_StatusBar.Text = "Finished";
            }
            else
            {
                // Declining leaves the lists and names untouched and only clears the status text.
                m_StatusBar.Text = "";
            }
        }
    }
}
