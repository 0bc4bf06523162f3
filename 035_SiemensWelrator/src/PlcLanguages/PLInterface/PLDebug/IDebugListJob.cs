namespace Siemens.Welrator.PlcLanguages.PLInterface.PLDebug
{
	using Siemens.Welrator.Lang.Infrastructure.ComponentContracts;

	/// <summary>
	/// Interface for list jobs.
	/// </summary>
	[PublicUse]
	public interface IDebugListJob : IDebugJob
	{
		/// <summary>
		/// Create the job list object
		/// </summary>
		/// <returns>Job list object</returns>
		IDebugJobList GetJobList();
	}
}
