/*
 * Contract for an add-in that gets the application, connects, disconnects and reports its file
 * version.
 */
namespace RenreVio
{
	public interface IKT_AddIn
	{
		RenreVio.IKT_Application theApplication{get;set;}
		void Connect();
		void Disconnect();
		System.Diagnostics.FileVersionInfo fviFileInfo{get;}

	}
}
