/*
 * A modal dialog that also holds one communications port's data. The user names the port and picks
 * a device type from a combo box. The chosen type object, which is itself a WinForms control, is
 * laid over the edit panel so its settings can be edited. Callers set the type list through
 * CommsDeviceTypes, optionally call Initialise with the port's current type and set Editing and
 * AssignedCommonTypes, and then show the dialog; Load rebuilds the combo, and the OK handler turns
 * the selection into m_CommsType and creates or reinitialises the comms device from the type's
 * ProgID. Combo index 0 is the "No Port Type" entry, so combo index n maps to type list index n -
 * 1. The same type and device fields back XML persistence, memento snapshots and Clone, and each
 * of these handles the two type interfaces and the two device interfaces side by side.
 */
using System;
using System.Drawing;
using System.Collections;
using System.ComponentModel;
using System.Windows.Forms;
using RenreVioCommsLib;
using System.Xml;
using System.Runtime.InteropServices;

namespace RenreVio
{
	/// <summary>
    /// CKT_Port dialog.
	/// </summary>
	public class CKT_Port : System.Windows.Forms.Form, IKT_XMLPersist, IKT_Memento
	{
        /// <summary>
        /// Written as the Ver attribute of the PORT element. ReadXML loads a file whose version is
        /// at or below this value and rejects a newer one.
        /// </summary>
        private const int mk_nClassVersion  = 1;

        // Dialog controls
        private System.ComponentModel.IContainer components;
        /// <summary>
        /// Limited to 12 characters by MaxLength in the designer setup. Its text is copied into
        /// m_sPortName only when OK passes validation, and it is filled from m_sPortName at Load.
        /// </summary>
        private System.Windows.Forms.TextBox m_txtPortName;
        private System.Windows.Forms.Button m_btCancel;
        private System.Windows.Forms.ToolTip m_ToolTips;
        private System.Windows.Forms.Label m_lblPortType;
        private System.Windows.Forms.Label m_lblPortName;
        private System.Windows.Forms.ComboBox m_cbPortType;
        /// <summary>
        /// Placeholder area at (0,64), 536 by 272 pixels. The selected device type's own control is
        /// positioned exactly over it.
        /// </summary>
        private System.Windows.Forms.Panel m_EditPanel;
        private System.Windows.Forms.Button m_btOK;

        // Port Data
        object                      m_CommsType  = null;
        /// <summary>
        /// m_CommsType above holds the chosen type as either an IKT_CommsDeviceType or an
        /// IKT_CommsDeviceType2, and is cast to Control when it is disposed. This field holds the
        /// live device built from that type's ProgID, either a native IKT_CommsDevice or an
        /// IKT_ManagedCommsDevice. It is null when no type is chosen or creation failed.
        /// </summary>
        object                      m_CommsDevice  = null;
        /// <summary>
        /// Asked by ValidatePortSettings whether a name is unique. After ReadXML loads a type, the
        /// same object is handed to that type as its comms manager under other interface casts.
        /// </summary>
        IKT_CommsManagerPort        m_CommsManager = null;
        /// <summary>
        /// Copied into the name text box at Load and written as the Name attribute, so a port that
        /// is never named persists with this default.
        /// </summary>
        string                      m_sPortName  = "Unnamed";

        // List of comms device types that can be used
        ArrayList                   m_arrCommsDeviceTypeList = null;
        /// <summary>
        /// When non-empty, Load fills the combo from this list instead of from all of
        /// m_arrCommsDeviceTypeList (the full list above, one object per type, each also a
        /// Control). Combo positions then no longer line up with the type list.
        /// </summary>
        ArrayList                   m_arrAssignedCommonTypes = null; 
        /// <summary>
        /// Mirrors the full type list with "No Port Type" at position 0, so IndexOf(name) - 1 gives
        /// a name's index in m_arrCommsDeviceTypeList. The OK handler relies on this when the combo
        /// shows only assigned types.
        /// </summary>
        ArrayList                   m_arrCommsDeviceStrings = null;
        /// <summary>
        /// When true, Load locks the type combo for a port that already has a type. In that case OK
        /// reinitialises an existing device rather than always creating a new one.
        /// </summary>
        bool m_bEditing = false;
		/// <summary>
		/// Constructor for the dialog
		/// </summary>
        public CKT_Port(IKT_CommsManagerPort CommsManager)
        {
            // Kept for name validation, for Clone, and for hooking loaded types up to the manager
            // in ReadXML.
            m_CommsManager = CommsManager;
   
			// Required designer variable.
			InitializeComponent();

            // The three lists start empty, so the CommsDeviceTypes setter can be called right
            // after construction and can clear and fill them without null checks.
            m_arrCommsDeviceTypeList = new ArrayList();
            m_arrCommsDeviceStrings = new ArrayList();
            m_arrAssignedCommonTypes = new ArrayList();
        }

        /// <summary>
        /// Sets the port's current type object, first disposing any previous one as a Control. The
        /// object passed is stored by reference, not copied. Call this after CommsDeviceTypes so
        /// that Load can find and select the type by name. If disposing the old type throws, the
        /// error is reported and the new type is not stored.
        /// </summary>
        public void Initialise(object CommsType)
        {
            // Set initialisation parameters up
            try
            {
                if ( m_CommsType != null )
                {
                    ((Control)m_CommsType).Dispose();
                    m_CommsType = null;
                }
                m_CommsType = CommsType;
            }
            catch ( Exception e)
            {
                CKT_ErrorObject.AddError(KT_ErrorSeverity.ID_ERROR, e.Message, "Initialise Port Error");
            }
        }

