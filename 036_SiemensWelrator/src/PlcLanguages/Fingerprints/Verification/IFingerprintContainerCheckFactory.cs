namespace Siemens.Welrator.PlcLanguages.Fingerprints.Verification
{
	/// <summary>
	/// Factory class for creating the object relevant for the execution of a consistency check of the fingerprints.
	/// </summary>
	public interface IFingerprintContainerCheckFactory
	{
		/// <summary>
		/// Creates a new instance implementing the business logic for a consistency
		/// check of the fingerprints.
		/// </summary>
		/// <returns>An instance of the specified type.</returns>
		IFingerprintContainerCheck CreateInstance();
	}
}
