using Siemens.Welrator.Lang.Infrastructure.ComponentContracts;
using Siemens.Welrator.PlcLanguages.Fingerprints.Initialization;

namespace Siemens.Welrator.PlcLanguages.Fingerprints.Discovery
{
	/// <summary>
	/// Provides the results of a discovery process.
	/// </summary>
	[PublicUse]
	public struct DiscoveryResult
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="DiscoveryResult"/> struct.
		/// </summary>
		/// <param name="container">The fingerprint provider.</param>
		/// <param name="updater">The fingerprint updater.</param>
		public DiscoveryResult(IFingerprintContainer container, IUpdateFingerprints updater = null)
			: this(container, container, updater)
		{
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="DiscoveryResult"/> struct.
		/// </summary>
		/// <param name="provider">The fingerprint provider.</param>
		/// <param name="container">The container of the commited/committable data and to clear container related data.</param>
		/// <param name="updater">The fingerprint updater.</param>
		public DiscoveryResult(IFingerprintProvider provider, IFingerprintContainer container = null, IUpdateFingerprints updater = null)
		{
			// The container-only constructor arrives here with the same object as provider and
			// container. Container and Updater may be null, and default(DiscoveryResult) has all
			// three properties null.
			Provider = provider;
			Container = container;
			Updater = updater;
		}

		/// <summary>
		/// Gets the fingerprint provider.
		/// </summary>
		/// <value>The fingerprint provider.</value>
		public IFingerprintProvider Provider
		{
			get;
		}

		/// <summary>
		/// Gets the container of commited or committable data and to clear container related data.
		/// </summary>
		/// <value>The container of the commited/committable data and to clear container related data.</value>
		public IFingerprintContainer Container
		{
			get;
		}

		/// <summary>
		/// Gets the fingerprint updater.
		/// </summary>
		/// <value>The fingerprint updater.</value>
		public IUpdateFingerprints Updater
		{
			get;
		}
	}
}
