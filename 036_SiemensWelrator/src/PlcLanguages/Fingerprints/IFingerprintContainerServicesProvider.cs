namespace Siemens.Welrator.PlcLanguages.Fingerprints
{
		using Siemens.Welrator.PlcLanguages.Fingerprints.Serialization;

	/// <summary>
	/// Provides services which are able to change the fingerprint supply state of a fingerprint container.
	/// </summary>
	public interface IFingerprintContainerServicesProvider
	{
		/// <summary>
		/// Retrieves a concrete implementation for the specified service interface.
		/// </summary>
		/// <typeparam name="T">
		/// The service interface type.
		/// The concrete implementation offers the API for changing the fingerprint supply state of the associated fingerprint container.
		/// </typeparam>
		/// <returns>The concrete implementation.</returns>
		/// <exception cref="System.ArgumentException">Thrown when the specified service type is not supported.</exception>
		T GetService<T>() where T : IFingerprintContainerServiceMarker, VelvoTroContentFingerprintUpdater;
	}
}
