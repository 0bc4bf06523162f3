namespace Siemens.Welrator.PlcLanguages.PLInterface.PLDebug
{
	using System;
	using Siemens.Welrator.Lang.Infrastructure.ComponentContracts;

	/// <summary>
	/// There is no code documentation yet.
	/// </summary>
	[PublicUse]
	public interface IDebugJobList : IDisposable
	{
		/// <summary>
		/// Number of job elements.
		/// </summary>
		int Size
		{
			// Iteration starts with SetToFirst, and the bool GetNext methods tell whether an entry
			// was returned. GetNextAddress returns void, so a loop over addresses has nothing to
			// stop on and must be bounded by Size.
			get;
		}

		/// <summary>
		/// Return Reference to head element in job list.
		/// </summary>
		void SetToFirst();

		/// <summary>
		/// Return job name job RID job type (true if element in list).
		/// </summary>
		/// <param name="jobType"></param>
		/// <param name="jobNumber"></param>
		/// <param name="jobCut"></param>
		/// <param name="jobState"></param>
		/// <returns></returns>
		bool GetNext(out JobType jobType, out int jobNumber, out JobCut jobCut, out JobState jobState);

		/// <summary>
		/// Return job name job RID job type (true if element in list).
		/// </summary>
		/// <param name="jobName"></param>
		/// <param name="jobRid"></param>
		/// <param name="jobType"></param>
		/// <returns></returns>
		bool GetNextName(out string jobName, out uint jobRid, out JobType jobType);

		/// <summary>
		/// There is no code documentation yet.
		/// </summary>
		/// <param name="jobName"></param>
		/// <param name="jobRid"></param>
		/// <param name="jobType"></param>
		/// <param name="clientData"></param>
		/// <returns></returns>
		bool GetNextJobData(out string jobName, out uint jobRid, out JobType jobType, out byte[] clientData);

		/// <summary>
		/// There is no code documentation yet.
		/// </summary>
		/// <param name="name"></param>
		/// <param name="rid"></param>
		/// <param name="number"></param>
		/// <param name="activationTime"></param>
		/// <param name="savingTime"></param>
		/// <returns></returns>
		bool GetNextTraceMeasurement(out string name, out uint rid, out uint number, out ulong activationTime, out ulong savingTime);

		/// <summary>
		/// There is no code documentation yet.
		/// </summary>
		/// <param name="triggerEvent"></param>
		/// <param name="triggerMode"></param>
		/// <param name="codeAddress"></param>
		/// <param name="dataAddress"></param>
		/// <param name="conditions"></param>
		void GetNextAddress(out TriggerEvent triggerEvent, out TriggerMode triggerMode, out IDebugCodeAddress codeAddress, out IDebugDataAddress dataAddress, out bool conditions);
	}
}
