namespace Siemens.Welrator.PlcLanguages.Fingerprints
{
	using System;
	using System.Collections.Generic;

	/// <summary>
	/// Factory for the creation of fingerprint data sinks.
	/// </summary>
	public interface IFingerprintDataSinkFactory
	{
		/// <summary>
		/// Retrieves an instance of a data sink which is valid for a fingerprint computation that uses the specified fingerprint ID.
		/// </summary>
		/// <param name="fingerprintID">The fingerprint ID.</param>
		/// <param name="configurationData">The configuration describing the fingerprint data sink to be created.</param>
		/// <returns>
		/// Returns an instance of the fingerprint data sink for the specified fingerprint ID or <c>null</c> if
		/// the specified fingerprintID is not understood.
		/// </returns>
		IFingerprintDataSinkWithResult CreateDataSink(FingerprintId fingerprintID, ConfigurationData configurationData);
	}

	/// <summary>
	/// A fingerprint data sink that provides fingerprint fragments as input for the computation of the fingerprint data.
	/// </summary>
	public interface IFingerprintDataSinkWithFragments : IFingerprintDataSinkWithResult, IDisposable
	{
		/// <summary>
		/// Computes the fingerprint fragments, with the index defining the order of the fragments. If the method is called
		/// twice or more then every invocation will return a new set of fragments, i.e. the previous fragments will
		/// be forgotten.
		/// </summary>
		/// <returns>The index/byte[] pairs.</returns>
		IEnumerable<KeyValuePair<int, byte[]>> Compute();

		/// <summary>
		/// Indicates that this instance has been used for hashing.
		/// </summary>
		bool HasFragments { get; }
	}

	/// <summary>
	/// A fingerprint data source with dynamic data provision. Will be called several times during a computation
	/// for contributing data.
	/// </summary>
	public interface IFingerprintDataSourceDynamic : IFingerprintDataSource
	{
		/// <summary>
		/// Provides the dynamic data. Will be called once per repetition.
		/// </summary>
		/// <param name="dataSink">Data sink to be used during the computation.</param>
		/// <param name="dynamicComputationParameter">Dynamic parameter that can change during a computation.</param>
		/// <returns>Result informing whether the source delivered reasonable data.</returns>
		FingerprintDataProviderResult ProvideData(IFingerprintDataSink dataSink, object dynamicComputationParameter);
	}
}
