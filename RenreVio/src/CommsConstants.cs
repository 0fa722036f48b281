/*
 * Supplies shared comms status strings; serial pages match NO_PORT_ASSIGNED against combo items
 * and saved port settings.
 */
namespace RenreVio
{
	/// <summary>
	/// Summary description for KT_CommsConstants.
	/// </summary>
	public abstract class CommsConstants
	{

		public const string NO_PORT_ASSIGNED = "Not Assigned";
		public const string PORT_UNKNOWN = "Unknown Port";

		public const string UNIT_ONLINE = "Unit Online";
		
		protected CommsConstants()
		{
		}


	}
}