        /// <summary>
		/// Designer Code
		/// </summary>
		private void InitializeComponent()
		{
            this.components = new System.ComponentModel.Container();
            this.m_cbPortType = new System.Windows.Forms.ComboBox();
            this.m_txtPortName = new System.Windows.Forms.TextBox();
            this.m_btCancel = new System.Windows.Forms.Button();
            this.m_ToolTips = new System.Windows.Forms.ToolTip(this.components);
            this.m_btOK = new System.Windows.Forms.Button();
            this.m_lblPortType = new System.Windows.Forms.Label();
            this.m_lblPortName = new System.Windows.Forms.Label();
            this.m_EditPanel = new System.Windows.Forms.Panel();
            this.SuspendLayout();
            // 
            // m_cbPortType
            // 
            this.m_cbPortType.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.m_cbPortType.Items.AddRange(new object[] {
            "No Port Type"});
            this.m_cbPortType.Location = new System.Drawing.Point(104, 16);
            this.m_cbPortType.Name = "m_cbPortType";
            this.m_cbPortType.Size = new System.Drawing.Size(216, 21);
            this.m_cbPortType.TabIndex = 0;
            this.m_ToolTips.SetToolTip(this.m_cbPortType, "Choose Port Type");
            this.m_cbPortType.SelectedIndexChanged += new System.EventHandler(this.m_cbPortType_SelectedIndexChanged);
            // 
            // m_txtPortName
            // 
            this.m_txtPortName.Location = new System.Drawing.Point(104, 40);
            this.m_txtPortName.MaxLength = 12;
            this.m_txtPortName.Name = "m_txtPortName";
            this.m_txtPortName.Size = new System.Drawing.Size(120, 20);
            this.m_txtPortName.TabIndex = 1;
            this.m_txtPortName.Text = "";
            this.m_ToolTips.SetToolTip(this.m_txtPortName, "Enter Unique Name of Port (12 chars)");
            // 
            // m_btCancel
            // 
            this.m_btCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.m_btCancel.Location = new System.Drawing.Point(456, 344);
            this.m_btCancel.Name = "m_btCancel";
            this.m_btCancel.TabIndex = 4;
            this.m_btCancel.Text = "Cancel";
            this.m_ToolTips.SetToolTip(this.m_btCancel, "Cancel Port Changes");
            this.m_btCancel.Click += new System.EventHandler(this.m_btCancel_Click);
            // 
            // m_btOK
            // 
            this.m_btOK.Location = new System.Drawing.Point(376, 344);
            this.m_btOK.Name = "m_btOK";
            this.m_btOK.TabIndex = 10;
            this.m_btOK.Text = "OK";
            this.m_ToolTips.SetToolTip(this.m_btOK, "Accept Port Change");
            this.m_btOK.Click += new System.EventHandler(this.m_btOK_Click);
            // 
            // m_lblPortType
            // 
            this.m_lblPortType.Location = new System.Drawing.Point(0, 16);
            this.m_lblPortType.Name = "m_lblPortType";
            this.m_lblPortType.TabIndex = 6;
            this.m_lblPortType.Text = "Port Type";
            this.m_lblPortType.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // m_lblPortName
            // 
            this.m_lblPortName.Location = new System.Drawing.Point(0, 40);
            this.m_lblPortName.Name = "m_lblPortName";
            this.m_lblPortName.TabIndex = 7;
            this.m_lblPortName.Text = "Port Name";
            this.m_lblPortName.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // m_EditPanel
            // 
            this.m_EditPanel.Location = new System.Drawing.Point(0, 64);
            this.m_EditPanel.Name = "m_EditPanel";
            this.m_EditPanel.Size = new System.Drawing.Size(536, 272);
            this.m_EditPanel.TabIndex = 9;
            // 
            // CKT_Port
            // 
            this.AcceptButton = this.m_btOK;
            this.AutoScale = false;
            this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
            this.CancelButton = this.m_btCancel;
            this.ClientSize = new System.Drawing.Size(544, 375);
            this.Controls.Add(this.m_btOK);
            this.Controls.Add(this.m_EditPanel);
            this.Controls.Add(this.m_lblPortName);
            this.Controls.Add(this.m_lblPortType);
            this.Controls.Add(this.m_btCancel);
            this.Controls.Add(this.m_txtPortName);
            this.Controls.Add(this.m_cbPortType);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "CKT_Port";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Port Configuration";
            this.m_ToolTips.SetToolTip(this, "Setup Port Configuration");
            this.Load += new System.EventHandler(this.CKT_Port_Load);
            this.ResumeLayout(false);

        }


		#region Dispose Handling

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
            // Disposes every type control in the list by removing from the front until it is
            // empty, then the device, then the designer components. An exception in any step is
            // reported and skips the remaining steps, but base.Dispose still runs afterwards.
            try
            {
                // The owned objects are released only on an explicit Dispose call, not when the
                // finalizer path passes false.
                if (disposing)
                {
                    // Destroy list of comms device types first
                    if (m_arrCommsDeviceTypeList != null)
                    {
                        while (m_arrCommsDeviceTypeList.Count > 0)
                        {
                            ((Control)m_arrCommsDeviceTypeList[0]).Dispose();
                            m_arrCommsDeviceTypeList.RemoveAt(0);
                        }
                    }  
                    if (m_CommsDevice != null)
                    {
                        DestroyCommsDevice();
                    }
                    // Component 
                    if (components != null)
                    {
                        components.Dispose();
                    }
                }
            }
            catch (Exception ex)
            {
                CKT_ErrorObject.AddError(KT_ErrorSeverity.ID_ERROR, ex.Message, "Error Destroying Port");
            }
            base.Dispose(disposing);
            // Runs after base.Dispose, so the finalizer is not run again for this form.
            GC.SuppressFinalize(this);
		}

		#endregion

        #region Dialog Controls Event Handlers

        /// <summary>
        /// Prepares the dialog each time it is shown. It copies the stored name into the text box,
        /// sets whether the type can be changed, rebuilds the combo around the port's current type
        /// and selects it, then fills the edit panel.
        /// </summary>
        private void CKT_Port_Load(object sender, System.EventArgs e)
        {
            m_txtPortName.Text = m_sPortName;
            try
            {               
                // The combo still holds the selection made by the CommsDeviceTypes setter. When
                // that is a real type, the editing flag decides whether it can be changed; with
                // "No Port Type" selected, the Enabled state is left untouched.
                if ( "No Port Type" != (string)m_cbPortType.SelectedItem )
                {
                    if ( m_bEditing == true )
                    {
                        m_cbPortType.Enabled = false;
                    }
                    else
                    {
                        m_cbPortType.Enabled = true;
                    }
                }

                // With a current type, the combo is rebuilt from scratch and the entry with the
                // same name is selected. Without one, the items added by CommsDeviceTypes are kept
                // as they are.
                if ( null != m_CommsType )
                {
                    string sTypeName  = "";

                    // Allocate UI elements
                    if ( 0 != this.m_arrAssignedCommonTypes.Count )
                    {                            
                        // The assigned-types branch shows only the caller's restricted set after
                        // "No Port Type". The OK handler therefore maps the selection back through
                        // m_arrCommsDeviceStrings rather than by position.
                        this.m_cbPortType.Items.Clear();
                        this.m_cbPortType.Items.Add("No Port Type");
                        // Copy the assigned comms device types into the combo list box
                        this.m_cbPortType.Items.AddRange(this.m_arrAssignedCommonTypes.ToArray());                     
                    }
                    else
                    {                
                        this.m_cbPortType.Items.Clear();
                        this.m_cbPortType.Items.Add ( "No Port Type");
                        // Loop through them 
                        foreach (object loopVariable in this.m_arrCommsDeviceTypeList)
                        {
                            if ( loopVariable is IKT_CommsDeviceType )
                            {
                                sTypeName = ((IKT_CommsDeviceType)loopVariable).CommsDeviceTypeName;
                            }
                            else if ( loopVariable is IKT_CommsDeviceType2 )
                            {
                                sTypeName = ((IKT_CommsDeviceType2)loopVariable).CommsDeviceTypeName;
                            }
                            m_cbPortType.Items.Add(sTypeName);
                        }
                    }
                    sTypeName = "";
                    if ( m_CommsType is IKT_CommsDeviceType )
                    {
                        sTypeName = ((IKT_CommsDeviceType)m_CommsType).CommsDeviceTypeName;
                    }
                    else if ( m_CommsType is IKT_CommsDeviceType2 )
                    {
                        sTypeName = ((IKT_CommsDeviceType2)m_CommsType).CommsDeviceTypeName;
                    }
                    // Clearing the items resets the combo's selection, so if no entry's text
                    // equals the current type's name, nothing is selected when the direct call
                    // below runs. The first matching entry wins.
                    for ( int i = 0 ; i < m_cbPortType.Items.Count ; i++ )
                    {
                        if(sTypeName == m_cbPortType.Items[i].ToString())
                        {
                            m_cbPortType.SelectedIndex=m_cbPortType.Items.IndexOf (m_cbPortType.Items[i].ToString());
                            break;
                        }
                    }
                }
                // Called directly so the edit panel is filled even when SelectedIndex did not
                // change, because setting the same index raises no event. Any exception from
                // loading is reported here.
                this.m_cbPortType_SelectedIndexChanged ( null,null);
            }
            catch (Exception ex)
            {                
                CKT_ErrorObject.AddError(KT_ErrorSeverity.ID_ERROR, ex.Message, "Error Loading Port");
            }
        }

