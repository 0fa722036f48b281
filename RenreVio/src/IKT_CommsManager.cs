/*
 * Declares the communications manager contracts. The base manager exposes ports and validates a
 * device's port configuration, and version 2 adds an overload for the newer configuration type.
 * Separate interfaces list free Ethernet addresses or serial ports into combo or list boxes and
 * validate port names.
 */
using RenreVioCommsLib;
using System.Windows.Forms;
using System.Collections;
using KTAPIWrapper;
using System.Runtime.InteropServices;


namespace RenreVio
{
	/// <summary>
	/// Manages all comms for the system
	/// </summary>
	[GuidAttribute("F84D17AA-0245-4455-A6BD-64EC2F6E0877")]
	public interface IKT_CommsManager
	{
		ArrayList InstalledFileVersionInfos
		{
			get;
		}
		ArrayList Ports{get;}
		/// <summary>
		/// check a port configuration for a device is valid, and can still be used
		/// </summary>
		/// <param name="DeviceConfig"></param>
		/// <returns></returns>
		bool ValidateDevicePortConfig(IKT_DevicePortConfiguration DeviceConfig);
	}


	[GuidAttribute("0ECE424D-03EA-4dec-9C78-C968DC7E2BA9")]
	public interface IKT_CommsManager2 : IKT_CommsManager
	{
		/// <summary>
		/// CKT_Devices casts its manager to this interface for IKT_Device3 and non-user-removable
		/// devices, so the manager must implement it when such devices are present.
		/// </summary>
		bool ValidateDevicePortConfig(IKT_DevicePortConfiguration2 DeviceConfig);
	}

	[GuidAttribute("98116F5A-D45B-4892-A1FE-6E9236B2EA61")]
	public interface IKT_CommsManagerEthernetValidation
	{

		void ListFreeAddresses(string CurrentAddress, ComboBox ListToPopulate);
		void ListFreeAddresses(string CurrentAddress, ListBox ListToPopulate);
		void GetEthernetPortNames();
		Hashtable PortNames{get;}

	}
	[GuidAttribute("E0E91D8A-8C47-4a40-8235-FFD748F60E98")]
	public interface IKT_CommsManagerPort
	{
		bool ValidatePortName(CKT_Port CheckingPort, string NameToCheck);
	}
	[GuidAttribute("51393CEC-F0DA-4595-800B-D078C18F7E62")]
	public interface IKT_CommsManagerSerialValidation
	{

		void ListFreePorts(int CurrentPort, ComboBox ListToPopulate);
		void ListFreePorts(int CurrentPort, ListBox ListToPopulate);

	}

}
