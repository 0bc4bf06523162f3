namespace Siemens.Welrator.PlcLanguages.PLInterface.PLDebug
{
	using Siemens.Welrator.Lang.Infrastructure.ComponentContracts;

	/// <summary>
	/// Connection state constants.
	/// </summary>
	[PublicUse]
	public enum ConnectionState
	{
		/// <summary>
		/// Offline connection state.
		/// </summary>
		[System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1027:MarkEnumsWithFlags")]
		Offline = 0, 

		/// <summary>
		/// Connecting connection state.
		/// </summary>
		Connecting = 1, 

		/// <summary>
		/// Online connection state.
		/// </summary>
		Online = 2, 

		/// <summary>
		/// Disconnecting connection state.
		/// </summary>
		Disconnecting = 3, 

		/// <summary>
		/// Used connection state.
		/// </summary>
		Used = 4, 

		/// <summary>
		/// For PG Routing channel objects
		/// </summary>
		Reused = Used + 2,
		// Members the PLC languages name that this copy lacked (values follow the last one).
		CLOSED = 7,
		CONNECTED = 8,
		CONNECTING = 9,
		Changing = 10,
		Closed = 11,
		ConnectFailure = 12,
		Connected = 13,
		ConnectionBroken = 14,
		ConnectionError = 15,
		Disconnected = 16,
		DownloadRun = 17,
		Forcing = 18,
		INACCESSIBLE = 19,
		InConfigChange = 20,
		InConnection = 21,
		LOCAL = 22,
		MemoryReset = 23,
		ModeChange = 24,
		NotConnected = 25,
		OFF = 26,
		OFFLINE = 27,
		ONLINE_VALID = 28,
		OfflineByPrio = 29,
		OnlineCpuRun = 30,
		OnlineCpuStop = 31,
		OnlineValidated = 32,
		Positive = 33,
		Ready = 34,
		Reconnecting = 35,
		SUSPENDED = 36,
		StartUnknownState = 37,
		StateGoOffline = 38,
		StateGoOnline = 39,
		StopUnknownState = 40,
		Unknown = 41,
		UpdatingSymbolTables = 42,
		// Members the PLC languages name that this copy lacked (values follow the last one).
		None = 43,
	}

	/// <summary>
	/// Job handling constants.
	/// </summary>
	[PublicUse]
	public enum JobCut
	{
		/// <summary>
		/// Cut job.
		/// </summary>
		[System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1027:MarkEnumsWithFlags")]
		Cut,

		/// <summary>
		/// Allow job termination.
		/// </summary>
		AllowTermination,

		/// <summary>
		/// The job runs.
		/// </summary>
		Running,

		/// <summary>
		/// The job takes effect at once.
		/// </summary>
		Immediate,

		/// <summary>
		/// The job is cut at OB1.
		/// </summary>
		OB1
	}
}
