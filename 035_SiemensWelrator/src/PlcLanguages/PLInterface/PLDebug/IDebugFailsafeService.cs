namespace Siemens.Welrator.PlcLanguages.PLInterface.PLDebug
{
	using System;
	using Siemens.Welrator.Lang.Infrastructure.ComponentContracts;
	using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
    using Siemens.Automation.CommonServices;
    using Siemens.Automation.DomainServices;

    /// <summary>
    /// There is no code documentation yet.
    /// </summary>
    [PublicUse]
	public interface IDebugFailsafeService : IDisposable
	{
		/// <summary>
		/// There is no code documentation yet.
		/// </summary>
		/// <param name="address"></param>
		/// <returns></returns>
		bool IsF(IOperand address);

		/// <summary>
		/// Counterpart of IDebugDataAddress.IsFitForJob that takes the address as an IOperand. It
		/// answers with an IMessageCell instead of a bool, so callers read messages rather than a
		/// flag. CanJob on this service likewise returns a three-valued CanJobResult including
		/// Details, where IDebugDevice.CanJob returns a bool.
		/// </summary>
		IMessageCell IsFitForJob(IOperand address, JobType type);

		/// <summary>
		/// There is no code documentation yet.
		/// </summary>
		/// <param name="triggerEvent"></param>
		/// <param name="triggerMode"></param>
		/// <param name="entry"></param>
		/// <returns></returns>
		IMessageCell ModifyDebugEntry(TriggerEvent triggerEvent, TriggerMode triggerMode, IFailsafeEntry entry);

		/// <summary>
		/// There is no code documentation yet.
		/// </summary>
		/// <param name="type"></param>
		/// <returns></returns>
		CanJobResult CanJob(JobType type);

		/// <summary>
		/// There is no code documentation yet.
		/// </summary>
		/// <param name="jobId"></param>
		/// <param name="type"></param>
		/// <param name="triggerEvent"></param>
		/// <param name="triggerMode"></param>
		/// <param name="entryList"></param>
		/// <param name="protectionLevel"></param>
		/// <returns></returns>
		IMessageCell PreInstall(int jobId, JobType type, TriggerEvent triggerEvent, TriggerMode triggerMode, IFailsafeEntry[] entryList, NeededProtectionLevel protectionLevel);

		/// <summary>
		/// There is no code documentation yet.
		/// </summary>
		/// <param name="jobId"></param>
		/// <param name="type"></param>
		/// <param name="triggerEvent"></param>
		/// <param name="triggerMode"></param>
		/// <param name="state"></param>
		/// <param name="entryList"></param>
		/// <returns></returns>
		IMessageCell JobStateChanged(int jobId, JobType type, TriggerEvent triggerEvent, TriggerMode triggerMode, JobState state, IFailsafeEntry[] entryList);
	}
}
