using System;
using System.Runtime.InteropServices;

namespace RenreVio
{
	/// <summary>
	/// Registration of comms device types, used by comms add ins through theCommsManager.
	/// </summary>
	[GuidAttribute("BC2D0D3B-7F7A-4c57-BC58-3495A15E64C6")]
	public interface IKT_CommsManagerSetUp
	{
		/// <summary>
		/// Adds a new comms Device Type to the Comms Manager
		/// </summary>
		/// <param name="DeviceType">the new device type that acts as template for all the device instances</param>
		void AddCommsDeviceType(IKT_CommsDeviceType DeviceType);
		/// <summary>
		/// Removes a nominated device type from the comms Manager
		/// </summary>
		/// <param name="DeviceType">the old device type that was added</param>
		void RemoveCommsDeviceType(IKT_CommsDeviceType DeviceType);
	}

	/// <summary>
	/// The same registration for IKT_CommsDeviceType2 types.
	/// </summary>
	[GuidAttribute("F0F5B492-81C9-4e6d-BF8E-A2CC61633C78")]
	public interface IKT_CommsManagerSetUp2 : IKT_CommsManagerSetUp
	{
		/// <summary>
		/// Adds a new comms Device Type to the Comms Manager
		/// </summary>
		/// <param name="DeviceType">the new device type that acts as template for all the device instances</param>
		void AddCommsDeviceType(IKT_CommsDeviceType2 DeviceType);
		/// <summary>
		/// Removes a nominated device type from the comms Manager
		/// </summary>
		/// <param name="DeviceType">the old device type that was added</param>
		void RemoveCommsDeviceType(IKT_CommsDeviceType2 DeviceType);
	}
}
