namespace Siemens.Welrator.PlcLanguages.PLInterface.PLDebug
{
	using Siemens.Welrator.Lang.Infrastructure.ComponentContracts;

	/// <summary>
	/// Address collision constants.
	/// </summary>
	[PublicUse]
	public enum AddressCollision
	{
		/// <summary>
		/// Compare result - no vollision.
		/// </summary>
		[System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1027:MarkEnumsWithFlags")]
		None = 0,

		/// <summary>
		/// Compare result - same address.
		/// </summary>
		Equal,

		/// <summary>
		/// Compare result - first covered by second.
		/// </summary>
		Fully,

		/// <summary>
		/// Compare result - part of first covered by second.
		/// </summary>
		Partly,
		// Members the PLC languages name that this copy lacked (values follow the last one).
		AddressTypeEqual = 4,
		NoCollision = 5,
		SameAdress = 6,
		Complete = 7,
		COMPLETE = 8,
	}

	/// <summary>
	/// Append job result constants.
	/// </summary>
	[PublicUse]
	public enum AppendJobResult
	{
		/// <summary>
		/// Append job result state - success.
		/// </summary>
		[System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1027:MarkEnumsWithFlags")]
		Ok = 0, 

		/// <summary>
		/// Append job result state - Bulky.
		/// </summary>
		Bulky, 

		/// <summary>
		/// Append job result state - SDB space full.
		/// </summary>
		Full, 

		/// <summary>
		/// Append job result state - invalid operand.
		/// </summary>
		Invalid, 

		/// <summary>
		/// Append job result state - operand collision.
		/// </summary>
		Collision,
		// Members the PLC languages name that this copy lacked (values follow the last one).
		ADDRESS_INVALID = 5,
		AddedJobLimitMaybeReached = 6,
		AppendJobResultFlagsInvalidArguments = 7,
		Appended = 8,
		ERROR = 9,
		ErrValue = 10,
		Error = 11,
		ErrorInvalidDataAddress = 12,
		ErrorTooMuchValues = 13,
		FailedTisValueError = 14,
		Failure = 15,
		HardwareConfigurationChanged = 16,
		INITIALIZING = 17,
		IdentNotFound = 18,
		JobNotExisting = 19,
		NetworkError = 20,
		NoMemory = 21,
		NotAllowed = 22,
		NotAppendedDueToMaximumJobNumber = 23,
		NotAppendedDueToMaximumTotalDataTypeSize = 24,
		NotAvailable = 25,
		NotCreated = 26,
		NotFound = 27,
		NotSupported = 28,
		OK = 29,
		OtherError = 30,
		PermanentFailure = 31,
		S_OK = 32,
		Succeeded = 33,
		Success = 34,
		Sucess = 35,
		TemporaryFailure = 36,
		TisLimitationError = 37,
		TransferCanceled = 38,
		Undefined = 39,
		UnknownAddress = 40,
		WrongAddress = 41,
		WrongJobType = 42,
		WrongParameter = 43,
		ok = 44,
		PDUTooSmall = 45,
		InvalidLinesInCollection = 46,
		InvalidLinesInAlreadyCreatedCollection = 47,
		JobNotAvailable = 48,
		IllegalAddress = 49,
		PlcNotAvailable = 50,
		AppendJobMissing = 51,
		None = 0,
		OrderToSoftPLCFailed = 52,
		INVALID_JOB = 53,
		NoConnectionToIO = 54,
		ERR_NO_LEGITIMATION_FOR_JOB = 55,
		NotApplicable = 56,
		SUCCESS = 57,
		UNKNOWN = 58,
		JOB_VALUE_LIMIT_EXCEEDED = 59,
		ADDRESS_UNUSABLE = 60,
		NODEBUGJOB = 61,
		InvalidAddress = 62,
		ModifyCheckedCollision = 63,
		PduOverload = 64,
		InstructionNotSupported = 65,
		Denied = 66,
		LimitExceeded = 67,
		AlreadyAdded = 68,
		InWork = 69,
		Failed = 70,
		SizeExceeded = 71,
		ErrorCPUStopped = 72,
		ErrorDeviceMalfunctionlHW = 73,
		ErrorGeneralInvalidValue = 74,
		ErrorGeneralCommunicationException = 75,
		ErrorGeneralResourceUnavailable = 76,
		ErrorJobAlreadyStarted = 77,
		StandardizedForceButForceSettingDisabled = 78,
		StandardizedForceButProcessImageInputNotSupported = 79,
		StandardizedForceButProcessImageOutputNotSupported = 80,
		// No result to append (a value detached from its job).
		No = 81,
	}

