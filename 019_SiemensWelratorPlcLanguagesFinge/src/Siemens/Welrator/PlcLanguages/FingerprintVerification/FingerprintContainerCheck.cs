using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Welrator.PlcLanguages.Fingerprints;
using Siemens.Welrator.PlcLanguages.Fingerprints.Verification;

namespace Siemens.Welrator.PlcLanguages.FingerprintVerification
{
	/// <summary>Implementation of <see cref="IFingerprintContainerCheck"/>.</summary>
	internal sealed class FingerprintContainerCheck : IFingerprintContainerCheck
	{
		/// <summary>Factory method to create <see cref="IFingerprintContainer"/>.</summary>
		readonly Func<ConfigurationData, Func<long>, IFingerprintContainer> m_FingerprintContainerFactory;

		/// <summary>The current data version</summary>
		private long m_DataVersion = DateTime.UtcNow.Ticks;


		/// <summary>Initializes a new instance of the <see cref="FingerprintContainerCheck"/> class.</summary>
		/// <param name="inMemoryFingerprintContainerFactory">Factory method to create <see cref="IFingerprintContainer"/>.</param>
		public FingerprintContainerCheck(Func<ConfigurationData, Func<long>, IFingerprintContainer> inMemoryFingerprintContainerFactory)
		{
			if (inMemoryFingerprintContainerFactory is null)
				throw new ArgumentNullException(nameof(inMemoryFingerprintContainerFactory));
			m_FingerprintContainerFactory = inMemoryFingerprintContainerFactory;
		}

		#region Implementation of IFingerprintContainerCheck

		/// <summary>
		/// Checks whether fingerprints of the specified container and the measured fingerprints are identical. The original
		/// fingerprints may contain some invalid fingerprints, e.g.for disabled objects.
		/// </summary>
		/// <param name="containerToCheck">Container to be checked.</param>
		/// <param name="fingerprintsToCheck">
		/// Fingerprints measured by the client, including all disabled fingerprints and all invalid
		/// fingerprints.
		/// </param>
		/// <returns>
		/// List containing all fingerprints that do not match the checked container, including the new value.
		/// </returns>
		IEnumerable<FingerprintCheckResult> IFingerprintContainerCheck.Check(IFingerprintProvider containerToCheck, IEnumerable<FingerprintId> fingerprintsToCheck)
		{
			if (containerToCheck is null)
				throw new ArgumentNullException(nameof(containerToCheck));
			if (fingerprintsToCheck is null)
				throw new ArgumentNullException(nameof(fingerprintsToCheck));

			// An empty request returns an empty result before any container is built or any
			// fingerprint is computed.
			if (!fingerprintsToCheck.Any())
				return Enumerable.Empty<FingerprintCheckResult>();

			return Check(containerToCheck.ContainerConfiguration, containerToCheck.Fingerprints, fingerprintsToCheck);
		}


		/// <summary>
		/// Checks whether fingerprints of the specified container and the measured fingerprints are identical. The original
		/// fingerprints may contain some invalid fingerprints, e.g.for disabled objects.
		/// </summary>
		/// <param name="containerConfig">Configuration of the container to be checked.</param>
		/// <param name="fingerprintsToCheck">
		/// Fingerprints measured by the client, including all disabled fingerprints and all invalid
		/// fingerprints.
		/// </param>
		/// <returns>
		/// List containing all fingerprints that do not match the checked container, including the new value.
		/// </returns>
		IEnumerable<FingerprintCheckResult> IFingerprintContainerCheck.Check(ConfigurationData containerConfig, IEnumerable<IFingerprint> fingerprintsToCheck)
		{
			if (fingerprintsToCheck is null)
				throw new ArgumentNullException(nameof(fingerprintsToCheck));

			// Only valid or disabled fingerprints are kept, so an enabled fingerprint that is
			// invalid is dropped and never reported. The same array serves as both the stored set
			// and the list of ids to check.
			var fingerprintsToCheckArray = fingerprintsToCheck.Where(d => d.IsValid || !d.IsEnabled).ToArray();
			return Check(containerConfig, fingerprintsToCheckArray, fingerprintsToCheckArray.Select(d => d.Id));
		}

