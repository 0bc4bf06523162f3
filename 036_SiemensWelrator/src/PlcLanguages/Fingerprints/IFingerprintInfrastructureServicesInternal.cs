namespace Siemens.Welrator.PlcLanguages.Fingerprints
{
	using System.Collections.Generic;

	/// <summary>
	/// Provides low level services for the infrastructure handling of fingerprint computations.
	/// </summary>
	/// <remarks>
	/// Implementations of this do not have the responsibility to classify fingerprint computations based on their expected result.
	/// </remarks>
	internal interface IFingerprintInfrastructureServicesInternal
	{
		/// <summary>
		/// Creates an instance of a fingerprint data source based on the supplied configuration.
		/// </summary>
		/// <param name="configurationData">The configuration data describing the source to be instantiated.</param>
		/// <param name="computationContext">An injected service to can be used to dynamically add objects to the
		/// list of objects that are currently handled during the fingerprint computation.</param>
		IFingerprintDataSource CreateDataSourceForFingerprint(ConfigurationData configurationData,
															  IFingerprintComputationContext computationContext);

		/// <summary>
		/// Retrieves the fingerprints of the requested configuration level.
		/// </summary>
		IEnumerable<FingerprintId> GetSupportedFingerprintIds(ConfigurationLevels configurationLevels);
	}
}
