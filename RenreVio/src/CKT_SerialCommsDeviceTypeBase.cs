using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using System.Xml;
using System.IO;

using RenreVioCommsLib;	//IKT_PortConfiguration

namespace RenreVio
{
	/// <summary>
	/// Summary description for CKT_SerialCommsDeviceTypeBase.
	/// 
	/// This class connects IKT_CommsDeviceType with
	/// a user interface which can be used to set up the COM port name and
	/// validate the resource (Serial wise).
	/// 
	/// It is abstract so the developer must derive a class from it
	/// in order to e.g. create the PortConfiguration interface or
	/// clone a new instance of itself.
	/// 
	/// </summary>
	public abstract class CKT_SerialCommsDeviceTypeBase : CKT_ConfigPageBase, IKT_CommsDeviceType, IKT_XMLPersist
	{
		/// <summary>
		/// Reported to derived classes through ClassVersion; it is never written to the XML here.
		/// </summary>
		private const int m_ClassVersion = 1;

		private System.Windows.Forms.Label m_lbComPort;
		private System.Windows.Forms.ComboBox m_cbComPort;

		//Path for serial communications
		private RenreVioCommsLib.IKT_PortConfiguration m_PortConfiguration = null;
		private int m_MaxAssignments = 1;
		private string m_sCommsDeviceTypeName = "";
		private string m_sProgID =  "";
		/// <summary>
		/// Starts as "Not Assigned", so a page that is never loaded or read persists that text as
		/// its COMPort value.
		/// </summary>
		private string m_sComPort = CommsConstants.NO_PORT_ASSIGNED;
		private string m_sMyProgID = "";
		/// <summary>
		/// Set only when the user picks the "Resource Missing" entry; while set, CommsSettings
		/// reports the stored port wrapped as "Resource Missing (COM x)".
		/// </summary>
		private bool m_bInvalid = false;
		private IKT_CommsManagerSerialValidation m_CommsManager = null;


		protected CKT_SerialCommsDeviceTypeBase()
		{
			InitializeComponent();
		}

		public IKT_CommsManagerSerialValidation CommsManager
		{
			set{m_CommsManager = value;}
			get{return m_CommsManager;}
		}

		protected override void Dispose(bool disposing)
		{
			try
			{
				base.Dispose (disposing);
			}
			catch (Exception e)
			{
				CKT_ErrorObject.AddError(KT_ErrorSeverity.ID_ERROR, e.Message, "Disposing Serial Device Resources on Machine");
			}
			GC.SuppressFinalize(this);
		}

		#region Component Designer generated code
		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.m_cbComPort = new System.Windows.Forms.ComboBox();
			this.m_lbComPort = new System.Windows.Forms.Label();
			this.SuspendLayout();
			// 
			// m_cbComPort
			// 
			this.m_cbComPort.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.m_cbComPort.Items.AddRange(new object[] {
															 "Not Assigned"});
			this.m_cbComPort.Location = new System.Drawing.Point(88, 16);
			this.m_cbComPort.Name = "m_cbComPort";
			this.m_cbComPort.Size = new System.Drawing.Size(121, 21);
			this.m_cbComPort.TabIndex = 0;
			this.m_cbComPort.SelectedIndexChanged += new System.EventHandler(this.m_cbComPort_SelectedIndexChanged);
			// 
			// m_lbComPort
			// 
			this.m_lbComPort.Location = new System.Drawing.Point(8, 16);
			this.m_lbComPort.Name = "m_lbComPort";
			this.m_lbComPort.Size = new System.Drawing.Size(72, 21);
			this.m_lbComPort.TabIndex = 1;
			this.m_lbComPort.Text = "COM Port";
			this.m_lbComPort.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// CKT_SerialCommsDeviceTypeBase
			// 
			this.Controls.Add(this.m_lbComPort);
			this.Controls.Add(this.m_cbComPort);
			this.Name = "CKT_SerialCommsDeviceTypeBase";
			this.Size = new System.Drawing.Size(528, 276);
			this.Load += new System.EventHandler(this.CKT_SerialCommsDeviceTypeBase_Load);
			this.ResumeLayout(false);

		}
		#endregion

