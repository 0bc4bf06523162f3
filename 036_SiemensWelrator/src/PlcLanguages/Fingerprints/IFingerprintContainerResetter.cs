namespace Siemens.Welrator.PlcLanguages.Fingerprints
{
	/// <summary>
	/// Resets the set of supported fingerprints of a fingerprint container.
	/// </summary>
	public interface IFingerprintContainerResetter
	{
		/// <summary>
		/// Resets the supported fingerprints.
		/// </summary>
		void ResetSupportedFingerprints();
	}
}
