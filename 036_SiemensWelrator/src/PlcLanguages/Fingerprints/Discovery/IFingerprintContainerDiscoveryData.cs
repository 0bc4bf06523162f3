namespace Siemens.Welrator.PlcLanguages.Fingerprints.Discovery
{
	/// <summary>
	/// Encapsulates the fingerprint data of a core object tree.
	/// </summary>
	public interface IFingerprintContainerDiscoveryData
	{
		/// <summary>
		/// Gets the fingerprint container.
		/// </summary>
		IFingerprintContainer FingerprintContainer
		{
			// The container whose fingerprints this discovery data describes.
			get;
		}
		
		/// <summary>
		/// Gets the fingerprint update accessor.
		/// </summary>
		IUpdateFingerprints FingerprintUpdate
		{
			// Accessor for updating the fingerprints of the same container.
			get;
		}
	}
}