		#endregion Implementation of IFingerprintContainerCheck

		private IEnumerable<FingerprintCheckResult> Check(ConfigurationData orgContainerConfiguration, IEnumerable<IFingerprint> orgContainerFingerprints, IEnumerable<FingerprintId> fingerprintsToCheck)
		{
			// This is a copy of the stored configuration with runDlc set, so the fingerprints are
			// recomputed in a separate temporary container and the stored ones are not touched.
			var configRunDlc = new ConfigurationData(orgContainerConfiguration.Levels, orgContainerConfiguration.RawObject, runDlc: true);
			// Each temporary container draws its data versions from this instance's counter, so
			// versions stay distinct across all checks made by one checker.
			var container = m_FingerprintContainerFactory(configRunDlc, GenerateNewDataVersion);
			container.ComputeFingerprints(fingerprintsToCheck);
			// Ok. Den temporaeren Fingerprint Container haben wir nun berechnet.
			var tempcheckFingerprints = container.Fingerprints;

			// Result order follows the requested ids. An id missing from the stored set makes
			// CreateCheckResult throw. An id missing from the recomputed set gives a mismatch
			// result.
			var checkResult = fingerprintsToCheck.Select(d => CreateCheckResult(d, GetFingerprintOrNull(d, orgContainerFingerprints), GetFingerprintOrNull(d, tempcheckFingerprints)));
			// ToArray runs the checks now, so exceptions surface here and not when the caller
			// enumerates.
			return checkResult?.ToArray() ?? Enumerable.Empty<FingerprintCheckResult>();
		}

		private static IFingerprint GetFingerprintOrNull(FingerprintId fingerprintId, IEnumerable<IFingerprint> fingerprints)
		{
			// With duplicate ids the first match wins. The search is linear, so checking n ids
			// against n fingerprints costs O(n²).
			return fingerprints.Where(d => d.Id == fingerprintId).FirstOrDefault();
		}

		/// <summary>
		/// A result built from the id alone means mismatch. A result built with both data tuples
		/// leaves the byte comparison to FingerprintCheckResult.
		/// </summary>
		private FingerprintCheckResult CreateCheckResult(FingerprintId fingerprintId, IFingerprint fpOriginal, IFingerprint fpCheck)
		{
			if (fpOriginal is null)
				throw new ArgumentNullException(nameof(fpOriginal), "The fingerprint to be checked against must not be NULL!");


			if (fpCheck is null)
			{
				// No fingerprint to be checked => we can return a failed check result. 
				return new FingerprintCheckResult(fingerprintId);
			}

			if (fpOriginal.IsEnabled != fpCheck.IsEnabled)
			{
				// The IsEnabled state has been changed in the fingerprint
				return new FingerprintCheckResult(fingerprintId);
			}

			if (fpOriginal.IsValid != fpCheck.IsValid)
			{
				// The IsValid state has been changed in the fingerprint
				return new FingerprintCheckResult(fingerprintId);
			}

			// Both data tuples are returned even when the raw bytes are equal.
			var checkData = CreateCheckDataParameter(fpOriginal);
			var measuredData = CreateCheckDataParameter(fpCheck);
			return new FingerprintCheckResult(fingerprintId, checkData, measuredData);
		}


		/// <summary>
		/// The counter is seeded with UtcNow ticks at construction and increments after each call.
		/// It is not thread-safe, so concurrent checks on one instance could hand out the same
		/// version.
		/// </summary>
		private long GenerateNewDataVersion()
		{
			return m_DataVersion++;
		}


		private static Tuple<byte[], KeyValuePair<int, byte[]>[]> CreateCheckDataParameter(IFingerprint fingerprint)
		{
			if (fingerprint is null)
			{
				return null;
			}

			// Fragments are null for fingerprints that do not implement IFingerprintFragments.
			var fingerprintFragments = (fingerprint as IFingerprintFragments)?.Fragments;
			return new Tuple<byte[], KeyValuePair<int, byte[]>[]>(fingerprint.RawData, fingerprintFragments?.ToArray());
		}
	}
}
