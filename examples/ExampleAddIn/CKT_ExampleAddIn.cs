using System;
using System.Collections;
using System.Diagnostics;
using System.Net;
using System.Net.Sockets;
using System.Runtime.InteropServices;
using System.Text;
using RenreVio;

namespace ExampleAddIn
{
	/// <summary>
	/// Device add in: registers the example device type with the application, and names the
	/// Ethernet units that answer its name query.
	/// </summary>
	[ProgId("ExampleAddIn.CKT_ExampleAddIn")]
	public class CKT_ExampleAddIn : IKT_AddIn, IKT_Detectable
	{
		/// <summary>
		/// UDP port on which the units answer.
		/// </summary>
		private const int UNIT_UDP_PORT = 30718;
		private IKT_Application m_appTheApp;
		private CKT_DeviceType m_DeviceType = new CKT_DeviceType(CKT_ExampleDevice.DEVICE_TYPE_NAME, "ExampleAddIn.CKT_ExampleDevice", true, CKT_ExampleDevice.MAX_INSTANCES);

		#region IKT_AddIn Members

		public IKT_Application theApplication
		{
			get { return m_appTheApp; }
			set { m_appTheApp = value; }
		}

		public void Connect()
		{
			m_appTheApp.GlobalDeviceList.AddDeviceType(m_DeviceType);
		}

		public void Disconnect()
		{
			m_appTheApp.GlobalDeviceList.RemoveDeviceType(m_DeviceType);
		}

		public FileVersionInfo fviFileInfo
		{
			get { return FileVersionInfo.GetVersionInfo(GetType().Assembly.Location); }
		}

		#endregion

		#region IKT_Detectable Members

		/// <summary>
		/// Asks the unit at the address PortName for its name, and lists it under that address.
		/// </summary>
		public bool Detect(string PortName, ref Hashtable Devices)
		{
			IPAddress address;
			if (!IPAddress.TryParse(PortName, out address))
			{
				return false;
			}
			using (UdpClient client = new UdpClient())
			{
				client.Client.ReceiveTimeout = 500;
				byte[] query = Encoding.ASCII.GetBytes("NAME?");
				try
				{
					client.Send(query, query.Length, new IPEndPoint(address, UNIT_UDP_PORT));
					IPEndPoint from = new IPEndPoint(IPAddress.Any, 0);
					Devices[PortName] = Encoding.ASCII.GetString(client.Receive(ref from));
					return true;
				}
				catch (SocketException)
				{
					return false;
				}
			}
		}

		public void Dispose()
		{
		}

		#endregion
	}
}
