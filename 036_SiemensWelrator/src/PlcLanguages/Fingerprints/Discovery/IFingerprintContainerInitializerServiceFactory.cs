namespace Siemens.Welrator.PlcLanguages.Fingerprints.Discovery
{
	/// <summary>
	/// Factory for services that initialize fingerprint container services.
	/// </summary>
	public interface IFingerprintContainerInitializerServiceFactory
	{
		/// <summary>
		/// Gets an instance of a fingerprint container initializer service.
		/// </summary>
		IFingerprintContainerInitializerService GetInstance();
	}
}
