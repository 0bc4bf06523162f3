namespace Siemens.Welrator.PlcLanguages.PLInterface.PLDebug
{
	using Siemens.Welrator.Lang.Infrastructure.ComponentContracts;
	using Siemens.Welrator.Lang.IdentManager.DOLExternal.Workflow;

	/// <summary>
	/// There is no code documentation yet.
	/// </summary>
	[PublicUse]
	public interface IDebugMarkJob : IDebugJob
	{
		/// <summary>
		/// There is no code documentation yet.
		/// </summary>
		IDebugJobList BreakJobList
		{
			get;
		}

		/// <summary>
		/// There is no code documentation yet.
		/// </summary>
		bool OutputsEnabled
		{
			// A plain bool, whereas IDebugDevice.Run takes the three-valued EnableOutput, so
			// Automatic has no counterpart here.
			get;
		}

		/// <summary>
		/// There is no code documentation yet.
		/// </summary>
		/// <param name="dataAddress"></param>
		/// <returns></returns>
		IDebugMark GetMark(IDebugDataAddress dataAddress);

		/// <summary>
		/// There is no code documentation yet.
		/// </summary>
		/// <param name="codeAddress"></param>
		/// <param name="triggerMode"></param>
		/// <param name="triggerEvent"></param>
		/// <param name="conditions"></param>
		/// <returns></returns>
		bool HasBreakJob(IDebugCodeAddress codeAddress, out TriggerMode triggerMode, out TriggerEvent triggerEvent, out bool conditions);

		/// <summary>
		/// There is no code documentation yet.
		/// </summary>
		/// <returns></returns>
		int GetNumberOfCATriggerJobs();

		/// <summary>
		/// There is no code documentation yet.
		/// </summary>
		/// <returns></returns>
		int GetNumberOfForceValues();

		/// <summary>
		/// There is no code documentation yet.
		/// </summary>
		/// <param name="identManager"></param>
		void AddIdentManager(IIdentManagerExternal identManager);

		/// <summary>
		/// There is no code documentation yet.
		/// </summary>
		/// <param name="identManager"></param>
		void RemoveIdentManager(IIdentManagerExternal identManager);
	}
}
