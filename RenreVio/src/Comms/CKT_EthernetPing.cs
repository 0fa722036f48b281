using System;
using System.Net;
using System.Net.NetworkInformation;
using System.Net.Sockets;

namespace RenreVio.Comms
{
	/// <summary>
	/// Checks that a unit answers on the network: sends Repeats echo requests, each waiting up to
	/// Timeout tenths of a second for its reply.
	/// </summary>
	public class CKT_EthernetPing
	{
		private int m_Timeout = 10;
		private int m_Repeats = 1;

		/// <summary>
		/// How long each request waits for its reply, in tenths of a second.
		/// </summary>
		public int Timeout
		{
			set { m_Timeout = value; }
		}

		/// <summary>
		/// How many requests are sent.
		/// </summary>
		public int Repeats
		{
			set { m_Repeats = value; }
		}

		/// <summary>
		/// True for a dotted IPv4 address of four numbers, such as 10.0.0.6.
		/// </summary>
		public bool isIPAddress(string Address)
		{
			IPAddress parsed;
			return (null != Address) && (4 == Address.Split('.').Length) && IPAddress.TryParse(Address, out parsed) && (AddressFamily.InterNetwork == parsed.AddressFamily);
		}

		/// <summary>
		/// Pings Address and returns how many of the requests were answered; 0 means no reply.
		/// </summary>
		public short ping(string Address)
		{
			short replies = 0;
			using (Ping echo = new Ping())
			{
				for (int i = 0; i < m_Repeats; i++)
				{
					try
					{
						if (IPStatus.Success == echo.Send(Address, m_Timeout * 100).Status)
						{
							replies++;
						}
					}
					catch (PingException)
					{
						// No route to the address: counted as no reply
					}
				}
			}
			return replies;
		}
	}
}
