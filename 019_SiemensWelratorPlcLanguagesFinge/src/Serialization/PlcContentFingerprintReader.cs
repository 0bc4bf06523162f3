/*
 * Turns the fingerprints of an IFingerprintContainer into PlcContentFingerprintInfo records for
 * transfer. Enumerating the result first computes, in one batch, every fingerprint that is enabled
 * but not valid. It then emits one record for each fingerprint the transfer configuration selects,
 * provided it is valid or disabled. Valid fragmented fingerprints carry only the fragments the
 * configuration selects, and other valid ones carry their full raw data. Enabled fingerprints that
 * are still invalid after computation are skipped or raise an exception, depending on
 * ThrowOnInvalidFingerprints.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Welrator.Lang.Infrastructure.Fingerprints.DOLInternal.Serialization;
using Siemens.Welrator.PlcLanguages.Fingerprints;
using Siemens.Welrator.PlcLanguages.Fingerprints.Serialization;

namespace Siemens.Welrator.PlcLanguages.FingerprintService.Serialization
{
  internal class PlcContentFingerprintReader : VelvoTroContentFingerprintReader
  {
    /// <summary>
    /// Retrieves the content fingerprints.
    /// </summary>
    /// <param name="fingerprintContainer">The fingerprint container.</param>
    /// <returns>The data structure containing the PLC Content Fingerprints.</returns>
    /// <exception cref="System.ArgumentNullException"><paramref name="fingerprintContainer" /> is <c>null</c>.</exception>
    public IEnumerable<PlcContentFingerprintInfo> Retrieve(IFingerprintContainer fingerprintContainer)
    {
      if (fingerprintContainer == null)
      {
        throw new ArgumentNullException(nameof (fingerprintContainer), "The parameter must not be NULL!");
      }
      // This overload checks for null eagerly. The other overload is an iterator, so its own check
      // and the computation run only when the caller starts enumerating.
      return this.Retrieve(fingerprintContainer, FingerprintTransferConfiguration.DefaultConfiguration);
    }

    /// <summary>
    /// Convenience method. Uses <see cref="P:Siemens.Simatic.PlcLanguages.Fingerprints.IFingerprint.IsEnabled" /> to filter contained fingerprints.
    /// </summary>
    /// <exception cref="T:System.ArgumentNullException">When fingerprintContainer is null</exception>
    public IEnumerable<PlcContentFingerprintInfo> Retrieve(
      IFingerprintContainer fingerprintContainer,
      FingerprintTransferConfiguration configuration)
    {
      if (fingerprintContainer == null)
      {
        throw new ArgumentNullException(nameof (fingerprintContainer), "The parameter must not be NULL!");
      }
      // The query is lazy: Any evaluates it once and ToList evaluates it again.
      // ComputeFingerprints therefore receives a fixed snapshot of the ids rather than a query
      // over the container it works on.
      IEnumerable<FingerprintId> fingerprintIds = fingerprintContainer.Fingerprints.Where<IFingerprint>((Func<IFingerprint, bool>) (d => d.IsEnabled && !d.IsValid)).Select<IFingerprint, FingerprintId>((Func<IFingerprint, FingerprintId>) (d => d.Id));
      if (fingerprintIds.Any<FingerprintId>())
        fingerprintContainer.ComputeFingerprints((IEnumerable<FingerprintId>) fingerprintIds.ToList<FingerprintId>());
      foreach (IFingerprint fingerprint in fingerprintContainer.Fingerprints.Where<IFingerprint>(new Func<IFingerprint, bool>(configuration.IsFingerprintSelected)))
      {
        // Examples: enabled and valid gives a record with data. Disabled gives a record with
        // IsEnabled false, which carries data only if it is also valid. Enabled but still invalid
        // after computation falls to the else branch.
        if (fingerprint.IsValid || !fingerprint.IsEnabled)
        {
          PlcContentFingerprintInfo fingerprintInfo = new PlcContentFingerprintInfo()
          {
            Id = fingerprint.Id.SerializableId,
            IsValid = fingerprint.IsValid,
            IsEnabled = fingerprint.IsEnabled
          };
          if (fingerprint.IsValid)
          {
            if (fingerprint is IFingerprintFragments)
            {
              PlcContentFingerprintReader.BuildFragmentedFingerprintElement(fingerprintInfo, (IFingerprintFragments) fingerprint, configuration);
            }
            else
            {
              PlcContentFingerprintReader.BuildFingerprintElement(fingerprintInfo, fingerprint, configuration);
            }
          }
          yield return fingerprintInfo;
        }
        else if (configuration.ThrowOnInvalidFingerprints)
        {
          throw new FingerprintSerializationException("Invalid fingerprint while serializing data. FingerprintID: " + FingerprintId.GetConfigurationName(fingerprint.Id));
        }
      }
    }

    private static void BuildFragmentedFingerprintElement(
      PlcContentFingerprintInfo fingerprintInfo,
      IFingerprintFragments fingerprint,
      FingerprintTransferConfiguration configuration)
    {
      // The selected fragments are materialized once, so PartialRawData and the Fragments query
      // read the same list. PartialRawData receives every entry, while Fragments stays a deferred
      // query over the list that drops entries whose value is null.
      List<KeyValuePair<int, byte[]>> list = configuration.FilterFragmentsSelected(fingerprint).ToList<KeyValuePair<int, byte[]>>();
      byte[] numArray = fingerprint.PartialRawData((IEnumerable<KeyValuePair<int, byte[]>>) list);
      fingerprintInfo.Data = numArray;
      fingerprintInfo.Fragments = list.Where<KeyValuePair<int, byte[]>>((Func<KeyValuePair<int, byte[]>, bool>) (fragment => fragment.Value != null)).Select<KeyValuePair<int, byte[]>, PlcContentFingerprintFragment>((Func<KeyValuePair<int, byte[]>, PlcContentFingerprintFragment>) (fragment => new PlcContentFingerprintFragment()
      {
        Id = fragment.Key,
        RawData = fragment.Value
      }));
    }

    /// <summary>
    /// Unfragmented fingerprints are transferred with their complete RawData and no fragment
    /// filtering.
    /// </summary>
    private static void BuildFingerprintElement(
      PlcContentFingerprintInfo fingerprintInfo,
      IFingerprint fingerprint,
      FingerprintTransferConfiguration configuration)
    {
      fingerprintInfo.Data = fingerprint.RawData;
    }
  }
}
