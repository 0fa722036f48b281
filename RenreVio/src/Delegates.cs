/*
 * Declares the event signatures the application shares; only ClipChanged,
 * ApplicationWindowStateChange and DocumentClose carry an argument, and every one returns nothing.
 */
using System;
using System.Windows.Forms;

namespace RenreVio
{
	#region Delegate method definitions
	/// <summary>
	/// Delegates shared by the application, its documents and the comms manager for their events.
	/// </summary>
	public delegate void CancelPressed();
	public delegate void CloseCommsManager();
	public delegate void CloseApp();
	public delegate void CommsManagerLoadComplete();
	public delegate void ClipChanged(bool Clip);
	public delegate void ApplicationLoadComplete();
	public delegate void ApplicationWindowStateChange(FormWindowState newState); 
	/// <summary>
	/// IKT_Document_Events.OnDocumentClose uses this type, handing over the document that is
	/// closing.
	/// </summary>
	public delegate void DocumentClose(IKT_Document ClosingForm);
	public delegate void SetAllDevicesOffline();
	/// <summary>
	/// This, OKPressed and PageLoad, together with CancelPressed, type the events of
	/// IKT_SystemConfig_Events.
	/// </summary>
	public delegate void RecentFileCountChanged();
	public delegate void OKPressed();
	public delegate void PageLoad();
	public delegate void MessageReceivedCallBack();
	public delegate void MessageErrorCallBack();
	#endregion
}