		// IKT_CommsDeviceType
		public KT_COMMS_PORT_TYPE PortType
		{
			get { return KT_COMMS_PORT_TYPE.ID_SERIAL; }
		}

		public void Initialise(string CommsDeviceTypeName, string ProgID, int MaxAssignments)
		{
			m_sCommsDeviceTypeName = CommsDeviceTypeName;
			m_sProgID = ProgID;
			m_MaxAssignments = MaxAssignments;
		}

		IKT_PortConfiguration IKT_CommsDeviceType.PortConfigurationSettings
		{
			set { m_PortConfiguration = value;}
			get {return m_PortConfiguration;}
		}

		public string CommsSettings
		{
			set
			{
				// Accepts the text the getter produces for a missing port and keeps only the port
				// name, e.g. "Resource Missing (COM 1)" stores "COM 1". If "COM " is absent the
				// stored port is left unchanged.
				if (value.StartsWith ("Resource Missing ("))
				{
					//look for the 'COM x' portion
					int index = value.LastIndexOf ("COM ");
					if (index != -1)
					{
						//e.g. Resource Missing (COM 1)
						int count = (value.IndexOf (")", index)) - index;

						m_sComPort = value.Substring (index, count);
					}
				}
				else
				{
					// A port assigned here is a valid one, whatever was selected before.
					m_sComPort = value;
					m_bInvalid = false;
				}

				// Every assignment notifies the derived class, including reads from XML.
				ComPortChanged();
			}
			get
			{
				if (m_bInvalid)
					return "Resource Missing (" + m_sComPort + ")";
				else if (m_sComPort.Length == 0 || CommsConstants.NO_PORT_ASSIGNED == m_sComPort)
					return CommsConstants.NO_PORT_ASSIGNED;
				else
					return m_sComPort;
			}
		}

		public string ProgID
		{
			get{return m_sProgID;}
			set{ m_sProgID = value;}
		}

		public string CommsDeviceTypeName
		{
			get{return m_sCommsDeviceTypeName;}
			set{m_sCommsDeviceTypeName = value;}
		}

		IKT_CommsDeviceType IKT_CommsDeviceType.Clone()
		{
			return CreateClone();
		}

		abstract protected IKT_CommsDeviceType CreateClone();

		public int MaxAssignments
		{
			get {return m_MaxAssignments;}
			set {m_MaxAssignments = value;}
		}

		// IKT_XMLPersist
		public bool WriteXML(XmlWriter xmlFileWriter)
		{
			bool bResult = false;

			try
			{
				xmlFileWriter.WriteStartElement ("CommsDeviceType");
				xmlFileWriter.WriteAttributeString ("CommsDeviceTypeName", m_sCommsDeviceTypeName);
				xmlFileWriter.WriteAttributeString ("CommsDeviceCLSID", m_sMyProgID);
				// Writes the raw port name, never the "Resource Missing (...)" form, so a missing
				// port is saved as the port it referred to.
				xmlFileWriter.WriteAttributeString ("COMPort", m_sComPort);

				bResult = true;
			}
			catch (Exception e)
			{
				CKT_ErrorObject.AddError(KT_ErrorSeverity.ID_EXCEPTION, e.Message, "Writing File", "CommsDeviceType.WriteXML", "KT_RS232CommsAddIn");

			}
			finally
			{
				// Closes the element even when writing an attribute throws, to keep the writer's
				// nesting balanced.
				if (xmlFileWriter != null)
					xmlFileWriter.WriteEndElement();
			}

			return bResult;
		}

		public bool ReadXML(XmlReader xmlFileReader)
		{
			// A failure before or in DerivedReadXML is logged and reported as false.
			bool bResult = true;

			try
			{
				// Reads whichever attribute follows the reader's current position, so the caller
				// must position it so that the next attribute is COMPort.
				xmlFileReader.MoveToNextAttribute();
				CommsSettings = xmlFileReader.Value;

				bResult = DerivedReadXML ();
			}
			catch (Exception e)
			{
				CKT_ErrorObject.AddError(KT_ErrorSeverity.ID_EXCEPTION, e.Message, "Reading File", "DeviceType.ReadXML", "RenreVio");
				bResult = false;
			}

			return bResult;
		}

