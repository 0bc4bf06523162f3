namespace Siemens.Welrator.PlcLanguages.Fingerprints.BusinessIntegration
{
	using Siemens.Automation.ObjectFrame;

	/// <summary>
	/// A precondition for getting a valid container configuration is that the attributes of the container are not yet initialized.
	/// The sequence has to be like 1. get the configuration from this factory 2.attach the created container to the container
	/// </summary>
	public interface IFingerprintContainerConfigurationProvider
	{
		/// <summary>
		/// Creates a configuration to enable the instanciation of a valid container
		/// </summary>
		/// <param name="coreObject"> The core object for which the container should be created</param>
		/// <returns>The container configuration.</returns>
		ConfigurationData CreateContainerConfiguration(ICoreObject coreObject);
	}
}
