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
		Connected = 7,
		ConnectionError = 8,
		Disconnected = 9,
		StateGoOffline = 10,
		NotConnected = 11,
		StateGoOnline = 12,
		MemoryReset = 13,
		Forcing = 14,
		ConnectFailure = 15,
		OfflineByPrio = 16,
		ModeChange = 17,
		ConnectionBroken = 18,
		InConfigChange = 19,
		UpdatingSymbolTables = 20,
		Reconnecting = 21,
		Closed = 22,
		DownloadRun = 23,
		OnlineCpuRun = 24,
		OnlineCpuStop = 25,
		CLOSED = 26,
		CONNECTED = 27,
		CONNECTING = 28,
		OFF = 29,
		INACCESSIBLE = 30,
		SUSPENDED = 31,
		Ready = 32,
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
