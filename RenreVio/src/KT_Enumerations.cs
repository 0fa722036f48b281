namespace RenreVio
{
	/// <summary>
	/// Severity of a reported error. The value is compared with the configured logging level,
	/// which logs every severity up to its own value; 0 turns logging off.
	/// </summary>
	public enum KT_ErrorSeverity
	{
		ID_ERROR = 1,
		ID_INFORMATION = 2,
		ID_WARNING = 3,
		ID_EXCEPTION = 4,
		ID_SUCCESSAUDIT = 5,
		ID_FAILUREAUDIT = 6
	}

	/// <summary>
	/// The application's menu items that documents, devices and add ins ask for. InsertDevices
	/// is the Tools Add Device menu.
	/// </summary>
	public enum KT_AppMenuItem
	{
		NewFile,
		ID_FILE_CLOSE,
		ID_FILE_SAVE,
		ID_FILE_SAVEAS,
		FILE_RECENT,
		ID_TOOLS,
		ID_TOOLS_ADD_DEVICE,
		ID_TOOLS_REMOVE_DEVICE,
		ID_WINDOW,
		InsertDevices = ID_TOOLS_ADD_DEVICE
	}

	/// <summary>
	/// The application's toolbar buttons that documents ask for.
	/// </summary>
	public enum KT_AppToolbarItem
	{
		ID_SAVE
	}

	/// <summary>
	/// Whether a device is talking to its unit.
	/// </summary>
	public enum KT_DeviceStatus
	{
		ID_OFFLINE
	}

	/// <summary>
	/// The kind of port a comms device type drives.
	/// </summary>
	public enum KT_COMMS_PORT_TYPE
	{
		ID_SERIAL
	}

	/// <summary>
	/// WinSock error codes, as SocketException.ErrorCode gives them.
	/// </summary>
	public enum SocketErrorCodes
	{
		UnknownError = -1,
		OperationAlreadyInProgress = 10037,
		ConnectionResetByPeer = 10054,
		NotConnected = 10057,
		CannotSendAfterShutdown = 10058,
		ConnectionTimedOut = 10060,
		ConnectionRefused = 10061
	}
}
