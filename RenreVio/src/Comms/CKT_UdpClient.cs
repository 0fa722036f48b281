/*
 * Wraps UdpClient so each new instance's socket gives up a blocking receive after 50 milliseconds.
 */
using System.Net.Sockets;
using System.Security.Permissions;

namespace RenreVio.Comms
{
	/// <summary>
	/// Summary description for CKT_UdpClient.
	/// </summary>
	public class CKT_UdpClient : UdpClient
	{
		public CKT_UdpClient()
		{
			this.Client.SetSocketOption(SocketOptionLevel.Socket,	
										SocketOptionName.ReceiveTimeout,
										50);
		}
	}
}