		abstract protected bool DerivedReadXML();


		private void CKT_SerialCommsDeviceTypeBase_Load(object sender, System.EventArgs e)
		{
			ValidateResources();
		}

		private void m_cbComPort_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			// "Resource Missing" keeps the stored port name, so the port that could not be found
			// is still saved.
			if ("Resource Missing" == m_cbComPort.SelectedItem.ToString())
			{
				//Invalid selection
				m_bInvalid = true;
			}
			else if (CommsConstants.NO_PORT_ASSIGNED != m_cbComPort.SelectedItem.ToString())
			{
				m_sComPort = m_cbComPort.SelectedItem.ToString();

				//Valid selection
				m_bInvalid = false;
			}
			else
			{
				m_sComPort = CommsConstants.NO_PORT_ASSIGNED;

				//Valid selection
				m_bInvalid = false;
			}

			//By default the user has edited at least one of the fields
			this.ComPortChanged();
		}


		/// <summary>
		/// ValidateResources - Install serial port selection for device
		/// 
		/// </summary>
		public void ValidateResources()
		{
			bool bFoundCurrentAssignment = false;

			try
			{	
				if (m_CommsManager != null)
				{
					//Get currently assigned port e.g. "COM 4" -> "4"
					int iCurrentPortNumber = 0; 
										
					if (m_sComPort.Length != 0 && CommsConstants.NO_PORT_ASSIGNED != m_sComPort)
					{
						try
						{
							// Drops the first four characters, "COM ", so "COM 4" gives 4; any
							// text that does not parse leaves 0, which is passed on as the current
							// port.
							iCurrentPortNumber = int.Parse(m_sComPort.Remove (0, 4));
						}
						catch (Exception )
						{
							//Unable to get port number
							iCurrentPortNumber = 0;
						}			
					}

					//list comm port options
					m_CommsManager.ListFreePorts (iCurrentPortNumber, m_cbComPort);
				}
				else
				{
					//list comm port options
					m_cbComPort.Items.Clear();
					// Without a comms manager the only choice is "Not Assigned"; any stored port
					// then falls through to "Resource Missing".
					m_cbComPort.Items.Add (CommsConstants.NO_PORT_ASSIGNED);
				}

				//state current assigment
				if (0 == m_sComPort.Length)
				{
					//No current assignment
					m_cbComPort.SelectedIndex = 0;
				}
				else
				{
					//Identify selected port
					for (int iComPort = 0; iComPort < m_cbComPort.Items.Count; iComPort++)
					{
						if (m_sComPort == m_cbComPort.Items[iComPort].ToString())
						{
                            // Setting SelectedIndex raises SelectedIndexChanged, which updates the
                            // stored port and calls ComPortChanged.
                            m_cbComPort.SelectedIndex = m_cbComPort.Items.IndexOf(m_cbComPort.Items[iComPort]);
							bFoundCurrentAssignment = true;
							break;
						}
					}

					if (false == bFoundCurrentAssignment)
					{	
						//The previously selected resource is invalid
						m_cbComPort.SelectedIndex =	m_cbComPort.Items.Add ("Resource Missing");
					}
				}
			}
			catch (Exception e)
			{
				CKT_ErrorObject.AddError(KT_ErrorSeverity.ID_ERROR, e.Message, "Validating Serial Device Resources on Machine");
			}
		}

		abstract public void ComPortChanged();

		protected int ClassVersion
		{
			get { return m_ClassVersion; }
		}

		protected string ComPortID
		{
			get { return m_sComPort; }
		}

		protected string MyProgID
		{
			get { return m_sMyProgID; }
			set { m_sMyProgID = value; }
		}

		protected RenreVioCommsLib.IKT_PortConfiguration PortConfiguration
		{
			get { return m_PortConfiguration; }
			set {m_PortConfiguration = value;}
		}

	}//End CKT_SerialCommsDeviceTypeBase
}
