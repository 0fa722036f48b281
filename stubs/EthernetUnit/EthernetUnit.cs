// Stand-in for an Ethernet unit, a device that cannot be had on this machine. It answers the
// discovery query the comms manager sends to UDP port 30718 (00 00 00 F8) and the name query
// "NAME?" of the example add-in with its name. It is reachable from this machine only: it binds
// to every address only when every network interface is a loopback one (a loopback-only network
// namespace), and to 127.0.0.1 otherwise.
using System;
using System.Net;
using System.Net.NetworkInformation;
using System.Net.Sockets;
using System.Text;

namespace EthernetUnit
{
	class CKT_EthernetUnit
	{
		const int COBOX_UDP_PORT = 30718;

		/// <summary>
		/// Usage: EthernetUnit.exe "Unit Name". Answers until the process is ended.
		/// </summary>
		static void Main(string[] args)
		{
			string name = (args.Length > 0) ? args[0] : "Ethernet Unit";
			bool loopbackOnly = true;
			foreach (NetworkInterface adapter in NetworkInterface.GetAllNetworkInterfaces())
			{
				if (NetworkInterfaceType.Loopback != adapter.NetworkInterfaceType)
				{
					loopbackOnly = false;
				}
			}
			UdpClient unit = new UdpClient(new IPEndPoint(loopbackOnly ? IPAddress.Any : IPAddress.Loopback, COBOX_UDP_PORT));
			Console.WriteLine(name + " listening on UDP " + COBOX_UDP_PORT);
			while (true)
			{
				IPEndPoint from = new IPEndPoint(IPAddress.Any, 0);
				byte[] query = unit.Receive(ref from);
				if (4 == query.Length && 0xF8 == query[3])
				{
					unit.Send(new byte[] { 0, 0, 0, 0xF9 }, 4, from);
				}
				else if ("NAME?" == Encoding.ASCII.GetString(query))
				{
					byte[] reply = Encoding.ASCII.GetBytes(name);
					unit.Send(reply, reply.Length, from);
				}
			}
		}
	}
}
