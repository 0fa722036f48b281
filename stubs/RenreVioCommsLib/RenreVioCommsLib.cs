// Stand-in for the comms type library RenreVioCommsLib (interop assembly Interop.RenreVioCommsLib),
// which cannot be had on this machine. It declares the types RenreVio uses from it and one comms
// device that holds the settings of its port. It does no port I/O.
using System.Runtime.InteropServices;

namespace RenreVioCommsLib
{
	/// <summary>
	/// Settings of one port; Clone copies the settings of Source into this object.
	/// </summary>
	public interface IKT_PortConfiguration
	{
		void Clone(IKT_PortConfiguration Source);
	}

	/// <summary>
	/// The object that owns a port's connection, initialised with the port's settings.
	/// </summary>
	public interface IKT_CommsDevice
	{
		void Initialise(IKT_PortConfiguration PortConfiguration);
		IKT_CommsDevice Clone();
	}

	/// <summary>
	/// A meter level and clip sink.
	/// </summary>
	public interface IKT_Monitor
	{
		int Level{get;set;}
		bool Clip{get;set;}
	}

	/// <summary>
	/// Serial port settings: the port a comms device type chose.
	/// </summary>
	public class CKT_SerialPortConfiguration : IKT_PortConfiguration
	{
		public string PortName = "";

		public void Clone(IKT_PortConfiguration Source)
		{
			PortName = ((CKT_SerialPortConfiguration)Source).PortName;
		}
	}

	/// <summary>
	/// A serial comms device: keeps a copy of the settings it was initialised with.
	/// </summary>
	[ProgId("RenreVioCommsLib.CKT_SerialCommsDevice")]
	public class CKT_SerialCommsDevice : IKT_CommsDevice
	{
		private CKT_SerialPortConfiguration m_Settings = null;

		public CKT_SerialPortConfiguration Settings
		{
			get { return m_Settings; }
		}

		public void Initialise(IKT_PortConfiguration PortConfiguration)
		{
			m_Settings = new CKT_SerialPortConfiguration();
			m_Settings.Clone(PortConfiguration);
		}

		public IKT_CommsDevice Clone()
		{
			CKT_SerialCommsDevice copy = new CKT_SerialCommsDevice();
			if (null != m_Settings)
			{
				copy.Initialise(m_Settings);
			}
			return copy;
		}
	}
}
