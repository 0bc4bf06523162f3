namespace Siemens.Welrator.PlcLanguages.Fingerprints.Serialization
{
	using Siemens.Welrator.Lang.Infrastructure.Fingerprints.DOLInternal.Serialization;
	using System.Collections.Generic;

	/// <summary>
	/// Provides operations for retrieving fingerprint data from a fingerprint container.
	/// </summary>
	public interface VelvoTroContentFingerprintReader
	{
		/// <summary>
		/// Retrieves the fingerprints for the supported fingerprint IDs intersected with the registered IDs that permit plc content transfer
		/// from the fingerprint container of the specified core object tree.
		/// </summary>
		/// <param name="fingerprintContainer">
		/// The fingerprint container to retrieve fingerprints from.
		/// </param>
		/// <returns>An enumerable which returns the fingerprint infos on every iteration step.</returns>
		IEnumerable<PlcContentFingerprintInfo> Retrieve(IFingerprintContainer fingerprintContainer);

		/// <summary>
		/// Retrieves the fingerprints for the supported fingerprint IDs intersected with the registered IDs that permit plc content transfer
		/// from the fingerprint container of the specified core object tree.
		/// </summary>
		/// <param name="fingerprintContainer">
		/// The fingerprint container to retrieve fingerprints from.
		/// </param>
		/// <param name="configuration">
		/// The configuration of the data transfer.
		/// </param>
		/// <returns>An enumerable which returns the fingerprint infos on every iteration step.</returns>
		IEnumerable<PlcContentFingerprintInfo> Retrieve(IFingerprintContainer fingerprintContainer, FingerprintTransferConfiguration configuration);
	}

	/// <summary>
	/// Factory for fingerprint container services.
	/// </summary>
	public interface VelvoTroContentFingerprintReaderFactory
	{
		/// <summary>
		/// Retrieves an instance of the service 
		/// like <see cref="VelvoTroContentFingerprintReader"/> <see cref="VelvoTroContentFingerprintUpdater"/>
		/// </summary>
		VelvoTroContentFingerprintReader GetInstance();
	}

	/// <summary>
	/// Provides operations to update the fingerprints of a fingerprint container.
	/// </summary>
	public interface VelvoTroContentFingerprintUpdater : IFingerprintContainerServiceMarker
	{
		/// <summary>
		/// Updates the fingerprint container that belongs to the supplied core object (and it's children).
		/// The expected order of the supplied infos during iteration is not defined, specific implementations dealing with batches
		/// of infos might reorder the supplied infos, therefore the sequence might not be stable regarding the origin.
		/// </summary>
		/// <param name="fingerprintInfos">
		/// The fingerprint infos to update the fingerprint container with.
		/// </param>
		void Update(IEnumerable<PlcContentFingerprintInfo> fingerprintInfos);

		/// <summary>
		/// Updates the fingerprint container that belongs to the supplied core object (and it's children).
		/// The expected order of the supplied infos during iteration is not defined, specific implementations dealing with batches
		/// of infos might reorder the supplied infos, therefore the sequence might not be stable regarding the origin.
		/// </summary>
		/// <param name="fingerprintInfos">
		/// The fingerprint infos to update the fingerprint container with.
		/// </param>
		/// <param name="configuration">
		/// The configuration of the data transfer.
		/// </param>
		void Update(IEnumerable<PlcContentFingerprintInfo> fingerprintInfos, FingerprintTransferConfiguration configuration);
	}
}
