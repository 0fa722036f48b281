using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using System.Xml;
using System.IO;
using System.Security.Permissions;

namespace RenreVio
{
	/// <summary>
	/// Summary description for CKT_SerialCommsDeviceTypeBase2.
	/// 
	/// This class connects IKT_CommsDeviceType2 with
	/// a user interface which can be used to set up the COM port name and
	/// validate the resource (Serial wise).
	/// 
	/// It is abstract so the developer must derive a class from it
	/// in order to e.g. create the PortConfiguration interface or
	/// clone a new instance of itself.
	/// 
	/// </summary>
	public abstract class CKT_SerialCommsDeviceTypeBase2 : CKT_ConfigPageBase, IKT_CommsDeviceType2, IKT_XMLPersist
	{
		/// <summary>
		/// Reported to derived classes through ClassVersion; it is never written to the XML here.
		/// </summary>
		private const int m_ClassVersion = 1;

		private System.Windows.Forms.Label m_lbComPort;
		private System.Windows.Forms.ComboBox m_cbComPort;

		//Path for serial communications
		protected IKT_ManagedPortConfiguration m_PortConfiguration = null;
		protected int m_MaxAssignments = 1;
		protected string m_sCommsDeviceTypeName =  "";
		protected string m_sProgID =  "";
		protected string m_sComPort = CommsConstants.NO_PORT_ASSIGNED;
		protected string m_sMyProgID = "";
		/// <summary>
		/// Set only when the user picks the "Resource Missing" entry; while set, CommsSettings
		/// reports the stored port wrapped as "Resource Missing (COM x)".
		/// </summary>
		protected bool m_bInvalid = false;
		private IKT_CommsManagerSerialValidation m_CommsManager = null;


		protected CKT_SerialCommsDeviceTypeBase2()
		{
			InitializeComponent();
		}

		protected override void Dispose( bool disposing )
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
			this.m_cbComPort.Location = new System.Drawing.Point(105, 16);
			this.m_cbComPort.Name = "m_cbComPort";
			this.m_cbComPort.Size = new System.Drawing.Size(121, 21);
			this.m_cbComPort.TabIndex = 0;
			this.m_cbComPort.SelectedIndexChanged += new System.EventHandler(this.m_cbComPort_SelectedIndexChanged);
			// 
			// m_lbComPort
			// 
			this.m_lbComPort.Location = new System.Drawing.Point(0, 16);
			this.m_lbComPort.Name = "m_lbComPort";
			this.m_lbComPort.Size = new System.Drawing.Size(72, 21);
			this.m_lbComPort.TabIndex = 1;
			this.m_lbComPort.Text = "COM Port";
			this.m_lbComPort.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// CKT_SerialCommsDeviceTypeBase2
			// 
			this.Controls.Add(this.m_lbComPort);
			this.Controls.Add(this.m_cbComPort);
			this.Name = "CKT_SerialCommsDeviceTypeBase2";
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

		public string ProgID
		{
			get{return m_sProgID;}
			set{ m_sProgID = value;}
		}

		IKT_CommsDeviceType2 IKT_CommsDeviceType2.Clone()
		{
			return CreateClone();
		}

		abstract protected IKT_CommsDeviceType2 CreateClone();

		public bool WriteXML(System.Xml.XmlWriter xmlFileWriter)
		{
			bool bResult = false;

			try
			{
				xmlFileWriter.WriteStartElement ("CommsDeviceType");
				xmlFileWriter.WriteAttributeString ("CommsDeviceTypeName", m_sCommsDeviceTypeName);
				xmlFileWriter.WriteAttributeString ("CommsDeviceCLSID", m_sMyProgID);
				xmlFileWriter.WriteAttributeString ("COMPort", m_sComPort);
                
				// Derived attributes or children go inside the same CommsDeviceType element,
				// before the finally block closes it.
				DerivedWriteXML (xmlFileWriter);

				bResult = true;
			}
			catch (Exception e)
			{
				CKT_ErrorObject.AddError(KT_ErrorSeverity.ID_EXCEPTION, e.Message, "Writing File", "CommsDeviceType.WriteXML", "KT_RS232CommsAddIn");

			}
			finally
			{
				// Closes the element even if the base or derived write throws, to keep the
				// writer's nesting balanced.
				if (xmlFileWriter != null)
					xmlFileWriter.WriteEndElement();
			}

			return bResult;
		}

		public bool ReadXML(System.Xml.XmlReader xmlFileReader)
		{
			// A failure before or in DerivedReadXML is logged and reported as false.
			bool bResult = true;

			try
			{
				// Reads whichever attribute follows the reader's current position, and the derived
				// reader then continues from there, so attribute order in the file matters.
				xmlFileReader.MoveToNextAttribute();
				CommsSettings2 = xmlFileReader.Value;

				bResult = DerivedReadXML (xmlFileReader);
			}
			catch (Exception e)
			{
				CKT_ErrorObject.AddError(KT_ErrorSeverity.ID_EXCEPTION, e.Message, "Reading File", "DeviceType.ReadXML", "RenreVio");
				bResult = false;
			}

			return bResult;
		}


		private void CKT_SerialCommsDeviceTypeBase_Load(object sender, System.EventArgs e)
		{
			ValidateResources();

			// The port list is filled and selected before the derived page does its own load work.
			DerivedFormLoad (sender, e);
		}

		private void m_cbComPort_SelectedIndexChanged(object sender, System.EventArgs e)
		{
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

		protected IKT_ManagedPortConfiguration PortConfiguration
		{
			get { return m_PortConfiguration; }
			set {m_PortConfiguration = value;}
		}

		public IKT_CommsManager CommsManager
		{
			get	{return (IKT_CommsManager)m_CommsManager;}
			// The cast throws InvalidCastException if the manager does not also implement
			// IKT_CommsManagerSerialValidation.
			set	{	m_CommsManager = (IKT_CommsManagerSerialValidation)value;}
		}

		public string CommsDeviceTypeName
		{
			get	{return m_sCommsDeviceTypeName;}
		}

		public int MaxAssignments
		{
			get	{return m_MaxAssignments;}
		}

		public string EnumeratorTestString
		{
			get	{return "";}
		}

		/// <summary>
		/// Set-only copy of the CommsSettings setter used by ReadXML; it strips "Resource Missing
		/// (COM x)" to "COM x" the same way.
		/// </summary>
		protected string CommsSettings2
		{
			set
			{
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
					m_sComPort = value;
				}

				ComPortChanged();
			}
		}
		
		public string CommsSettings
		{
			set
			{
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

		abstract protected bool DerivedReadXML(System.Xml.XmlReader xmlFileReader);
		abstract protected bool DerivedWriteXML(System.Xml.XmlWriter xmlFileWriter);
		abstract protected void DerivedFormLoad (object sender, System.EventArgs e);

		public IKT_ManagedPortConfiguration PortConfigurationSettings
		{
				set { m_PortConfiguration = value;}
				get {return m_PortConfiguration;}
			}




	}//End CKT_SerialCommsDeviceTypeBase2

}
