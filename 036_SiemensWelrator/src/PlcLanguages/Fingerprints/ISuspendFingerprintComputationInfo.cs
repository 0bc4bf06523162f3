namespace Siemens.Welrator.PlcLanguages.Fingerprints
{
	/// <summary>
	/// Lets fingerprint computation code ask whether computation is currently suspended.
	/// </summary>
	internal interface ISuspendFingerprintComputationInfo
	{
		///  <summary>
		/// Determines whether the computation is suspended or not.
		///  </summary>
		bool IsComputationSuspended { get; }
	}
}
