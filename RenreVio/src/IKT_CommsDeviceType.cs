using System;
using RenreVioCommsLib;
using System.Runtime.InteropServices;

namespace RenreVio
{
	/// <summary>
	/// Interface for Comms Device Types 
	/// </summary>
	/// <remarks>
	/// This object is for each of the Type of communications methods such as serial, Ethernet etc
	/// </remarks>
	[GuidAttribute("001BDBC3-A05C-4ba5-9EB6-2771A2A9951D")]
	public interface IKT_CommsDeviceType: IKT_XMLPersist
	{
		/// <summary>
		/// Name of the nice easy name for the device type that the device class will use. The user does not care this much,
		/// so probably com etc
		/// </summary>
		string CommsDeviceTypeName {get;}
		/// <summary>
		/// Maximum number of instances of this device type that are allowed simultaneously
		/// </summary>
		int MaxAssignments{get;}
		/// <summary>
		/// This string is what gets built up to send to the devices that use this device type
		/// </summary>
		/// <remarks>For example comport 1 or comport 2 etc, IP address and port etc</remarks>
		string CommsSettings{get;}
		/// <summary>
		/// ProgID of the device that will create this type. Change or add new device interfaces as required
		/// </summary>
		string ProgID{get;set;}

		/// <summary>
		/// Initialise the device type
		/// </summary>
		/// <param name="CommsDeviceTypeName"></param>
		/// <param name="ProgID"></param>
		/// <param name="MaxAssignments"></param>
		void Initialise(string CommsDeviceTypeName, string ProgID, int MaxAssignments);

		/// <summary>
		/// Port Configuration settings of this device type
		/// </summary>
		IKT_PortConfiguration PortConfigurationSettings{get; set;}

		/// <summary>
		/// Create a new device type for this device type
		/// </summary>
		/// <returns>the new device type</returns>
		IKT_CommsDeviceType Clone();

		/// <summary>
		/// PortType configured
		/// </summary>
		/// <remarks>
		/// I.E Ethernet or Serial etc
		/// </remarks>
		KT_COMMS_PORT_TYPE PortType{get;}

		/// <summary>
		/// Make sure that the Port Configuration Settings are still valid
		/// </summary>
		void ValidateResources();
		

	}
}