	/// <summary>
	/// There is no code documentation yet.
	/// </summary>
	[PublicUse]
	public enum CallPathQuality
	{
		/// <summary>
		/// There is no code documentation yet.
		/// </summary>
		[System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1027:MarkEnumsWithFlags")]
		Simple = 0, 

		/// <summary>
		/// There is no code documentation yet.
		/// </summary>
		Extended,
		// Members the PLC languages name that this copy lacked (values follow the last one).
		Detailed = 2,
		FastChange = 3,
		// How far the trigger's call path is defined: not at all, in part, or wholly (given by the user or taken in full).
		CompletelyUndefined = 4,
		Partial = 5,
		CompletelyDefined = 6,
		Full = CompletelyDefined,
		Manual = 7,
	}
	
	/// <summary>
	/// There is no code documentation yet.
	/// </summary>
	[PublicUse]
	public enum CanJobResult
	{
		/// <summary>
		/// There is no code documentation yet.
		/// </summary>
		[System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1027:MarkEnumsWithFlags")]
		Allowed = 0, 

		/// <summary>
		/// There is no code documentation yet.
		/// </summary>
		Forbidden, 

		/// <summary>
		/// There is no code documentation yet.
		/// </summary>
		Details,
		// Members the PLC languages name that this copy lacked (values follow the last one).
		AllowedWithoutTest = 3,
		NotAllowed = 4,
		// The results the safety debug services (073) give: a job that cannot be done, and one allowed only for test (values after the highest).
		Impossible = 5,
		TEST = 6,
	}

	/// <summary>
	/// There is no code documentation yet.
	/// </summary>
	[PublicUse]
	public enum CodeAddressNumber
	{
		/// <summary>
		/// There is no code documentation yet.
		/// </summary>
		[System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1027:MarkEnumsWithFlags")]
		Current = 0, 

		/// <summary>
		/// There is no code documentation yet.
		/// </summary>
		Next,

		// The program counter of the break data, as the breakpoint service names the address it goes on at.
		PC = Next
	}

	/// <summary>
	/// There is no code documentation yet.
	/// </summary>
	[PublicUse]
	public enum Condition
	{
		/// <summary>
		/// There is no code documentation yet.
		/// </summary>
		#pragma warning disable CS1591
		[System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1027:MarkEnumsWithFlags")]
		Undef = 0, 
		/// <summary>
		/// Plain codes, not flags, and not grouped by meaning: Run is 3 while RunMsg and RunTis are
		/// 9 and 10. Halt is 4 while HaltData to HaltTis are 6 to 8, with Defect = 5 between them.
		/// So a range test such as value &gt;= Halt also catches Defect, RunMsg and RunTis; match
		/// the members explicitly.
		/// </summary>
		Stop = 1, 
		Start = 2, 
		Run = 3, 
		Halt = 4, 
		Defect = 5, 
		HaltData = 6, 
		HaltMsg = 7, 
		HaltTis = 8, 
		RunMsg = 9, 
		RunTis = 10,
		#pragma warning restore CS1591
		// Members the PLC languages name that this copy lacked (values follow the last one).
		Starting = 11,
		Control = 12,
		RunRedundant = 13,
		Hold = 14,
		Startup = 15,
		StartupError = 16,
		Invalid = 17,
		SimuliertStop = 18,
		RunOk = Run,
		Stopped = Stop,
		Unknown = Undef,
	}

	/// <summary>
	/// There is no code documentation yet.
	/// </summary>
	[PublicUse]
	public enum EnableOutput
	{
		/// <summary>
		/// There is no code documentation yet.
		/// </summary>
		[System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1027:MarkEnumsWithFlags")]
		Disabled = 0,

		/// <summary>
		/// There is no code documentation yet.
		/// </summary>
		Enabled,

		/// <summary>
		/// There is no code documentation yet.
		/// </summary>
		Automatic,

		/// <summary>
		/// Outputs are not enabled automatically.
		/// </summary>
		NoAutomaticEnable,

		/// <summary>
		/// Outputs are enabled for the run.
		/// </summary>
		Yes,

		ENABLE = Enabled,
		DISABLE = Disabled,
		AutomaticEnable = Automatic
	}
}
