using System.Runtime.InteropServices;

namespace RenreVio
{
	#region Comms AddIn Interface
	/// <summary>
	/// This contains all the methods etc for a comms AddIn class
	/// </summary>
	[GuidAttribute("59C670D1-349E-49fe-A408-0CA074ED810D")]
	public interface IKT_CommsAddIn:IKT_AddIn
	{  
		/// <summary>
		/// The interface object to the Comms Manager 
		/// </summary>
		/// <remarks>
		/// This Comms manager will have methods such as AddCommsDeviceType etc.
		/// </remarks>
		IKT_CommsManagerSetUp theCommsManager{get;set;}

	}
	#endregion
}
