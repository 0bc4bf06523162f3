namespace Siemens.Welrator.PlcLanguages.PLInterface.PLDebug
{
	using System;
	using Siemens.Welrator.Lang.Infrastructure.ComponentContracts;

	/// <summary>
	/// There is no code documentation yet.
	/// </summary>
	[PublicUse]
	public interface IDebugJob : IDisposable
	{
		/// <summary>
		/// There is no code documentation yet.
		/// </summary>
		IDebugDevice Device
		{
			get;
		}

		/// <summary>
		/// There is no code documentation yet.
		/// </summary>
		string JobName
		{
			// Settable here, while IDebugJobId exposes JobName get-only.
			get; set;
		}

		/// <summary>
		/// Return read value - only valid if not an async read call
		/// </summary>
		/// <returns></returns>
		ulong Read();

		/// <summary>
		/// There is no code documentation yet.
		/// </summary>
		JobType JobType
		{
			get;
		}

		/// <summary>
		/// There is no code documentation yet.
		/// </summary>
		JobState JobState
		{
			get;
		}

		/// <summary>
		/// There is no code documentation yet.
		/// </summary>
		IDebugTrigger Trigger
		{
			// Unlike Device and JobType, Trigger can be assigned after the job object exists, for
			// example with one from IDebugDevice.CreateTrigger.
			get;set;
		}

		/// <summary>
		/// There is no code documentation yet.
		/// </summary>
		event JobResultHandler JobResultAsync;

		/// <summary>
		/// There is no code documentation yet.
		/// </summary>
		void Install();

		/// <summary>
		/// There is no code documentation yet.
		/// </summary>
		void Start();

		/// <summary>
		/// There is not code documentation yet.
		/// </summary>
		void Stop();
		
		/// <summary>
		/// There is no code documentation yet.
		/// </summary>
		void Remove();
	}
}
