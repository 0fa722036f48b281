/*
 * Contract for the add-in collection: application access, initialisation, count and version
 * information.
 */
namespace RenreVio
{
	public interface IKT_AddIns
	{
		RenreVio.IKT_Application theApplication{get;set;}
		bool InitialiseAddIns();
		long Count{get;}
		System.Collections.ArrayList FileVersionInfos{get;}
	}
}
