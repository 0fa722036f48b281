/*
 * Managed-device counterpart of the first port configuration. It holds a local unit's name and
 * port, plus a remote module's device type, allowed device types, comms device, address and list
 * position. It adds an offline flag that starts true. Validity follows the AssignedPort setter,
 * and Clone gives a separate instance whose device comes from the device's own Clone.
 */
using System;
using System.Collections;
using RenreVioCommsLib;


namespace RenreVio.Comms
{
    public class CKT_DevicePortConfiguration2 : IKT_DevicePortConfiguration2, IDisposable, IKT_DocumentUnitPortConfiguration
    {
        private string m_UnitName = "";
        private string m_DeviceType = "";
        /// <summary>
        /// Default that matches the first entry the ListFreePorts overloads put in a picker.
        /// </summary>
        private string m_AssignedPort = "Not Assigned";
        private System.Collections.ArrayList m_CommsDeviceTypes = new System.Collections.ArrayList();
        private IKT_ManagedCommsDevice m_CommsDevice = null;
        private bool m_bValidPort = true;
        /// <summary>
        /// A new instance stays offline until UnitOffLine is set to false.
        /// </summary>
        private bool m_bOffline = true;
        /// <summary>
        /// -1 means no address; Address then returns a single space.
        /// </summary>
        private Int16 m_UnitAddress = -1;
         /// <summary>
         /// -1 means no position in the device list has been set.
         /// </summary>
         private Int16 m_UnitPosition = -1;
        public CKT_DevicePortConfiguration2()
        {

        }

        /// <summary>
        /// If the device's Clone throws, the copy gets no device, but the finally block still
        /// copies the other fields, address and position included. The offline flag is not
        /// copied, so the copy starts offline.
        /// </summary>
        public IKT_DevicePortConfiguration2 Clone()
        {
            CKT_DevicePortConfiguration2 cp = new CKT_DevicePortConfiguration2();


            try
            {
                if (m_CommsDevice != null)
                    cp.m_CommsDevice = this.m_CommsDevice.Clone();
            }
            catch (Exception)
            {
                cp.m_CommsDevice = null;
            }
            finally
            {
                // Written to the field directly, bypassing the setter's checks; validity is copied
                // separately below.
                cp.m_AssignedPort = (string)this.AssignedPort.Clone();
                if (this.m_CommsDeviceTypes != null)
                {

                    for (int i = 0; i < this.m_CommsDeviceTypes.Count; i++)
                    {
                        // Each entry becomes its ToString text in the copy.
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
        /// Remote Module Comms Device Types
        /// </summary>
        public System.Collections.ArrayList CommsDeviceTypes
        {
            get
            {
                return m_CommsDeviceTypes;
            }
            set
            {
                // The old list is only let go, so another holder of it, or a caller handing the
                // same list back, keeps its entries.
                m_CommsDeviceTypes = null;
                m_CommsDeviceTypes = value;
            }
        }
        /// <summary>
        /// The Remote Module Comms Device
        /// </summary>
        public IKT_ManagedCommsDevice CommsDevice
        {
            get
            {
                return m_CommsDevice;
            }
            // Replaces only the reference; the old managed device is not disposed here.
            set
            {
                if (m_CommsDevice != null)
                {
                    m_CommsDevice = null;
                }

                m_CommsDevice = value;
            }
        }
        /// <summary>
        /// Local Unit name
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
        /// Remote Module Device Type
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
        /// Local Unit Assigned Port
        /// </summary>
        public string AssignedPort
        {
            get
            {
                return m_AssignedPort;
            }
            // The "Missing Port" check compares against the port now stored. With "COM 2" stored,
            // "Missing Port(COM 2)" keeps it and marks it invalid, while "Missing Port(COM 5)" is
            // stored as the port name and marked valid. "Unknown Port" keeps the old value and
            // marks it invalid.
            set
            {
                if ("Missing Port(" + m_AssignedPort + ")" == value)
                {
                    m_bValidPort = false;
                }
                else if ("Unknown Port" != value)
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
        /// ValidPort Read only property
        /// </summary>
        public bool ValidPortName
        {
            get
            {
                return m_bValidPort;
            }
        }
        /// <summary>
        /// "Y" or "N" text of ValidPortName.
        /// </summary>
        public string Valid
        {
            get
            {
                if (m_bValidPort)
                    return "Y";
                else
                    return "N";
            }
        }
        /// <summary>
        /// The configuration wrapper returns this flag only for objects that do not also implement
        /// the first interface.
        /// </summary>
        public bool UnitOffLine
        {
            get
            {
                return    m_bOffline;
            }
            set
            {
                m_bOffline = value;
            }
        }
        /// <summary>
        /// Formats UnitAddress as decimal text, e.g. 12 gives "12", and -1 gives " ".
        /// </summary>
        public String Address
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
        /// The null check lets a second call pass without an exception. The list is cleared in
        /// place first, so a reference taken earlier from CommsDeviceTypes is emptied too. The
        /// device is dropped, not disposed.
        /// </summary>
        public void Dispose()
        {
            try
            {
                m_CommsDevice = null;
                if (m_CommsDeviceTypes != null)
                {
                    m_CommsDeviceTypes.Clear();
                }
                m_CommsDeviceTypes = null;
            }
            catch (Exception theEx)
            {
                CKT_ErrorObject.AddError(KT_ErrorSeverity.ID_ERROR, theEx.Message, "Error Destroying Device Port Configuration");
            }
            GC.SuppressFinalize(this);
        }

        #endregion

        #region IKT_DevicePortConfiguration2 Members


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