         /// <summary>
         /// Shows the editor for the chosen type. The selected text is matched by name against
         /// m_arrCommsDeviceTypeList, and that type's control is laid over the edit panel; index 0
         /// empties the panel instead. This runs both from the combo's event and directly from
         /// Load.
         /// </summary>
         private void m_cbPortType_SelectedIndexChanged(object sender, System.EventArgs e)
         {
            try
            {
                // if not "no port type" then make sure correct item is shown,other wise clear entire thing
                if ( 0 != m_cbPortType.SelectedIndex )
                {
                    // Any control left from an earlier pass is removed before the new editor is
                    // added.
                    m_EditPanel.Controls.Clear();

                    // The loop breaks on the first name match and leaves iIndex at that position.
                    // If no entry matches, iIndex ends equal to Count, the indexing below throws,
                    // and the outer catch reports it.
                    int iIndex = 0;
                    // Find out what has been selected
                    for ( iIndex = 0 ; iIndex < m_arrCommsDeviceTypeList.Count ; iIndex++)
                    {
                        if ( m_arrCommsDeviceTypeList[iIndex] is IKT_CommsDeviceType )
                        {
                            if ( m_cbPortType.SelectedItem.ToString()== ((IKT_CommsDeviceType)m_arrCommsDeviceTypeList[iIndex]).CommsDeviceTypeName)
                            {
                                break;
                            }   
                        }
                        else if ( m_cbPortType.SelectedItem.ToString()== ((IKT_CommsDeviceType2)m_arrCommsDeviceTypeList[iIndex]).CommsDeviceTypeName)
                        {
                            break;
                        }
                    }
                    // set port type item up and show it, but check its a control first as could be a com object
                    if ( m_arrCommsDeviceTypeList[iIndex] is System.Windows.Forms.Control )
                    {
                        Control UIControl =  (System.Windows.Forms.Control)m_arrCommsDeviceTypeList[iIndex];
                        // Location is copied from the panel, which sits at (0,64) on the form. It
                        // lines up with the panel once Parent is set to the form below, because
                        // both then use form coordinates.
                        UIControl.Location = m_EditPanel.Location;
                        m_EditPanel.Controls.Add(UIControl);
                        // Any exception from re-parenting, sizing or showing is ignored, so the
                        // control stays added even if one of these steps fails.
                        try
                        {
                            // A control has a single parent, so this moves it out of
                            // m_EditPanel.Controls onto the form itself. Copying the panel's 536
                            // by 272 size then makes it cover the panel exactly, and BringToFront
                            // keeps it above the panel.
                            UIControl.Parent = this;
                            UIControl.Size = m_EditPanel.Size;
                            UIControl.Visible = true;
                            UIControl.Show();
                            UIControl.BringToFront();
                        }
                        catch (Exception)
                        {
                        }
                    }
                    else
                    {
                        // Entries that are not controls, such as COM objects, get no editor, and
                        // the empty panel is shown instead.
                        m_EditPanel.Show();
                        m_EditPanel.BringToFront();
                        m_EditPanel.Invalidate();
                    }
                }
                else
                {
                    // Make sure port is enabled again if not none port type
                    if ( m_EditPanel.Controls.Count > 0 )
                    {
                        // The first control still in the panel is hidden before Clear, because
                        // Clear only removes controls without hiding or disposing them.
                        m_EditPanel.Controls[0].Visible = false;
                    }
                    m_EditPanel.Controls.Clear();
                    m_EditPanel.Show();
                    m_EditPanel.BringToFront();
                    m_EditPanel.Invalidate();
                }
            }
            catch ( Exception ex )
            {
                CKT_ErrorObject.AddError(KT_ErrorSeverity.ID_ERROR, ex.Message, "Error Selecting Port Type");
            }
         }
        /// <summary>
        /// On valid input, stores the name, maps the combo selection to a type list entry, makes it
        /// m_CommsType, creates or reinitialises the device, and then closes. On invalid input it
        /// reports an error and leaves the dialog open so the user can correct the name.
        /// </summary>
        private void m_btOK_Click(object sender, System.EventArgs e)
        {
            try
            {
                // Go update this thing
                if ( ValidatePortSettings() )
                {
                    // Setting DialogResult on a modal form closes it once this handler returns.
                    // The result therefore stays OK even if a later step throws and is only
                    // reported.
                    this.DialogResult = DialogResult.OK;

                    // Save settings for later
                    m_sPortName = m_txtPortName.Text;

                    if ( 0 != this.m_cbPortType.SelectedIndex )
                    {
                        // The index must match the index into the type list, if the assigned
                        // types are shown in the combo then we need to do a lookup to find this
                        int iIndex = 0;
                        // Without assigned types the combo mirrors the type list after its first
                        // entry. For example, types [A, B, C] give the combo ["No Port Type", A,
                        // B, C], and SelectedIndex 2 gives iIndex 1, which is B.
                        iIndex = m_cbPortType.SelectedIndex -1;
                        if ( 0 != m_arrAssignedCommonTypes.Count )
                        {
                            // With assigned types the combo may hold, say, ["No Port Type", C]
                            // while the type list is [A, B, C]. Position 1 would wrongly give A,
                            // so the name C is looked up in m_arrCommsDeviceStrings ["No Port
                            // Type", A, B, C], giving 3 - 1 = 2.
                            iIndex = m_arrCommsDeviceStrings.IndexOf( m_cbPortType.SelectedItem.ToString()) -1;                                
                        }

                        // The entry taken is the same object that was shown in the edit panel, so
                        // the settings the user edited there become the port's settings.
                        if ( m_arrCommsDeviceTypeList[iIndex] is IKT_CommsDeviceType )
                        {
                            m_CommsType = (IKT_CommsDeviceType)m_arrCommsDeviceTypeList[iIndex];
                        }
                        else
                        if ( m_arrCommsDeviceTypeList[iIndex] is IKT_CommsDeviceType2 )
                        {
                            m_CommsType = (IKT_CommsDeviceType2)m_arrCommsDeviceTypeList[iIndex];
                        }
    
                        // A new port always gets a freshly created device, replacing any earlier
                        // one. In edit mode an existing device keeps its instance and is only
                        // reinitialised with the type's current settings.
                        if ( false == m_bEditing )
                        {
                            CreateCommsDevice();
                        }
                        else
                        {           
                            // The native device is initialised through an IKT_CommsDeviceType cast
                            // and the managed one through an IKT_CommsDeviceType2 cast, so the
                            // device kind must match the type kind.
                            if ( ( m_CommsDevice == null) )
                            {
                                CreateCommsDevice();
                            }
                            else if ( m_CommsDevice is RenreVioCommsLib.IKT_CommsDevice )
                            {
                                ((RenreVioCommsLib.IKT_CommsDevice)m_CommsDevice).Initialise(((IKT_CommsDeviceType)m_CommsType).PortConfigurationSettings);
                            }
                            else if ( m_CommsDevice is IKT_ManagedCommsDevice )
                            {
                                ((IKT_ManagedCommsDevice)m_CommsDevice).Initialise(((IKT_CommsDeviceType2)m_CommsType).PortConfigurationSettings);
                            }
                        }
                    }
                    else
                    {
                        // Choosing "No Port Type" clears the type but does not destroy an existing
                        // device.
                        m_CommsType = null;
                    }
                    m_arrAssignedCommonTypes= null;
                    this.Close();
                }
                else
                {                   
                    CKT_ErrorObject.AddError(KT_ErrorSeverity.ID_ERROR, "Port Name is either blank or already exists", "Port Error");
                }
            }
            catch ( Exception ex)
            {
                CKT_ErrorObject.AddError(KT_ErrorSeverity.ID_ERROR, ex.Message, "Port Saving Error");
            }
        }
        #endregion
        #region Properties

