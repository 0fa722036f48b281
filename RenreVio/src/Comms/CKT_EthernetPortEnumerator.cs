/*
 * Finds devices on the local networks by broadcasting a fixed four-byte UDP probe to
 * COBOX_UDP_PORT and keeping the address of each device that replies. The found addresses are kept
 * in a cache that fills WinForms list and combo boxes. Discovery runs in the constructor and again
 * only when GetPortList(true) or RegeneratePortList is called, and the fill methods read only the
 * cache. ListFreePorts also checks the comms manager's ports for addresses already taken, so the
 * cache should be refreshed before calling it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using System.Net;
using System.Net.Sockets;
using RenreVio;

namespace RenreVio.Comms
{
    public class CKT_EthernetPortEnumerator : CKT_SocketExceptionHandler
    {
        private const int NOCOMSPORTSTOSEARCHFOR = 32; // 32 fits in to 4 byte allocation, 64+ does not! so don't change it!                                                              
        private const int COBOX_UDP_PORT = 30718;               

        /// <summary>
        /// Shared cache of address strings. This one instance is cleared and refilled on each
        /// discovery, so a reference returned by GetPortList also shows later refreshes.
        /// </summary>
        private System.Collections.ArrayList m_arrPortList;
        private IKT_CommsManager m_CommsManager;

        /// <summary>
        /// Discovery runs before the constructor returns, so the caller waits through a two-second
        /// receive window for each mask on each local address, roughly four seconds with one
        /// address.
        /// </summary>
        public CKT_EthernetPortEnumerator(IKT_CommsManager CommsManager)
        {
            m_CommsManager = CommsManager;
            m_arrPortList = new System.Collections.ArrayList();
            ListofAvailablePorts(m_arrPortList);
        }

        /// <summary>
        /// With Regenerate false this just returns the cache, and true reruns discovery first.
        /// </summary>
        public System.Collections.ArrayList GetPortList(bool Regenerate)
        {
            if (Regenerate)
            {
                ListofAvailablePorts(m_arrPortList);
            }
            return m_arrPortList;
        }

        public void RegeneratePortList()
        {
            ListofAvailablePorts(m_arrPortList);
        }

        /// <summary>
        /// Copies the cache as it stands and runs no discovery, so call RegeneratePortList first to
        /// get fresh results.
        /// </summary>
        public void ListAllAvailablePorts(ComboBox cbList)
        {
            cbList.Items.Clear();
            // Fill Com List Combo
            foreach (object i in m_arrPortList)
            {
                cbList.Items.Add(i);
            }
        }

        public void ListAllAvailablePorts(ListBox lbList)
        {
            lbList.Items.Clear();
            // Fill Com List Combo
            foreach (object i in m_arrPortList)
            {
                lbList.Items.Add(i);
            }
        }

        /// <summary>
        /// For each address of this host, sends the probe to two directed broadcast addresses and
        /// collects replies after each one. A failure inside one attempt is swallowed so the next
        /// mask or address still runs, and only failures outside the attempts, such as the host
        /// lookup, reach the error log.
        /// </summary>
        private void ListofAvailablePorts(System.Collections.ArrayList PortList)
        {
            try
            {
                // The list is cleared first, so a failed or empty scan leaves it empty and not
                // holding the previous results.
                PortList.Clear();
                Byte[] udp_data = new Byte[150];

                // 1st Get All IP Addresses (Hopefully only 1!)
                String sHostName = Dns.GetHostName();
                IPHostEntry ipEntry = Dns.GetHostByName(sHostName);

                for (int i = 0; i < ipEntry.AddressList.Length; i++)
                {
                    string sAddress = ipEntry.AddressList[i].ToString();

                    for (int j = 0; j < 2; j++) // try twice with decreasing network mask per time
                    {
                        try
                        {
                            // Now decrement the network domain (xxx.xxx.0.0 or xxx.xxx.xxx.0)
                            int k = sAddress.IndexOf('.');
                            // k ends on the second dot, and with j = 1 it moves on to the third.
                            // For an address a.b.c.d the text from k onward is cut, giving
                            // a.b.255.255 on the first pass and a.b.c.255 on the second.
                            k = sAddress.IndexOf('.', k + 1);
                            if (0 < j)
                            {
                                k = sAddress.IndexOf('.', k + 1);
                            }

                            StringBuilder sbIPAddress = new StringBuilder();
                            sbIPAddress.Append(sAddress);
                            sbIPAddress.Remove(k, sAddress.Length - k);

                            if (0 < j)
                            {
                                sbIPAddress.Append(".255");
                            }
                            else
                            {
                                sbIPAddress.Append(".255.255");
                            }

                            //Attach a network interface 
                            IPAddress ip_address = IPAddress.Parse(sbIPAddress.ToString());
                            IPEndPoint broadcast_addr = new IPEndPoint(ip_address, COBOX_UDP_PORT);            // Send to broadcast address - network defined by socket bind
                            //End attachment UDP/IP packet client
                            CKT_UdpClient COBox = new CKT_UdpClient();

                            // serverEP is passed by ref to Receive, and its Address is read after
                            // each call as the replying device's address.
                            IPEndPoint serverEP = new IPEndPoint(IPAddress.Broadcast,10001);

                            Byte[] send_data ;
                            Byte[] udp_broadromtype = new Byte[] { 0, 0, 0, 0xF8 };
                            send_data = udp_broadromtype;
                            try
                            {
                                // A send failure is ignored, and the receive window below still
                                // runs.
                                COBox.Send(send_data, send_data.Length, broadcast_addr);
                            }
                            catch (Exception e) { }

                            try
                            {
                                DateTime curDate = DateTime.Now;
                                long Cur = curDate.Ticks;
                                // The deadline is checked only between Receive calls, so the loop
                                // can leave only once Receive returns after two seconds or throws.
                                // In either case finally closes the client.
                                while (DateTime.Now.Ticks - Cur < 2 * TimeSpan.TicksPerSecond) // wait 2 secs for all replies
                                {
                                    COBox.Receive(ref serverEP);
                                    // A device reached by both broadcasts, or through more than
                                    // one local address, would otherwise be listed twice, so the
                                    // cache never holds duplicates.
                                    if(!PortList.Contains(serverEP.Address.ToString()))
                                    {
                                        PortList.Add(serverEP.Address.ToString());
                                    }
                                }
                            }
                            catch (Exception e) { }

                            finally
                            {
                                // Each attempt closes its own client before the next mask creates
                                // a new one.
                                COBox.Close();
                            }
                        }
                        catch (Exception e) { }
                    }
                }
            }
            catch (Exception Ex)
            {
                // On this path the list stays as cleared or as far as it was filled.
                CKT_ErrorObject.AddError(KT_ErrorSeverity.ID_EXCEPTION, Ex.Message, "Error getting Port List", "Get Ethernet Port List", "RenreVio");
            }
        }

        /// <summary>
        /// Builds the choices for one port: "Not Assigned", then every cached address, minus the
        /// addresses held by ports in the comms manager. CurrentAddress is kept so the port being
        /// edited still sees its own setting. For example, with cache {A, B}, another port holding
        /// B and CurrentAddress A, the box shows "Not Assigned" and A.
        /// </summary>
        public void ListFreePorts(string CurrentAddress, ListBox ListToPopulate)
        {
            try
            {
                ListToPopulate.Items.Clear();
                ListToPopulate.Items.Add("Not Assigned");

                ListToPopulate.Items.AddRange(m_arrPortList.ToArray());
                string TestString = "";
                foreach (CKT_Port p in m_CommsManager.Ports)
                {
                    TestString = p.EnumeratorTestString;
                    // Null and empty strings are skipped, and "Not Assigned" is never removed.
                    // Contains guards IndexOf, and because the cache has no duplicates, one
                    // RemoveAt removes the address completely.
                    if ("" != TestString && null != TestString && ListToPopulate.Items.Contains(TestString) && CurrentAddress != TestString && "Not Assigned" != TestString)
                    {
                        ListToPopulate.Items.RemoveAt(ListToPopulate.Items.IndexOf(TestString));
                    }
                }
            }
            catch (Exception Conv)
            {
                CKT_ErrorObject.AddError(KT_ErrorSeverity.ID_EXCEPTION, Conv.Message, "Error listing Ethernet Ports", "List the COM Ports", "RenreVio");
            }
        }

        /// <summary>
        /// Same filtering as the ListBox overload, for a ComboBox.
        /// </summary>
        public void ListFreePorts(string CurrentAddress, ComboBox ListToPopulate)
        {
            try
            {
                ListToPopulate.Items.Clear();
                ListToPopulate.Items.Add("Not Assigned");

                ListToPopulate.Items.AddRange(m_arrPortList.ToArray());
                string TestString = "";
                foreach (CKT_Port p in m_CommsManager.Ports)
                {
                    TestString = p.EnumeratorTestString;
                    if ("" != TestString && null != TestString && ListToPopulate.Items.Contains(TestString) && CurrentAddress != TestString && "Not Assigned" != TestString)
                    {
                        ListToPopulate.Items.RemoveAt(ListToPopulate.Items.IndexOf(TestString));
                    }
                }
            }
            catch (Exception Conv)
            {
                CKT_ErrorObject.AddError(KT_ErrorSeverity.ID_EXCEPTION, Conv.Message, "Error listing Ethernet Ports", "List the COM Ports", "RenreVio");
            }
        }

    }
}
