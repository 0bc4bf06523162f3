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
		// Members the callers name that this copy lacked.
		Connected = 7,
		Disconnected = 8,
		InConnection = 9,
		StartUnknownState = 10,
		StopUnknownState = 11,
		Unknown = 12,
		// Members the PLC languages name that this copy lacked (values follow the last one).
		CLOSED = 13,
		CONNECTED = 14,
		CONNECTING = 15,
		Changing = 16,
		Closed = 17,
		ConnectFailure = 18,
		ConnectionBroken = 19,
		ConnectionError = 20,
		DownloadRun = 21,
		Forcing = 22,
		INACCESSIBLE = 23,
		InConfigChange = 24,
		LOCAL = 25,
		MemoryReset = 26,
		ModeChange = 27,
		NotConnected = 28,
		OFF = 29,
		OFFLINE = 30,
		ONLINE_VALID = 31,
		OfflineByPrio = 32,
		OnlineCpuRun = 33,
		OnlineCpuStop = 34,
		OnlineValidated = 35,
		Positive = 36,
		Ready = 37,
		Reconnecting = 38,
		SUSPENDED = 39,
		StateGoOffline = 40,
		StateGoOnline = 41,
		UpdatingSymbolTables = 42,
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