        /// <summary>
        /// Write-only. It must be set before the dialog is shown, because Load and the OK handler
        /// read it.
        /// </summary>
        public bool Editing
        {
            set
            {
                m_bEditing = value;
            }
        }

        #endregion

        #region Methods


        /// <summary>
        /// Releases the device by the route its kind needs: managed devices through IDisposable,
        /// anything else as a COM object through Marshal.ReleaseComObject. Other errors are
        /// reported. The field is set to null in every case, so a later CreateCommsDevice starts
        /// from an empty slot.
        /// </summary>
        private void DestroyCommsDevice()
        {           
            try 
            {      
                if ( m_CommsDevice is IDisposable )                          
                {
                    ((IDisposable)m_CommsDevice).Dispose();
                }
                else
                {
                    Marshal.ReleaseComObject(m_CommsDevice);
                }
            }
            catch (System.ArgumentException)
            {
                // Ignored, thrown if the COM object has already been released.
            }
            catch ( Exception ex )
            {
                CKT_ErrorObject.AddError(KT_ErrorSeverity.ID_ERROR, ex.Message, "Error Destroying Comms Device");
            }
            m_CommsDevice = null;
        }
        // Creates the comms device used by this
        private void CreateCommsDevice()
        {   
            // Builds a fresh device for m_CommsType. Any existing device is destroyed, the type's
            // ProgID is resolved to a Type, an instance is created, and if it implements one of
            // the two device interfaces it is initialised with the type's configuration. An empty
            // ProgID, an unresolved Type or an object matching neither interface leaves
            // m_CommsDevice null. Exceptions are reported at exception severity.
            try
            {
                if ( m_CommsDevice != null )
                {
                    DestroyCommsDevice();
                }

                if ( (m_CommsDevice == null) && (m_CommsType != null) )
                {
                    System.Type 	ProgIDType  =  null;
                    object          CommsObject = null;

                    string ProgID = "";
                    if ( m_CommsType is IKT_CommsDeviceType )
                    {
                        ProgID = ((IKT_CommsDeviceType)m_CommsType).ProgID;
                    
                    }
                    else
                    {
                        // Every type that is not an IKT_CommsDeviceType is treated as an
                        // IKT_CommsDeviceType2 here, so another kind of object throws at this cast
                        // and is reported below.
                        ProgID = ((IKT_CommsDeviceType2)m_CommsType).ProgID;
                    }
                    if ( ProgID.Length != 0 )
                    {
                        ProgIDType = CKT_StaticFunctions.GetTypeFromProgID(ProgID) ;
                        if ( null != ProgIDType )
                        {
                            CommsObject =  System.Activator.CreateInstance(ProgIDType);
                            if ( CommsObject is RenreVioCommsLib.IKT_CommsDevice )
                            {
                                // The native device expects settings from an IKT_CommsDeviceType
                                // and the managed device from an IKT_CommsDeviceType2. A type of
                                // the other kind throws at the cast, and the error is reported
                                // below.
                                m_CommsDevice = (RenreVioCommsLib.IKT_CommsDevice)CommsObject;
                                ((RenreVioCommsLib.IKT_CommsDevice)m_CommsDevice).Initialise(((IKT_CommsDeviceType)m_CommsType).PortConfigurationSettings);
                            }
                            else if ( CommsObject is IKT_ManagedCommsDevice )
                            {      
                                m_CommsDevice = (IKT_ManagedCommsDevice)CommsObject;
                                ((IKT_ManagedCommsDevice)m_CommsDevice).Initialise(((IKT_CommsDeviceType2)m_CommsType).PortConfigurationSettings);
                            }
                        }
                    }
                }
            }
            catch ( Exception ex )
            {
                CKT_ErrorObject.AddError( KT_ErrorSeverity.ID_EXCEPTION, ex.Message, "Error Allocating Comms Device", "Create Comms Device", "RenreVio" );
            } 
        }

        // Make sure things are valid as we information is entered in the forms
        private bool ValidatePortSettings()
        {
            // Valid only if the name is non-empty and m_CommsManager accepts it; the manager is
            // not consulted for an empty name. The port itself is passed along with the proposed
            // name.
            bool bValid = true;
            
            // Check port name is not empty/invalid
            if ( 0 == m_txtPortName.Text.Length )
            {
                bValid = false;
            }            
            
            // Check port name is unique
            if ( true == bValid )
            {
                bValid = m_CommsManager.ValidatePortName(this,m_txtPortName.Text);
            }

            return bValid;
        }

