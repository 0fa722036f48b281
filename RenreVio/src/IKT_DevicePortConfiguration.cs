using System;
using System.Collections;
using RenreVioCommsLib;

namespace RenreVio
{
	/// <summary>
	/// The port assignment of one unit: which comms types it can use, the port it is on and
	/// its address there.
	/// </summary>
	public interface IKT_DevicePortConfiguration : IDisposable
	{
		IKT_DevicePortConfiguration Clone();
		ArrayList CommsDeviceTypes{get;set;}
		IKT_CommsDevice CommsDevice{get;set;}
		string UnitName{get;set;}
		string DeviceType{get;set;}
		string AssignedPort{get;set;}
		bool ValidPortName{get;}
		string Valid{get;}
		string Address{get;}
		short UnitAddress{get;set;}
	}

	/// <summary>
	/// The port assignment of a unit of the managed generation, which may also be off line.
	/// </summary>
	public interface IKT_DevicePortConfiguration2 : IDisposable
	{
		IKT_DevicePortConfiguration2 Clone();
		ArrayList CommsDeviceTypes{get;set;}
		IKT_ManagedCommsDevice CommsDevice{get;set;}
		string UnitName{get;set;}
		string DeviceType{get;set;}
		string AssignedPort{get;set;}
		bool ValidPortName{get;}
		string Valid{get;}
		bool UnitOffLine{get;set;}
		string Address{get;}
		short UnitAddress{get;set;}
	}

	/// <summary>
	/// The position of a unit's port assignment in its document's device list.
	/// </summary>
	public interface IKT_DocumentUnitPortConfiguration
	{
		short UnitPositionInDeviceList{get;set;}
	}

	/// <summary>
	/// Port settings of the managed generation; Clone returns a new copy.
	/// </summary>
	public interface IKT_ManagedPortConfiguration
	{
		IKT_ManagedPortConfiguration Clone();
	}

	/// <summary>
	/// The object that owns a port's connection, shared by every unit assigned to the port.
	/// </summary>
	public interface IKT_ManagedCommsDevice
	{
		void Initialise(IKT_ManagedPortConfiguration PortConfiguration);
		IKT_ManagedCommsDevice Clone();
	}

	/// <summary>
	/// A device side message protocol: the port types it runs over, the comms device it talks
	/// through and the port configuration it wants for a device type.
	/// </summary>
	public interface IKT_ManagedProtocol
	{
		void RequiredCommsPortTypes(ref string[] arrRequiredTypes);
		IKT_ManagedCommsDevice CommsDevice{set;}
		IKT_ManagedPortConfiguration CommsPortConfiguration(string DeviceTypeName);
	}
}
