namespace Siemens.Welrator.PlcLanguages.Fingerprints.Invalidation
{
	using Siemens.Automation.ObjectFrame;

	/// <summary>
	/// Factory resposible to create an instance for getting informed about modification of the fingerprint container identity.
	/// </summary>
	public interface IFingerprintInvalidatorFactory
	{
		/// <summary>
		/// Creates a new instance for accessing the fingerprint container services with the specified core context.
		/// </summary>
		/// <param name="coreContext">The core context to supply the services for.</param>
		/// <returns>The fingerprint invalidator instance.</returns>
		IFingerprintInvalidator CreateInvalidator(ICoreContext coreContext);
	}
}