        /// <summary>
        /// The stored name, independent of the text box. Setting it before showing changes what
        /// Load displays, and it is only updated from the box when OK passes validation.
        /// </summary>
        public string PortName
        {
            get
            {
                return m_sPortName;
            }
            set
            {
                m_sPortName = value;
            }
        }

        /// <summary>
        /// Hands this port's device to the wrapper under whichever interface the device implements.
        /// A null device, or a device of another kind, leaves the wrapper's device as it was.
        /// </summary>
        public void UpdateWrappersCommsDevice(CKT_DeviceConfigurationWrapper Wrapper)
        {
            if ( m_CommsDevice is RenreVioCommsLib.IKT_CommsDevice )
            {
                Wrapper.CommsDevice = (RenreVioCommsLib.IKT_CommsDevice)m_CommsDevice;
            }
            else if ( m_CommsDevice is IKT_ManagedCommsDevice )
            {
                Wrapper.CommsDevice = (IKT_ManagedCommsDevice)m_CommsDevice;
            }            
        }

        // Sets this thing up from an externally created instance 
        public ArrayList CommsDeviceTypes
        {
            // Replaces the type list with the Clone() result of each incoming type and rebuilds
            // the name mirror in the same order. It then appends the names to the combo and
            // selects either "No Port Type" or the port's current type. When a current type
            // exists, it takes the place of its namesake in the list, so the editor and OK work on
            // the port's own object.
            set
            {
                try
                {
                    // The mirror is rebuilt in step with the type list below, keeping
                    // IndexOf(name) - 1 equal to the type list index.
                    m_arrCommsDeviceStrings.Clear();
                    m_arrCommsDeviceStrings.Add("No Port Type");

                    if ( 0 != m_arrCommsDeviceTypeList.Count )
                    {
                        // Old entries are disposed as controls before the new set is added, since
                        // each one may be a live editor control.
                        while ( 0 != m_arrCommsDeviceTypeList.Count )
                        {
                            ((Control)m_arrCommsDeviceTypeList[0]).Dispose();
                            m_arrCommsDeviceTypeList.RemoveAt(0);
                        }
                    }
                    foreach (object loopVariable in value)
                    {
                        if ( loopVariable is IKT_CommsDeviceType )
                        {
                            // The list holds whatever Clone() returns rather than the caller's
                            // object. Entries implementing neither interface are skipped in both
                            // the list and the mirror.
                            m_arrCommsDeviceTypeList.Add(((IKT_CommsDeviceType)loopVariable).Clone());
                            m_arrCommsDeviceStrings.Add(((IKT_CommsDeviceType)loopVariable).CommsDeviceTypeName);
                        }
                        else if ( loopVariable is IKT_CommsDeviceType2 )
                        {
                            m_arrCommsDeviceTypeList.Add(((IKT_CommsDeviceType2)loopVariable).Clone());
                            m_arrCommsDeviceStrings.Add(((IKT_CommsDeviceType2)loopVariable).CommsDeviceTypeName);
                        }
                    }
                    if ( null == m_CommsType )
                    {
                        if ( 0 != m_arrCommsDeviceTypeList.Count)
                        {                            
                            // Go through the list selecting it
                            foreach (Object loopVariable in m_arrCommsDeviceTypeList)
                            {
                                if ( loopVariable is IKT_CommsDeviceType )
                                {
                                    // The combo is not cleared here, so names go after whatever
                                    // items it already holds; after construction that is only "No
                                    // Port Type".
                                    m_cbPortType.Items.Add(((IKT_CommsDeviceType)loopVariable).CommsDeviceTypeName);
                                }
                                else if ( loopVariable is IKT_CommsDeviceType2 )
                                {
                                    m_cbPortType.Items.Add(((IKT_CommsDeviceType2)loopVariable).CommsDeviceTypeName);
                                }
                            }

                            // Make null type port
                            m_cbPortType.SelectedIndex  = 0;
                        }
                        else
                        {
                            m_cbPortType.SelectedIndex  = 0; 
                        }
                    }
                    else
                    {
                        string Value = "";
                        if ( m_CommsType is IKT_CommsDeviceType )
                        {
                            Value = ((IKT_CommsDeviceType)m_CommsType).CommsDeviceTypeName;
                        }
                        else if ( m_CommsType is IKT_CommsDeviceType2 )
                        {
                            Value = ((IKT_CommsDeviceType2)m_CommsType).CommsDeviceTypeName;
                        }

                        if ( 0 != m_arrCommsDeviceTypeList.Count)
                        {
                            // Go through the list selecting it
                            int iDefaultIndex = 0;

                            // The last entry whose name equals the current type's name wins. If
                            // none matches, iDefaultIndex stays 0, and the first entry is the one
                            // replaced.
                            foreach (object loopVariable in m_arrCommsDeviceTypeList)
                            {
                                if ( loopVariable is IKT_CommsDeviceType )
                                {
                                    IKT_CommsDeviceType DeviceType = (IKT_CommsDeviceType)loopVariable;
                                    if ( DeviceType.CommsDeviceTypeName == Value )
                                    {
                                        iDefaultIndex = m_arrCommsDeviceTypeList.IndexOf(DeviceType);
                                    }
                                    m_cbPortType.Items.Add(DeviceType.CommsDeviceTypeName);
                                }
                                else if ( loopVariable is IKT_CommsDeviceType2 )
                                {                                 
                                    IKT_CommsDeviceType2 DeviceType = (IKT_CommsDeviceType2)loopVariable;
                                    if ( DeviceType.CommsDeviceTypeName == Value )
                                    {
                                        iDefaultIndex = m_arrCommsDeviceTypeList.IndexOf(DeviceType);
                                    }
                                    m_cbPortType.Items.Add(DeviceType.CommsDeviceTypeName);
                                }
                            }
                            ((Control)m_arrCommsDeviceTypeList[iDefaultIndex]).Dispose();
                            // The clone at that position is disposed and the port's own type
                            // object is put in its place. For example, list [A, B, C] with a
                            // current type named B gives iDefaultIndex 1, replaces B's clone, and
                            // selects combo index 2.
                            m_arrCommsDeviceTypeList.RemoveAt(iDefaultIndex    );
                            m_arrCommsDeviceTypeList.Insert (iDefaultIndex, m_CommsType);

                            m_cbPortType.SelectedIndex  = iDefaultIndex + 1; 
                        }
                        else
                        {
                            m_cbPortType.SelectedIndex  = 0; 
                        }
                    }
                }
                catch ( Exception ex)
                {
                    CKT_ErrorObject.AddError(KT_ErrorSeverity.ID_ERROR, ex.Message, "CommsDeviceTypes");
                }              
            }
        }
        #endregion

