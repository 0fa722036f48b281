/*
 * Finds which serial ports from COM1 to COM32 exist and gives them as "COM n" strings for port
 * pickers. GetPort probes each port: on Windows it asks the kernel for the port's default
 * configuration, and on Unix it checks for the matching /dev/ttyS device. GetComPortList fills the
 * shared cache, and the ListFreePorts overloads copy only that cache, so it must be filled first
 * or they offer no ports. ListFreePorts also drops ports used by other devices, while the
 * ListofAvailableComPorts overloads probe again on every call.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace RenreVio
{
    public class CKT_COMPortEnumerator
    {
        /// <summary>
        /// Upper bound of the probe: port numbers 1 through 32 are tried, so COM33 and above never
        /// appear.
        /// </summary>
        const int NOCOMSPORTSTOSEARCHFOR = 32;

        /// <summary>
        /// Managed mirror of the Win32 COMMCONFIG block, passed by reference to
        /// GetDefaultCommConfigW; no field is read back here.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        struct COMMCONFIG
		{
            int dwSize;
            short wVersion;
            short wReserved;
            DCB dcb;
            int dwProviderSubType;
            int dwProviderOffset;
            int dwProviderSize;
            byte[] wcProviderData;
        }

        /// <summary>
        /// Mirror of the Win32 DCB serial settings nested in COMMCONFIG; PackedValues takes the
        /// place of the native bit-field flags as one int.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        struct DCB
		{
#pragma warning disable 0169
            public int DCBlength;
            public int BaudRate;

            public int PackedValues;

            public short wReserved;
            public short XonLim;
            public short XoffLim;
            public byte ByteSize;
            public byte Parity;
            public byte StopBits;
            public byte XonChar;
            public byte XoffChar;
            public byte ErrorChar;
            public byte EofChar;
            public byte EvtChar;
            public short wReserved1;
#pragma warning restore 0169
        }

        /// <summary>
        /// A nonzero return means the named port has a default configuration, which GetPort treats
        /// as the port existing.
        /// </summary>
        [DllImport("KERNEL32.DLL", EntryPoint = "GetDefaultCommConfigW", ExactSpelling = true, CharSet = CharSet.Unicode, SetLastError = true)]
        private static extern int GetDefaultCommConfig(String lpszName, ref COMMCONFIG lpCC, ref int lpdwSize);
        /// <summary>
        /// Cache of "COM n" strings that GetComPortList fills and every ListFreePorts overload
        /// reads.
        /// </summary>
        private ArrayList m_arrComPortList;
        private IKT_CommsManager m_CommsManager;

        public CKT_COMPortEnumerator(IKT_CommsManager CommsManager)
        {
            m_CommsManager = CommsManager;
            m_arrComPortList = new ArrayList(NOCOMSPORTSTOSEARCHFOR);
        }

        /// <summary>
        /// Re-probes all ports and refills the cache in place; lists that ListFreePorts handed out
        /// earlier are copies and do not change.
        /// </summary>
        public void GetComPortList()
        {
             ListofAvailableComPorts(m_arrComPortList);
        }

        /// <summary>
        /// Returns a copy of the cache without the ports taken by other devices, but keeps
        /// CurrentPort even when a device uses it. For example, with "COM 1" and "COM 3" cached,
        /// ports using "COM 1" and "COM 3", and CurrentPort 3, the result is just "COM 3". Any
        /// exception is logged and an empty list is returned.
        /// </summary>
        public ArrayList ListFreePorts(int CurrentPort)
        {
            ArrayList arrFreePorts;
            try
            {
                arrFreePorts = (ArrayList)m_arrComPortList.Clone();
                // Built with a space to match the cached entries, e.g. 3 gives "COM 3".
                string sCurrentPort = "COM " + CurrentPort.ToString();
                //for each device open on the active port.
                //remove any port from the free port list.
                foreach (CKT_Port CurrentPortwOpenDevices in m_CommsManager.Ports)
				{
                    // An entry is removed only when a port's CommsSettings matches it exactly and
                    // differs from sCurrentPort. Once it is removed, Contains fails, so duplicate
                    // settings remove it only once.
                    if (arrFreePorts.Contains(CurrentPortwOpenDevices.CommsSettings)&& sCurrentPort != CurrentPortwOpenDevices.CommsSettings)
                        arrFreePorts.RemoveAt(arrFreePorts.IndexOf(CurrentPortwOpenDevices.CommsSettings));
				}
            }
            catch (Exception theEx)
            {
                CKT_ErrorObject.AddError(KT_ErrorSeverity.ID_EXCEPTION, theEx.Message, "Error getting Port List", "Get COM Port List", "RenreVio");
                arrFreePorts = new ArrayList();      
            }
            return arrFreePorts; 
        }
        /// <summary>
        /// Fills a ListBox with "Not Assigned" followed by the cached ports, then removes ports
        /// taken by other devices while keeping CurrentPort's entry and "Not Assigned". An
        /// exception is logged and leaves the box as far as it got.
        /// </summary>
        public void ListFreePorts(int CurrentPort, ListBox ListToPopulate)
        {
            try
            {
                ListToPopulate.Items.Clear();
                ListToPopulate.Items.Add("Not Assigned");
                ListToPopulate.Items.AddRange(m_arrComPortList.ToArray());

                string sCurrentPort = "COM " + CurrentPort.ToString();
                //for each device open on the active port.
                //remove any port from the free port list.
                foreach (CKT_Port CurrentPortwOpenDevices in m_CommsManager.Ports)
                {
                    if (ListToPopulate.Items.Contains(CurrentPortwOpenDevices.CommsSettings) && sCurrentPort != CurrentPortwOpenDevices.CommsSettings && "Not Assigned" != CurrentPortwOpenDevices.CommsSettings)
                        ListToPopulate.Items.RemoveAt(ListToPopulate.Items.IndexOf(CurrentPortwOpenDevices.CommsSettings));
                }
            }
            catch (Exception theEx)
            {
                CKT_ErrorObject.AddError(KT_ErrorSeverity.ID_EXCEPTION, theEx.Message, "Error listing Com Ports", "List the COM Ports", "RenreVio");
            }
        }

        /// <summary>
        /// ComboBox counterpart of the ListBox overload; only the logged message differs.
        /// </summary>
        public void ListFreePorts(int CurrentPort, ComboBox ListToPopulate)
        {
            try
            {
                ListToPopulate.Items.Clear();

                ListToPopulate.Items.Add("Not Assigned");
                ListToPopulate.Items.AddRange(m_arrComPortList.ToArray());

                //add the current port device since it will already be open by this dialog.
                string sCurrentPort = "COM " + CurrentPort.ToString();
                //for each device open on the active port.
                //remove any port from the free port list.
                foreach (CKT_Port CurrentPortwOpenDevices in m_CommsManager.Ports)
                {
                    if (ListToPopulate.Items.Contains(CurrentPortwOpenDevices.CommsSettings) &&
                        sCurrentPort != CurrentPortwOpenDevices.CommsSettings && "Not Assigned"!=CurrentPortwOpenDevices.CommsSettings)
                        ListToPopulate.Items.RemoveAt(ListToPopulate.Items.IndexOf(CurrentPortwOpenDevices.CommsSettings));
                }
            }
            catch (Exception theEx)
            {
                CKT_ErrorObject.AddError(KT_ErrorSeverity.ID_EXCEPTION, theEx.Message, "Error getting Port information", "List COM Ports", "RenreVio");
            }
        }
        /// <summary>
        /// Probes every port afresh and returns a new list without touching the cache; on an
        /// exception it logs and returns an empty list.
        /// </summary>
        public ArrayList ListofAvailableComPorts()
        {
            try
            {
                ArrayList arrComPortList = new ArrayList(NOCOMSPORTSTOSEARCHFOR);
                for (int i = 1; i <= NOCOMSPORTSTOSEARCHFOR; i++)
                {
                    if (GetPort(i) != 0)
                    {
                        if (!PortAlreadyOpen(i))
                            arrComPortList.Add("COM " + i.ToString());
                    }
                }
                return arrComPortList;
            }
            catch (Exception theEx)
            {
                CKT_ErrorObject.AddError(KT_ErrorSeverity.ID_EXCEPTION, theEx.Message, "Error getting Port List", "Get COM Port List", "RenreVio");
                return new ArrayList();
            }
        }
        
        /// <summary>
        /// Returns false for every port number, so the open-port check in the listing methods never
        /// drops a probed port.
        /// </summary>
        bool PortAlreadyOpen(int iPortNumber)
        {
            bool bFound = false;
            return bFound;
        }
        /// <summary>
        /// Clears the given list, then adds "COM n" for each port found in ascending order;
        /// GetComPortList passes the cache here.
        /// </summary>
        public void ListofAvailableComPorts(System.Collections.ArrayList ListToPopulate)
        {
            ListToPopulate.Clear();
            for (int i = 1; i <= NOCOMSPORTSTOSEARCHFOR; i++)
            {
                if (GetPort(i) != 0)
                {
                    if (!PortAlreadyOpen(i))
                        ListToPopulate.Add("COM " + i.ToString());
                }
            }
        }

        /// <summary>
        /// Fills the control straight from a new probe, without the "Not Assigned" entry that
        /// ListFreePorts adds.
        /// </summary>
        public void ListofAvailableComPorts(System.Windows.Forms.ListBox ListToPopulate)
        {
            ListToPopulate.Items.Clear();
            for (int i = 1; i <= NOCOMSPORTSTOSEARCHFOR; i++)
            {
                if (GetPort(i) != 0)
                {
                    if (!PortAlreadyOpen(i))
                        ListToPopulate.Items.Add("COM " + i.ToString());                    
                }
            }
        }

        /// <summary>
        /// ComboBox counterpart of the ListBox overload above.
        /// </summary>
        public void ListofAvailableComPorts(System.Windows.Forms.ComboBox ListToPopulate )
        {
            ListToPopulate.Items.Clear();
            for (int i = 1; i <= NOCOMSPORTSTOSEARCHFOR; i++)
            {
                if (GetPort(i) != 0)
                {
                    if (!PortAlreadyOpen(i))
                        ListToPopulate.Items.Add("COM " + i.ToString());                    
                }
            }
        }

        /// <summary>
        /// Returns nonzero when port PortNo exists. On Unix this is 1 or 0, on Windows it is the
        /// API's return value, and it is 0 when the probe throws.
        /// </summary>
        int GetPort(int PortNo)
        {
            int iErr = 0;
            if (Environment.OSVersion.Platform == PlatformID.Unix)
            {
                // No kernel32 here: COMn is the serial device /dev/ttyS(n-1)
                return System.IO.File.Exists("/dev/ttyS" + (PortNo - 1).ToString()) ? 1 : 0;
            }
            try
            {
                COMMCONFIG cc;
                cc = new COMMCONFIG();
                // The size is passed in and out by reference as the struct's marshalled size.
                int sz = Marshal.SizeOf(typeof(COMMCONFIG));
                // The kernel name has no space, e.g. "COM3", unlike the "COM 3" strings shown in
                // the lists.
                StringBuilder sb = new StringBuilder("COM");
                sb.Append(PortNo.ToString());
                sb.Append('\0');
                iErr = GetDefaultCommConfig(sb.ToString(), ref cc, ref sz);
            }
            catch(Exception theEx)
            {
                CKT_ErrorObject.AddError(KT_ErrorSeverity.ID_EXCEPTION, theEx.Message, "Error Interrogating Operating System", "Get COM Ports", "RenreVio");
            }
            return iErr;
        }
    }
}
