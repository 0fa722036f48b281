/*
 * Holds one unit's serial port assignment: its name, device type, port, allowed device types, the
 * attached comms device, and a bus address and list position. The AssignedPort setter decides
 * ValidPortName. Clone builds a separate instance, and its comms device comes from the device's
 * own Clone.
 */
using System;
using System.Collections;
using RenreVioCommsLib;
namespace RenreVio
{
	public class CKT_DevicePortConfiguration:IKT_DevicePortConfiguration, IDisposable, IKT_DocumentUnitPortConfiguration
	{
		private string m_UnitName="";
		private string m_DeviceType="";
		/// <summary>
		/// Starts as the "Not Assigned" entry that the port pickers list first.
		/// </summary>
		private string m_AssignedPort="Not Assigned";
		private System.Collections.ArrayList m_CommsDeviceTypes = new System.Collections.ArrayList();
		private IKT_CommsDevice m_CommsDevice = null;
		private bool m_bValidPort = true;
        /// <summary>
        /// -1 marks an unset address or position; Address shows an unset address as a single space.
        /// </summary>
        private Int16 m_UnitAddress = -1;
        private Int16 m_UnitPosition = -1;
		public CKT_DevicePortConfiguration()
		{
		}

		/// <summary>
		/// If the device's Clone throws, the copy gets no device, but the finally block still
		/// copies the other fields, address and position included.
		/// </summary>
		public IKT_DevicePortConfiguration Clone()
		{
			CKT_DevicePortConfiguration cp = new CKT_DevicePortConfiguration();
			

			try
			{
                if( m_CommsDevice != null)
                    cp.m_CommsDevice = this.m_CommsDevice.Clone();
			}
			catch(Exception)
			{
				cp.m_CommsDevice = null;
			}
			finally
			{
				cp.m_AssignedPort = (string)this.AssignedPort.Clone();
				// If this list is null, the copy keeps its own new empty list.
				if( this.m_CommsDeviceTypes != null)
				{

					for(int i=0;i<this.m_CommsDeviceTypes.Count;i++)
					{
						// Entries are copied as their ToString text, so the copy's list holds
						// strings whatever the original held.
						cp.m_CommsDeviceTypes.Add(this.m_CommsDeviceTypes[i].ToString().Clone());
					}

				}
				cp.m_DeviceType = (string)this.DeviceType.Clone();
				cp.m_UnitName = (string)this.UnitName.Clone();
				cp.m_bValidPort = this.m_bValidPort;
				cp.m_UnitAddress = this.m_UnitAddress;
				cp.m_UnitPosition = this.m_UnitPosition;
			}
			return cp;
		}
		/// <summary>
		/// Communication Device Types
		/// </summary>
		public System.Collections.ArrayList CommsDeviceTypes
		{
			get
			{
				return m_CommsDeviceTypes;
			}
			set
			{
				// The old list is only let go, so anyone else holding it, or a caller handing the
				// same list back, keeps its entries.
				m_CommsDeviceTypes = null;
				m_CommsDeviceTypes = value;
			}
		}
		/// <summary>
		/// Communication Device
		/// </summary>
		public IKT_CommsDevice CommsDevice
		{
			get
			{
				return m_CommsDevice;
			}
			// Only replaces the reference; the previous device is not disposed.
			set
			{
				if(m_CommsDevice!=null)
				{
					m_CommsDevice = null;
				}

				m_CommsDevice = value;
			}
		}
		/// <summary>
		/// Unit Name
		/// </summary>
		public string UnitName
		{
			get
			{
				return m_UnitName;
			}
			set
			{
				m_UnitName = value;
			}
		}
		/// <summary>
		/// Device Type
		/// </summary>
		public string DeviceType
		{
			get
			{
				return m_DeviceType;
			}
			set
			{
				m_DeviceType = value;
			}
		}
		/// <summary>
		/// Assigned Port
		/// </summary>
		public string AssignedPort
		{
			get
			{
				return m_AssignedPort;
			}
			// Three cases, e.g. with "COM 3" stored. "Missing Port(COM 3)" keeps "COM 3" and marks
			// it invalid. "Unknown Port" also keeps the old port and marks it invalid. Any other
			// value, "Missing Port(COM 4)" included, is stored and marked valid.
			set
			{
				if("Missing Port("+ m_AssignedPort+")" == value)					
				{
					m_bValidPort = false;
				}
				else if("Unknown Port" != value)
				{
					m_AssignedPort = value;
					m_bValidPort = true;
				}
				else
				{
					m_bValidPort = false;
				}
			}
		}
		/// <summary>
		/// ValidPort is a dirty read on m_bValidPort
		/// </summary>
		public bool ValidPortName
		{
			get
			{
				return m_bValidPort;
			}
		}
		public string Valid
		{
			get
			{
				if(m_bValidPort )
					return "Y";
				else
					return "N";
			}
		}
        /// <summary>
        /// e.g. address 5 gives "5", and unset (-1) gives " ".
        /// </summary>
        public string Address
        {
            get 
            {
                string strAddress = " ";
                if (-1!=m_UnitAddress)
                    strAddress = m_UnitAddress.ToString();
                return strAddress; 
            }
        }
        public Int16 UnitAddress
        {
            get
            {
                return m_UnitAddress;
            }
            set
            {
                m_UnitAddress = value;
            }
        }
        #region IDisposable Members

		/// <summary>
		/// Drops the device without disposing it and clears the type list in place, which also
		/// empties any reference to it taken from CommsDeviceTypes; exceptions are logged.
		/// </summary>
		public void Dispose()
		{           
			try
			{
                m_CommsDevice = null;
                m_CommsDeviceTypes.Clear(); 
				m_CommsDeviceTypes = null;
			}
			catch(Exception theEx)
			{
                CKT_ErrorObject.AddError(KT_ErrorSeverity.ID_ERROR, theEx.Message, "Error Destroying Device Port Configuration");
			}
			GC.SuppressFinalize(this);
		}

        #endregion

        #region IKT_DevicePortConfiguration Members

        public Int16 UnitPositionInDeviceList
        {
            get
            {
                return m_UnitPosition;
            }
            set
            {
                m_UnitPosition = value;
            }
        }

        #endregion
    }
}