        #region IKT_XMLPersist Members

        /// <summary>
        /// Writes a PORT element with Ver and Name attributes. Inside it goes either the type's own
        /// XML or an empty EmptyPort element. Returns true only when every write succeeds.
        /// </summary>
        public bool WriteXML(XmlWriter xmlFileWriter)
        {
            bool bStatus = false;

            try
            {
                // Write out the name of the wrapper
                xmlFileWriter.WriteStartElement("PORT");
                // Write out class version
                xmlFileWriter.WriteAttributeString("Ver", mk_nClassVersion.ToString());

                // Ver is written before Name because ReadXML reads the two attributes by position,
                // not by name.
                xmlFileWriter.WriteAttributeString("Name", m_sPortName);
                
                if ( null != m_CommsType )
                {
                    if ( m_CommsType is IKT_CommsDeviceType )
                    {
                        ((IKT_CommsDeviceType)m_CommsType).WriteXML(xmlFileWriter);
                    }
                    else if ( m_CommsType is IKT_CommsDeviceType2 )
                    {
                        ((IKT_CommsDeviceType2)m_CommsType).WriteXML(xmlFileWriter);
                    }
                }
                else
                {
                    xmlFileWriter.WriteStartElement("EmptyPort");
                    xmlFileWriter.WriteEndElement();
                }

                // End element
                xmlFileWriter.WriteEndElement();
                bStatus = true;
            }
            catch ( Exception e )
            {
                CKT_ErrorObject.AddError( KT_ErrorSeverity.ID_EXCEPTION, ( e.InnerException != null ) ? e.InnerException.Message : e.Message, "Write File", "Port.WriteXML", "RenreVio" );
                bStatus = false;
            }

            return bStatus;
        }

        /// <summary>
        /// Loads a port written by WriteXML. The reader must sit on the PORT start element;
        /// otherwise the method returns false without moving the reader. For a saved type it
        /// creates the type from its ProgID, lets the type read its own XML, hooks up the manager,
        /// reinitialises the device, and swaps the type into the list and the combo.
        /// </summary>
        public bool ReadXML(XmlReader xmlFileReader)
        {
            bool bStatus = false;

            try
            {
                // Check if its the element we want
                if ( ( xmlFileReader.LocalName == "PORT" ) && ( xmlFileReader.HasAttributes == true ) )
                {
                    // Read the version handling
                    int nClassVersion = 0;
                    // Attributes are taken by position, so Ver must be the first attribute and
                    // Name the second, as WriteXML emits them. A non-numeric Ver makes int.Parse
                    // throw, which is reported and returns false.
                    xmlFileReader.MoveToNextAttribute();
                    nClassVersion = int.Parse(xmlFileReader.Value);

                    // PortName
                    xmlFileReader.MoveToNextAttribute();
                    this.m_sPortName = xmlFileReader.Value;

                    // Move onto accommodate for new version handling
                    xmlFileReader.Read();

                    // Handle Class version 
                    if ( nClassVersion <= mk_nClassVersion )
                    {                        
                        // True unless the saved type cannot be created below.
                        bStatus = true;
                        // Check for empty port
                        if ( xmlFileReader.IsStartElement("EmptyPort"))
                        {
                            // Steps past EmptyPort, so the port loads with no type and the method
                            // still returns true.
                            xmlFileReader.Read();
                            bStatus = true;
                        }
                        else if ( ( xmlFileReader.IsStartElement("CommsDeviceType") ) && ( xmlFileReader.HasAttributes == true ) )
                        {
                            // The first attribute of CommsDeviceType is kept as the type name,
                            // used later to find the matching list entry. The second is taken as
                            // the ProgID.
                            xmlFileReader.MoveToNextAttribute();
                            string DeviceType = xmlFileReader.Value; 
                            xmlFileReader.MoveToNextAttribute();
                            // CreateCommsDeviceType also creates the device, initialised with the
                            // new type's defaults before the type has read its XML. The device is
                            // reinitialised further down once the saved settings are in place.
                            if ( false == this.CreateCommsDeviceType(xmlFileReader.Value))
                            {
                                bStatus = false;
                            }
                            else
                            {
                                if ( m_CommsType is IKT_CommsDeviceType )
                                {
                                    ((IKT_CommsDeviceType)m_CommsType).ReadXML(xmlFileReader);
                                }
                                else if ( m_CommsType is IKT_CommsDeviceType2 )
                                {
                                    ((IKT_CommsDeviceType2)m_CommsType).ReadXML(xmlFileReader);
                                }
                                // Hook up the right interface here
                                if ( m_CommsType is CKT_SerialCommsDeviceTypeBase )
                                {
                                    ((CKT_SerialCommsDeviceTypeBase)m_CommsType).CommsManager = (IKT_CommsManagerSerialValidation) m_CommsManager;                                
                                }
                                // m_CommsManager is cast here to IKT_CommsManager, and above to
                                // IKT_CommsManagerSerialValidation for serial types. If it lacks
                                // either interface, the cast throws and the read returns false.
                                if ( m_CommsType is IKT_CommsDeviceType2 )
                                {
                                    ((IKT_CommsDeviceType2)m_CommsType).CommsManager = (IKT_CommsManager) m_CommsManager;  
                                }



                                if ( m_CommsDevice != null )
                                {
                                    if ( m_CommsDevice is RenreVioCommsLib.IKT_CommsDevice )
                                    {
                                        ((RenreVioCommsLib.IKT_CommsDevice)m_CommsDevice).Initialise(((IKT_CommsDeviceType)m_CommsType).PortConfigurationSettings);
                                    }
                                    else if ( m_CommsDevice is IKT_ManagedCommsDevice )
                                    {
                                        ((IKT_ManagedCommsDevice)m_CommsDevice).Initialise(((IKT_CommsDeviceType2)m_CommsType).PortConfigurationSettings);
                                    }
                                }
                                if ( m_CommsType is IKT_CommsDeviceType )
                                {
                                    ((IKT_CommsDeviceType)m_CommsType).ValidateResources();
                                }
                                else if ( m_CommsType is IKT_CommsDeviceType2 )
                                {
                                    ((IKT_CommsDeviceType2)m_CommsType).ValidateResources();
                                }

                                // Find out what has been selected
                                int iIndex = -1 ;
                                // Same lookup by name as in the CommsDeviceTypes setter, except
                                // that here the first match wins.
                                foreach (Object loopVariable in m_arrCommsDeviceTypeList)
                                {
                                    if ( loopVariable is IKT_CommsDeviceType )
                                    {
                                        if ( DeviceType == ((IKT_CommsDeviceType)loopVariable).CommsDeviceTypeName)
                                        {
                                            iIndex = m_arrCommsDeviceTypeList.IndexOf(loopVariable);
                                            break;
                                        }   
                                    }
                                    else if ( loopVariable is IKT_CommsDeviceType2)
                                    {
                                        if ( DeviceType == ((IKT_CommsDeviceType2)loopVariable).CommsDeviceTypeName)
                                        {
                                            iIndex = m_arrCommsDeviceTypeList.IndexOf(loopVariable);
                                            break;
                                        }   
                                    }
                                }

                                // As in the setter, the entry's clone is disposed and the loaded
                                // type takes its place, and combo index iIndex + 1 is selected so
                                // the editor shows the loaded settings.
                                if (-1 != iIndex)
                                {
                                    ((Control)m_arrCommsDeviceTypeList[iIndex]).Dispose();
                                    m_arrCommsDeviceTypeList.RemoveAt(iIndex    );
                                    m_arrCommsDeviceTypeList.Insert (iIndex, m_CommsType);

                                    m_cbPortType.SelectedIndex  = iIndex + 1; 
                                }
                                else
                                {
                                    // An unknown type name is reported, but bStatus stays true,
                                    // and the port keeps the loaded type without a list entry for
                                    // it.
                                    CKT_ErrorObject.AddError(KT_ErrorSeverity.ID_ERROR, "Unknown Comms Device Type.\nPlease Update the software to the latest version", "Reading Configuration");    
                                }
                            }
                            xmlFileReader.Read();
                        }

                        // End Element
                        xmlFileReader.Read();
                    }
                    else
                    {
                        // A newer version is reported and false is returned. The reader has
                        // already moved past the PORT start element but is not advanced further.
                        CKT_ErrorObject.AddError(KT_ErrorSeverity.ID_ERROR, "Invalid Class Version. Download a more recent version of the Privenia software please.", "Loading Port");
                    }
                }
            }
            catch ( Exception e )
            {
                CKT_ErrorObject.AddError( KT_ErrorSeverity.ID_EXCEPTION, e.Message, "Read File", "Port.ReadXML", "RenreVio" );
                bStatus = false;
            }

            return bStatus;
        }
        #endregion


