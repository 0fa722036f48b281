using System;
using System.Collections;
using System.Windows.Forms;

namespace RenreVio
{
	/// <summary>
	/// A device held in a document's device list, usually a window of its own.
	/// </summary>
	public interface IKT_Device : IKT_XMLPersist
	{
		IKT_Application theApplication{get;set;}
		IKT_DeviceType DeviceType{get;set;}
		string UnitName{get;set;}
		bool IsDirty{get;set;}
		void Shutdown();
		void Dispose();
	}

	/// <summary>
	/// A device with one port assignment that can be taken on and off line.
	/// </summary>
	public interface IKT_Device2 : IKT_Device
	{
		IKT_DevicePortConfiguration DevicePortConfiguration{get;set;}
		bool GoOnline();
		bool GoOffLine();
	}

	/// <summary>
	/// A device using the managed port configuration, told which document holds it.
	/// </summary>
	public interface IKT_Device3 : IKT_Device
	{
		IKT_Document HostDocument{get;set;}
		IKT_DevicePortConfiguration2 DevicePortConfiguration{get;set;}
	}

	/// <summary>
	/// A fixed device that the user cannot remove from the Tools menu.
	/// </summary>
	public interface IKT_NonUserRemovableDevice
	{
		bool IsDirty{get;}
		IKT_DevicePortConfiguration2 DevicePortConfiguration{get;set;}
	}

	/// <summary>
	/// A UserControl device whose controlling window is a separate form.
	/// </summary>
	public interface IKT_NonFormDevice
	{
		Form SystemController{get;}
	}

	/// <summary>
	/// A device taking part in taking the whole document on and off line.
	/// </summary>
	public interface IKT_GlobalOnLineDevice
	{
		void GoOnline(object OnlineData);
		void GoOffline(object OffLineData);
	}

	/// <summary>
	/// A device with a scene store.
	/// </summary>
	public interface IKT_SceneManagingDevice
	{
		int MaxScenes{get;}
		bool ShowSceneManager{set;}
	}

	/// <summary>
	/// An installable device type; ClassID names the class that creates the device.
	/// </summary>
	public interface IKT_DeviceType
	{
		string DeviceTypeName{get;set;}
		string ClassID{get;set;}
		bool AddableDevice{get;set;}
	}

	/// <summary>
	/// A device type that limits how many of it a document may hold.
	/// </summary>
	public interface IKT_DeviceType2 : IKT_DeviceType, IKT_XMLPersist
	{
		int MaxInstancesInDocument{get;}
	}

	/// <summary>
	/// A document's device list.
	/// </summary>
	public interface IKT_Devices : IDisposable
	{
		IKT_Device this[int Index]{get;set;}
		Form OwnerDocument{set;}
	}

	/// <summary>
	/// A device list that also holds fixed devices and the port assignments of its devices.
	/// </summary>
	public interface IKT_Devices2 : IKT_Devices
	{
		bool AddNonUserRemovableDevice(IKT_NonUserRemovableDevice newDevice);
		bool RemoveNonUserRemovableDevice(IKT_NonUserRemovableDevice OldDevice);
		int NonUserRemovableDeviceCount{get;}
		ArrayList PortConfigurations{get;set;}
		void UpdateCommsInformation(IKT_CommsManager CommsManager);
	}

	/// <summary>
	/// The current device list.
	/// </summary>
	public interface IKT_Devices3 : IKT_Devices2
	{
	}

	/// <summary>
	/// The application's registry of installed device types.
	/// </summary>
	public interface IKT_GlobalDeviceList
	{
		bool AddDeviceType(IKT_DeviceType DeviceType);
		bool RemoveDeviceType(IKT_DeviceType DeviceType);
		bool DeviceTypeExist(string DeviceTypeName);
		bool CreateDevice(string DeviceTypeName, out IKT_Device DeviceObject);
	}
}
