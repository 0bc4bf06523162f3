namespace Siemens.Welrator.PlcLanguages.PLInterface.PLDebug
{
	using System;
	using Siemens.Automation.DomainServices;
	using Siemens.Welrator.Lang.Infrastructure.ComponentContracts;
	using Siemens.Automation.CommonServices;
	using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
	using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
	using Siemens.Welrator.PlcLanguages.Public.BlockInterface;

	/// <summary>
	/// There is no code documentation yet.
	/// </summary>
	[PublicUse]
	public interface IDebugDevice : IDisposable, IOnlineNotification, IServiceProvider
	{
		/// <summary>
		/// There is no code documentation yet.
		/// </summary>
		ConnectionState ConnectionState
		{
			// Read-only here; changes are announced through ConnectionStateChanged, so a cached
			// value goes stale unless the caller subscribes. The ConnectionState numbers skip 5,
			// because Reused is Used + 2 = 6. Run and CreateCodeAddress take optional parameters
			// (callback = null, instructionLength = 0, timeStamp = null). Their defaults are
			// compiled into each caller, so changing them here does not affect callers built
			// earlier.
			get;
		}

		/// <summary>
		/// There is no code documentation yet.
		/// </summary>
		TisCapabilities TisCapabilities
		{
			get;
		}

		/// <summary>
		/// Gets a flag indicating whether the device is a TIA device or not.
		/// </summary>
		bool IsPlusDevice
		{
			// Unlike ConnectionState, no event on this interface reports a change to this flag.
			get;
		}

		/// <summary>
		/// Event when the connection state turned into some state
		/// </summary>
		event DeviceResultHandler ConnectionStateChanged;

		/// <summary>
		/// Initialize the szl name, number, and index.
		/// </summary>
		/// <param name="szlName"></param>
		/// <param name="szlNumber"></param>
		/// <param name="szlIndex"></param>
		/// <returns></returns>
		IDebugSzl CreateSzl(SzlName szlName, int szlNumber, int szlIndex);

		/// <summary>
		/// Test whether this type of job is available.
		/// </summary>
		/// <param name="jobType"></param>
		/// <returns></returns>
		bool CanJob(JobType jobType);

		/// <summary>
		/// Create job object
		/// </summary>
		/// <param name="jobType"></param>
		/// <returns></returns>
		IDebugJob CreateJob(JobType jobType);

		/// <summary>
		/// Get the condition (run halt defect stop or start).
		/// </summary>
		/// <returns></returns>
		Condition GetCondition();

		/// <summary>
		/// Get the position of the operating mode switch.
		/// </summary>
		/// <returns></returns>
		KeyState GetKey();

		/// <summary>
		/// Get the led state.
		/// </summary>
		/// <param name="led"></param>
		/// <returns></returns>
		LedState GetLed(Led led);

		/// <summary>
		/// Get the device break data.
		/// </summary>
		/// <returns></returns>
		IDebugBreakData GetBreakData();

		/// <summary>
		/// Run or start the cpu.
		/// </summary>
		/// <param name="enableOutput"></param>
		/// <param name="callback"></param>
		void Run(EnableOutput enableOutput, DeviceResultHandler callback = null);

		/// <summary>
		/// Get the limitation time of the break job.
		/// </summary>
		/// <param name="limitation"></param>
		/// <param name="time"></param>
		void GetLimitation(out bool limitation, out int time);

		/// <summary>
		/// Create the data address by an identifier io (inputs, outputs, flags) and it's absolute address (GARNOVIO).
		/// </summary>
		/// <param name="operand"></param>
		/// <returns></returns>
		IDebugDataAddress CreateDataAddress(IOperand operand);

		/// <summary>
		/// Create the data address by an identifier io (inputs, outputs, flags) and it's absolute address (GARNOVIO).
		/// </summary>
		/// <param name="nativeIdent"></param>
		/// <param name="operand"></param>		
		/// <returns></returns>
		IDebugDataAddress CreateDataAddress(INativeIdent nativeIdent, IOperand operand);

		/// <summary>
		/// Create the data address by member.
		/// </summary>
		/// <param name="member"></param>
		/// <returns></returns>
		IDebugDataAddress CreateDataAddress(IMember member);

		/// <summary>
		/// Create the data address by a coded operand.
		/// </summary>
		/// <param name="operandCoding"></param>
		/// <param name="width"></param>
		/// <param name="count"></param>
		/// <returns></returns>
		IDebugDataAddress CreateDataAddress(byte[] operandCoding, OperandWidth width, uint count);

		/// <summary>
		/// Create the code address by a block type, block number, and instruction.
		/// </summary>
		/// <param name="blockType"></param>
		/// <param name="blockNumber"></param>
		/// <param name="instruction"></param>
		/// <param name="instructionLength"></param>
		/// <param name="timeStamp"></param>
		/// <returns></returns>
		IDebugCodeAddress CreateCodeAddress(BlockClass blockType, int blockNumber, long instruction, int instructionLength = 0, DebugTimeSignature timeStamp = default(DebugTimeSignature));

		/// <summary>
		/// Create trigger object
		/// </summary>
		/// <returns></returns>
		IDebugTrigger CreateTrigger();

		/// <summary>
		/// Get the number of jobs filtered by state and type.
		/// </summary>
		/// <param name="types"></param>
		/// <param name="state"></param>
		/// <returns></returns>
		int CountRelatedJobs(JobType[] types, JobState state);

		/// <summary>
		/// Create debug value from this constant.
		/// </summary>
		/// <param name="constant"></param>
		/// <returns></returns>
		IDebugValue CreateDebugValue(IConstant constant);

		/// <summary>
		/// Create debug value from buffer.
		/// </summary>
		/// <param name="buffer"></param>
		/// <returns></returns>
		IDebugValue CreateDebugValue(Byte[] buffer);

		/// <summary>
		/// Create an initialized debug value.
		/// </summary>
		/// <returns></returns>
		IDebugValue CreateDebugValue();

		/// <summary>
		/// Connected to the Connection to avoid two Measurementmanager using the same Connection
		/// Only _one_ measurementsmanager is allowed to coexist for each connection.
		/// The method returns false, if there is already another manager attached to the same connection.
		/// </summary>
		/// <param name="measurementsManager">The measurements manager associated with the connection that is wrapped by the device.</param>
		/// <returns>Returns true if the device is attached to a session; otherwise, false.</returns>
		bool TryGetMeasurementsManager(out IDebugTraceMeasurementsManager measurementsManager);

		/// <summary>
		/// Establishment of a user access level sufficient to execute the specified protection guard action.
		/// </summary>
		/// <param name="protectionLevel">The level that is requested.</param>
		/// <returns>
		/// IMessageCell Messages from opening, don't use message id for checking.
		/// Message id is from opening, not the original error.
		/// The result else of the interface method is:
		///   - messageCell == null: no error,
		///   - messageCell.IsOk == true: additional messages e.g. KHP protection on, no error
		///   - else error. 
		/// </returns>
		IMessageCell LegitimateConnection(NeededProtectionLevel protectionLevel);

		/// <summary>
		/// Legitimate the connection according to the required protection of the job.
		/// </summary>
		/// <param name="jobType">The job type.</param>
		/// <param name="requestPasswordFromUser">Request the password from the user if required.</param>
		/// <returns>
		/// IMessageCell Messages from opening, don't use message id for checking.
		/// Message id is from opening, not the original error.
		/// The result else of the interface method is:
		///   - messageCell == null: no error,
		///   - messageCell.IsOk == true: additional messages e.g. KHP protection on, no error
		///   - else error. 
		/// </returns>
		IMessageCell LegitimateConnection(JobType jobType, bool requestPasswordFromUser = true);
	}
}