        /// <summary>
        /// Creates a type object from a ProgID and makes it m_CommsType when it implements either
        /// type interface, returning true only in that case. CreateCommsDevice runs whenever the
        /// ProgID resolves, even if the object matched neither interface; it then works from
        /// whatever m_CommsType held before.
        /// </summary>
        private bool CreateCommsDeviceType(string ProgID)
        {
            bool bSuccess = false;
            try
            {
                System.Type 	ProgIDType  = CKT_StaticFunctions.GetTypeFromProgID(ProgID) ;
                if ( null != ProgIDType )
                {
                    object CommsObject =  System.Activator.CreateInstance(ProgIDType);
                    if ( CommsObject is IKT_CommsDeviceType )
                    {
                        m_CommsType = (IKT_CommsDeviceType)CommsObject;
                        bSuccess = true;
                    }
                    else if ( CommsObject is IKT_CommsDeviceType2 )
                    {
                        m_CommsType = (IKT_CommsDeviceType2)CommsObject;
                        bSuccess = true;
                    }
                    CreateCommsDevice();
                }
            }
            catch ( Exception ex)
            {
                CKT_ErrorObject.AddError( KT_ErrorSeverity.ID_EXCEPTION, ex.Message, "Error on Loading Comms Devices", "Create Comms Device", "RenreVio" );
                bSuccess = false;
            }
            return bSuccess;

        }


        /// <summary>
        /// Builds a new dialog with the same manager and name and gives it the Clone() results of
        /// this port's types through CommsDeviceTypes. Because that setter runs before Initialise,
        /// it sees no current type and selects index 0. Initialise then stores this port's own type
        /// object, so both ports refer to the same type instance, while the device is Clone()d. If
        /// a step throws, the error is reported and a partly set-up or null port is returned.
        /// </summary>
        public CKT_Port Clone()
        {
            CKT_Port Temp = null;
            
            try
            {
                // Setup initial port
                Temp = new CKT_Port(m_CommsManager );   
            
                Temp.PortName = this.PortName;

                // list of comms devices
                // Clone list  
                ArrayList CopyDeviceTypes = new ArrayList();
                foreach ( object loopVariable in m_arrCommsDeviceTypeList )
                {
                    if ( loopVariable is IKT_CommsDeviceType )
                    {
                        CopyDeviceTypes.Add(((IKT_CommsDeviceType)loopVariable).Clone()                    );
                    }
                    else if ( loopVariable is IKT_CommsDeviceType2 )
                    {
                        CopyDeviceTypes.Add(((IKT_CommsDeviceType2)loopVariable).Clone()                    );
                    }                
                }
                Temp.CommsDeviceTypes   = CopyDeviceTypes;
   
                if ( null != m_CommsType )
                {
                    Temp.Initialise (m_CommsType);
                }
                
                if ( null != m_CommsDevice )
                {
                    if ( m_CommsDevice is RenreVioCommsLib.IKT_CommsDevice )
                    {
                        Temp.m_CommsDevice  = ((RenreVioCommsLib.IKT_CommsDevice)m_CommsDevice).Clone();
                    }
                    else if ( m_CommsDevice is IKT_ManagedCommsDevice )
                    {
                        Temp.m_CommsDevice   = ((IKT_ManagedCommsDevice)m_CommsDevice).Clone();
                    }                
                }

            }
            catch ( Exception ex)
            {
                CKT_ErrorObject.AddError( KT_ErrorSeverity.ID_EXCEPTION, ex.Message, "Error on Loading Comms Devices", "Create Comms Device", "RenreVio" );
            }
            return Temp;
        }

        /// <summary>
        /// Returns the current type's name, or "No Port Type" when there is no type or it
        /// implements neither interface.
        /// </summary>
        public string CommsPortType
        {
            get 
            {              
                if ( null != this.m_CommsType )
                {
                    if ( m_CommsType is IKT_CommsDeviceType )
                    {
                        return ((IKT_CommsDeviceType)m_CommsType).CommsDeviceTypeName;
                    }
                    else if ( m_CommsType is IKT_CommsDeviceType2 )
                    {
                        return ((IKT_CommsDeviceType2)m_CommsType).CommsDeviceTypeName;
                    }
                    return "No Port Type";
                }
                else
                {
                    return "No Port Type";
                }
            }
        }

        /// <summary>
        /// Asks the current type to check its resources. Does nothing when the port has no type.
        /// </summary>
        public void ValidateConfig()
        {
            if ( null != m_CommsType )
            {
                if ( m_CommsType is IKT_CommsDeviceType )
                {
                    ((IKT_CommsDeviceType)m_CommsType).ValidateResources();
                }
                else if ( m_CommsType is IKT_CommsDeviceType2 )
                {
                    ((IKT_CommsDeviceType2)m_CommsType).ValidateResources();
                }
            }
        }

