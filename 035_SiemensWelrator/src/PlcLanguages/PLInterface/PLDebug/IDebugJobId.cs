namespace Siemens.Welrator.PlcLanguages.PLInterface.PLDebug
{
	using Siemens.Welrator.Lang.Infrastructure.ComponentContracts;

	/// <summary>
	/// There is no code documentation yet.
	/// </summary>
	[PublicUse]
	public interface IDebugJobId
	{
		/// <summary>
		/// There is no code documentation yet.
		/// </summary>
		string JobName
		{
			get;
		}

		/// <summary>
		/// There is no code documentation yet.
		/// </summary>
		uint JobRid
		{
			get;
		}

		/// <summary>
		/// There is no code documentation yet.
		/// </summary>
		ushort JobNumber
		{
			// JobNumber is a ushort (0 to 65535), while IDebugJobList.GetNext hands the number out
			// as int. Every ushort fits, but an int from there must be range-checked before it is
			// cast back.
			get;
		}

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
		JobCut JobCut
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
	}
}
