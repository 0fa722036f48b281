// in all the files that implement the Event interfaces
// events are done this way as opposed to just public eventname eventhandler eventname 
// because if they are interfaces then they cannot be static, so they must be set like this
namespace RenreVio
{
	/// <summary>
	/// Application events declared in an interface, as the file comment explains.
	/// </summary>
	public interface IKT_Application_Events
	{
 		event CloseApp OnClose;
		event ApplicationLoadComplete OnApplicationLoadComplete;
		event ApplicationWindowStateChange OnApplicationWindowStateChange;
   }
}
