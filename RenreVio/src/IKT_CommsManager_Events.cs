using System.Runtime.InteropServices;
// in all the files that implement the Event interfaces
// events are done this way as opposed to just public eventname eventhandler eventname 
// because if they are interfaces then they cannot be static, so they must be set like this

namespace RenreVio
{
	/// <summary>
	/// Comms manager events declared in an interface, as the file comment explains.
	/// </summary>
	[GuidAttribute("F1E4A937-597C-4061-9AC0-8EB2ED4823D5")]
	public interface IKT_CommsManager_Events
	{
		event CloseCommsManager OnClose;
		event SetAllDevicesOffline OnSetAllDevicesOffline;
	}
}
