/*
 * Holds two helpers: a struct that writes ICMP header fields as a 22-byte little-endian array, and
 * a routine that reports each network adapter's configuration as one text string through a WMI
 * query.
 */
using System;
using System.Management;
using System.Text;

namespace RenreVio.Comms
{
    internal struct ICMPHeader
    {
        public byte type;
        public byte code;
        public ushort chksum;
        public ushort id;
        public ushort seq;
        public ulong timestamp;

        /// <summary>
        /// Type goes at byte 0 and code at byte 1. Chksum, id and seq each take a 4-byte slot at 2,
        /// 6 and 10, low byte first, and the 8-byte timestamp starts at 14. A ushort fills only the
        /// first two bytes of its slot, e.g. id 0x1234 gives 0x34, 0x12, 0, 0 at bytes 6 to 9.
        /// </summary>
        public byte[] toByteArray()
        {
            byte[] data = new byte[22];
            data[0] = type;
            data[1] = code;
            for (int i = 0; i < 4; i++)
            {
                data[2 + i] = (byte)((chksum >> (8 * i)) & 0xFF);
                data[6 + i] = (byte)((id >> (8 * i)) & 0xFF);
                data[10 + i] = (byte)((seq >> (8 * i)) & 0xFF);
            }
            for (int i = 0; i < 8; i++)
            {
                data[14 + i] = (byte)((timestamp >> (8 * i)) & 0xFFUL);
            }
            return data;
        }
    }

    internal class NetworkResources
    {
        public NetworkResources()
        {
        }

        /// <summary>
        /// Adapters that are not IP-enabled give only class path, options, index, description and
        /// MAC address; the others add host name, domain, addresses and subnets. Fields after the
        /// first block are appended with no separator or newline between them.
        /// </summary>
        public static string EnumerateNetworkAdapters()
        {
            string strQuery = "SELECT * From Win32_NetworkAdapterConfiguration";
            ManagementObjectSearcher searcher = new ManagementObjectSearcher(strQuery);
            ManagementObjectCollection adapters = searcher.Get();
            StringBuilder sb = new StringBuilder();
            foreach (ManagementObject adapter in adapters)
            {
                sb.Append(string.Format(" Class Path = {0}\nOptions = {1}\nIndex = {2}\nDescription = {3}\nMAC Address = {4}",
                    adapter.ClassPath, adapter.Options, adapter["Index"], adapter["Description"], adapter["MacAddress"]));
                if ((bool)adapter["IPEnabled"])
                {
                    string[] arrAddresses = (string[])adapter["IPAddress"];
                    string[] arrSubnets = (string[])adapter["IPSubnet"];
                    string strHostName = (string)adapter["DNSHostName"];
                    string strDomain = (string)adapter["DNSDomain"];
                    sb.Append(string.Format("DNSHostName = {0}", strHostName));
                    sb.Append(string.Format("DNSDomain = {0}", strDomain));
                    foreach (string strAddress in arrAddresses)
                    {
                        sb.Append(string.Format("IPAddress = {0}", strAddress));
                    }
                    foreach (string strSubnet in arrSubnets)
                    {
                        sb.Append(string.Format("SubNet = {0}", strSubnet));
                    }
                }
                // Each adapter is disposed once read, and the collection and searcher after the
                // loop.
                adapter.Dispose();
            }
            adapters.Dispose();
            searcher.Dispose();
            return sb.ToString();
        }
    }
}
