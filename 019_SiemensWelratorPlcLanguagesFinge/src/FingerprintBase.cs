using Siemens.Welrator.PlcLanguages.Fingerprints;

namespace Siemens.Welrator.PlcLanguages.FingerprintService
{
	/// <summary>
	/// Base class for fingerprints.
	/// </summary>
	[System.Diagnostics.DebuggerDisplay("Id = {Id.ConfigurationName} | IsValid = {IsValid}")]
	internal abstract class FingerprintBase : IFingerprint
	{
		#region Construction and Destruction

		/// <summary>
		/// Initializes a new instance of the <see cref="FingerprintBase"/> class.
		/// </summary>
		/// <param name="fingerprintId">Identification of the fingerprint.</param>
		/// <param name="rawData">Raw fingerprint data.</param>
		/// <param name="isValid">Flag if the fingerprint is valid.</param>
		/// <param name="isEnabled">Flag if the concerning object for this fingerprint is enabled.</param>
		internal FingerprintBase(FingerprintId fingerprintId, byte[] rawData, bool isValid, bool isEnabled = true)
		{
			Id = fingerprintId;
			IsValid = isValid;
			IsEnabled = isEnabled;
			// No null checks are made here, so rawData may be null and comparisons must tolerate
			// that.
			RawData = rawData;
		}

		#endregion Construction and Destruction

		#region Properties, Indexers

#pragma warning disable 1591 // Interface implementation members are self documented

		/// <summary>
		/// Every property is set once in the constructor and has no setter.
		/// </summary>
		public FingerprintId Id { get; }

		public bool IsValid { get; }

		/// <summary>
		/// The array is stored by reference, not copied, so a change by the caller changes this
		/// fingerprint's data and its hash.
		/// </summary>
		public byte[] RawData { get; }

		public bool IsEnabled { get; }
#pragma warning restore 1591

		#endregion Properties, Indexers
	}
}