        /// <summary>
        /// The button's DialogResult of Cancel closes the dialog. This handler only drops the
        /// assigned-types list, and the name and type stay as they were before the dialog opened.
        /// </summary>
        private void m_btCancel_Click(object sender, System.EventArgs e)
        {
            m_arrAssignedCommonTypes = null;
        }

        // Value is 32 as thats about how much switch logic can take for the switching module
        public int MaxAttachments
        {
            // Returns the type's MaxAssignments. The 32 fallback is used when there is no type or
            // the type implements neither interface.
            get 
            {   
                if ( null != m_CommsType )
                {
                    if ( m_CommsType is IKT_CommsDeviceType )
                    {
                        return ((IKT_CommsDeviceType)m_CommsType).MaxAssignments;
                    }
                    else if ( m_CommsType is IKT_CommsDeviceType2 )
                    {
                        return ((IKT_CommsDeviceType2)m_CommsType).MaxAssignments;
                    }
                }
                return 32; 
            }
        }

        // String Value used by numerator to test if its found a device
        public string EnumeratorTestString
        {
            // Older IKT_CommsDeviceType types have no separate test string here, so their
            // CommsSettings is returned instead. Newer types supply their own. No type, an unknown
            // kind, or any exception yields an empty string.
            get 
            {
                try
                {
                    if ( null != m_CommsType )
                    {
                        if ( m_CommsType is IKT_CommsDeviceType )
                        {
                            return ((IKT_CommsDeviceType)m_CommsType).CommsSettings;
                        }
                        else if ( m_CommsType is IKT_CommsDeviceType2 )
                        {
                            return ((IKT_CommsDeviceType2)m_CommsType).EnumeratorTestString;
                        }
                        return "";
                    }
                    return "";
                }
                catch ( Exception)
                {
                    return "";
                }
            }
        }

        public string CommsSettings
        {
            // Same pattern as EnumeratorTestString: an empty string when there is no type, the
            // type is of an unknown kind, or the read throws.
            get
            {
                 try
                {
                    if ( null != m_CommsType )
                    {
                        if ( m_CommsType is IKT_CommsDeviceType )
                        {
                            return ((IKT_CommsDeviceType)m_CommsType).CommsSettings;
                        }
                        else if ( m_CommsType is IKT_CommsDeviceType2 )
                        {
                            return ((IKT_CommsDeviceType2)m_CommsType).CommsSettings;
                        }
                        return "";
                    }
                    return "";
                }
                catch ( Exception)
                {
                    return "";
                }
            }
        }

        // Used to storm port types which have already be used in a comms setup
        public ArrayList AssignedCommonTypes
        {
            // Stored by reference. Load uses it only when the port has a current type and the list
            // is non-empty.
            set
            {
                m_arrAssignedCommonTypes = value;
            }
        }

        #region IKT_Memento Members

        /// <summary>
        /// Name snapshot taken by StoreState and put back by RestoreState.
        /// </summary>
        private string m_MementoName = "";
        /// <summary>
        /// Settings snapshot whose form depends on the type. It is a CommsSettings string for
        /// serial types, an IKT_PortConfiguration instance for other IKT_CommsDeviceType types, and
        /// a Clone() of the managed configuration for IKT_CommsDeviceType2 types.
        /// </summary>
        private object m_MementoPortConfig = null;

        /// <summary>
        /// Records the name and a snapshot of the current type's settings so RestoreState can undo
        /// later edits. With no type, only the name is recorded and the earlier settings snapshot
        /// is kept.
        /// </summary>
        public void StoreState()
        {
            // Copy relevent details for the port
            m_MementoName = m_sPortName;
            if ( m_CommsType != null )
            {
                if ( m_CommsType is IKT_CommsDeviceType )
                {
                    if ( m_CommsType is CKT_SerialCommsDeviceTypeBase )
                    {
                        m_MementoPortConfig = ((CKT_SerialCommsDeviceTypeBase)m_CommsType).CommsSettings;
                    }
                    else
                    {
                        m_MementoPortConfig = null;
                        // A new instance of the settings' runtime class is created with its
                        // parameterless constructor and then filled by calling its Clone with the
                        // live settings as the argument.
                        System.Type Temp2  =((IKT_CommsDeviceType)m_CommsType).PortConfigurationSettings.GetType();            
                        m_MementoPortConfig = System.Activator.CreateInstance(Temp2); 
                        ((RenreVioCommsLib.IKT_PortConfiguration)m_MementoPortConfig).Clone(((IKT_CommsDeviceType)m_CommsType).PortConfigurationSettings);               
                    }
                }
                else if ( m_CommsType is IKT_CommsDeviceType2 )
                {
                    m_MementoPortConfig = ((IKT_CommsDeviceType2)m_CommsType).PortConfigurationSettings.Clone();
                }

            }
        }

        /// <summary>
        /// Puts back the name and the settings snapshot in the form StoreState took for this kind
        /// of type, then reinitialises the existing device with the restored settings. The casts
        /// expect the snapshot to come from a StoreState call on a type of the same kind.
        /// </summary>
        public void RestoreState()
        {
            // Copy back relevent details
            m_sPortName = m_MementoName;
            if ( m_CommsType != null )
            {
                if ( m_CommsType is IKT_CommsDeviceType )
                {
                    if ( m_CommsType is CKT_SerialCommsDeviceTypeBase )
                    {
                        // The chained assignment also writes the same string back into the
                        // snapshot, so a second RestoreState gives the same result.
                        m_MementoPortConfig = ((CKT_SerialCommsDeviceTypeBase)m_CommsType).CommsSettings = (string)m_MementoPortConfig ;
                    }
                    else
                    {
                        ((IKT_CommsDeviceType)m_CommsType).PortConfigurationSettings.Clone((RenreVioCommsLib.IKT_PortConfiguration)m_MementoPortConfig);
                    }
                }
                else if ( m_CommsType is IKT_CommsDeviceType2 )
                {
                    ((IKT_CommsDeviceType2)m_CommsType).PortConfigurationSettings = ((IKT_ManagedPortConfiguration)m_MementoPortConfig).Clone();
                }

                // Create new comms device based on new settings
                if ( m_CommsDevice is RenreVioCommsLib.IKT_CommsDevice )
                {
                    ((RenreVioCommsLib.IKT_CommsDevice)m_CommsDevice).Initialise(((IKT_CommsDeviceType)m_CommsType).PortConfigurationSettings);
                }
                else if ( m_CommsDevice is IKT_ManagedCommsDevice )
                {
                    ((IKT_ManagedCommsDevice)m_CommsDevice).Initialise(((IKT_CommsDeviceType2)m_CommsType).PortConfigurationSettings);
                }
            }
        }

        #endregion
    }
}
