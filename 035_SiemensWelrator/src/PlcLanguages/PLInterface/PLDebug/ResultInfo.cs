namespace Siemens.Welrator.PlcLanguages.PLInterface.PLDebug
{
	using Siemens.Welrator.Lang.Infrastructure.ComponentContracts;
	using Siemens.Automation.CommonServices;

	/// <summary>
	/// Debug trace get measurements result event arguments.
	/// </summary>
	[PublicUse]
	public enum DebugTraceGetMeasurementsResult
	{
		/// <summary>
		/// All headers could be received from the PLC without any problem.
		/// </summary>
		[System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1027:MarkEnumsWithFlags")]
		Success,

		/// <summary>
		/// Failed to get all headers.
		/// </summary>
		GettingHeadersFailed,
		// Members the PLC languages name that this copy lacked (values follow the last one).
		Failure = 2,
	}

	/// <summary>
	/// Result of the connect request from the debug trace manager.
	/// </summary>
	[PublicUse]
	public enum DebugTraceMeasurementsChangeResult
	{
		/// <summary>
		/// At least one new measurement is present on the PLC.
		/// </summary>
		ChangeDetected,

		/// <summary>
		/// Subscribing to the event failed at the specified session state.
		/// </summary>
		SubscribingToEventFailed,

		/// <summary>
		/// Detecting changes of the current trace state failed.
		/// </summary>
		DetectingChangesFailed,
		// Members the PLC languages name that this copy lacked (values follow the last one).
		Failure = 3,
		NoMeasurementAvailable = 4,
		Success = 5,
	}

	/// <summary>
	/// Debug trace delete measurements result event arguments.
	/// </summary>
	[PublicUse]
	public enum DebugTraceDeleteMeasurementsResult
	{
		/// <summary>
		/// All completed measurements have been successfully removed.
		/// </summary>
		[System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1027:MarkEnumsWithFlags")]
		Success,

		/// <summary>
		/// Some measurements could not have been deleted.
		/// </summary>
		DeletionFailed,
		// Members the PLC languages name that this copy lacked (values follow the last one).
		Failure = 2,
	}

	/// <summary>
	/// Debug trace read measurement result event arguments.
	/// </summary>
	[PublicUse]
	public enum DebugTraceReadMeasurementResult
	{
		/// <summary>
		/// The trace-data has been read successfully.
		/// </summary>
		[System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1027:MarkEnumsWithFlags")]
		Success,

		/// <summary>
		/// The trace-data could not have been read successfully.
		/// </summary>
		ReadFailed,
		// Members the PLC languages name that this copy lacked (values follow the last one).
		Failure = 2,
	}

	/// <summary>
	/// Defines flags inform debug value info or error.
	/// </summary>
	[PublicUse]
	[System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1008:EnumsShouldHaveZeroValue")]
	[System.Flags]
	[System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Usage", "CA2217:DoNotMarkEnumsWithFlags")] // Mark enums with FlagsAttribute - this is a bug in FXCop
	public enum DebugValueJobFlags : long
	{
		/// <summary>
		/// None.
		/// </summary>
		None = 0,

		#pragma warning disable CS1591
		/// <summary>
		/// Bits 0 to 2 (Valid, Changed, Modified) sit in the low byte, and bits 3 to 7 are unused.
		/// The rest start at Ok = 1 &lt;&lt; 8 = 256, so Ok | Replaced = 256 + 512 = 768. The
		/// highest, Signature = 1 &lt;&lt; 17 = 131072, leaves room in an int for further bits up
		/// to 1 &lt;&lt; 30. A value can hold several bits, so test each with a mask or HasFlag
		/// rather than ==.
		/// </summary>
		Valid = (1 << 0),
		Changed = (1 << 1),
		Modified = (1 << 2),
		Ok = (1 << 8),
		Replaced = (1 << 9),
		Timeout = (1 << 10),
		Access = (1 << 11),
		Range = (1 << 12),
		ReadOnly = (1 << 13),
		Partial = (1 << 14),
		NoModule = (1 << 15),
		ValueRange = (1 << 16),
		Signature = (1 << 17),
		Constant = (1 << 18),
		HaveIntegerValue = (1 << 19),
		BooleanLogic = (1 << 20),
		#pragma warning restore CS1591
		// Members the PLC languages name that this copy lacked (values follow the last one; those the debug values,
		// monitoring and set points test as bits have free bits of their own, after the highest).
		// Tested as a bit beside AccessResultOk and AccessResultDenied, so a free bit of its own.
		AccessResultConnectionError = 1L << 55,
		AccessResultDenied = 1L << 47,
		AccessResultOk = 1L << 48,
		ContinueLogicFlow = (1 << 20) + 4,
		Invalid = 1L << 49,
		JobReadingSucceeded = 1L << 50,
		JobSucceeded = (1 << 20) + 7,
		SetContinueLogicFlowFromV13_0 = (1 << 20) + 8,
		SkippedDueToWriteAccessError = 1L << 51,
		StatusInformationValid = 1L << 52,
		StructureChanged = 1L << 53,
		SubstitutedOnPlc = 1L << 54,
		Drive = 2097152,
		Counter = 4194304,
		Timer = 8388608,
		Struct = 16777216,
		Variant = 33554432,
		Array = 67108864,
		Unit = 134217728,
		Ascii = 268435456,
		P = 536870912,
		FastDT = 1073741824,
		IndirectAddrDB_NotFoundFlag = 2147483648,
		WriteLockedFlag = 4294967296,
		AccessSendStatusErrorFlag = 8589934592,
		PersistenceFlag = 17179869184,
		PersistenceValueIsntPresentFlag = 34359738368,
		Overflow = 68719476736,
		StartAddressLacksPermissionForMonitorJob = 137438953472,
		AddressErrorForMonitorJob = 274877906944,
		ParsingError = 549755813888,
		MonitorJobValueNotAllowed = 1099511627776,
		StartAddressLacksPermission = 2199023255552,
		CaCtFreField = 4398046511104,
		CaCtSet = 8796093022208,
		CaCtClr = 17592186044416,
		CaCtTri = 35184372088832,
		CaCtForce = 70368744177664,
		// The force job flag the block editors test on a debug mark value: the value's job forces it.
		Forces = CaCtForce,
	}

	/// <summary>
	/// Debug trace read measurement result event handler.
	/// </summary>
	[PublicUse]
	public delegate void DebugTraceReadMeasurementCallbackHandler(DebugTraceReadMeasurementResult result, IMessageCell feedbackEntry, IDebugTraceMeasurement measurement);
}
