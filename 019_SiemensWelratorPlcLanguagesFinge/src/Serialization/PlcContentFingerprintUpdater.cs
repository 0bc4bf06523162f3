/*
 * Takes transferred PlcContentFingerprintInfo records, converts each into a FingerprintData, and
 * hands the whole batch to the write callback supplied at construction. The conversion keeps the
 * id, validity, raw data, fragments and enabled state. The callback is invoked once per Update
 * call, after every record has been converted.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Welrator.Lang.Infrastructure.Fingerprints.DOLInternal.Serialization;
using Siemens.Welrator.PlcLanguages.Fingerprints;
using Siemens.Welrator.PlcLanguages.Fingerprints.Serialization;

namespace Siemens.Welrator.PlcLanguages.FingerprintService.Serialization
{
  internal class PlcContentFingerprintUpdater : 
    VelvoTroContentFingerprintUpdater,
    IFingerprintContainerServiceMarker
  {
    private readonly Action<IEnumerable<FingerprintData>> m_WriteToDataStoreFunc;

    public PlcContentFingerprintUpdater(Action<IEnumerable<FingerprintData>> writeToDataStoreFunc)
    {
      if (writeToDataStoreFunc == null)
      {
        throw new ArgumentNullException(nameof (writeToDataStoreFunc), "The parameter must not be NULL!");
      }
      this.m_WriteToDataStoreFunc = writeToDataStoreFunc;
    }

    /// <summary>
    /// Updates the existing PLC Runtime Fingerprints using the new values
    /// </summary>
    /// <param name="fingerprintInfos">The fingerprint infos.</param>
    /// <exception cref="System.ArgumentNullException"><paramref name="fingerprintInfos" /> is <c>null</c>.</exception>
    public void Update(IEnumerable<PlcContentFingerprintInfo> fingerprintInfos)
    {
      if (fingerprintInfos == null)
      {
        throw new ArgumentNullException(nameof (fingerprintInfos), "The parameter must not be NULL!");
      }
      this.Update(fingerprintInfos, FingerprintTransferConfiguration.DefaultConfiguration);
    }

    public void Update(
      IEnumerable<PlcContentFingerprintInfo> fingerprintInfos,
      FingerprintTransferConfiguration configuration)
    {
      if (fingerprintInfos == null)
      {
        throw new ArgumentNullException(nameof (fingerprintInfos), "The parameter must not be NULL!");
      }
      IList<FingerprintData> objList = (IList<FingerprintData>) new List<FingerprintData>();
      foreach (PlcContentFingerprintInfo fingerprintInfo in fingerprintInfos)
      {
        IEnumerable<PlcContentFingerprintFragment> fragments = fingerprintInfo.Fragments;
        // A null Fragments on the info stays null here, which is not the same as an info with an
        // empty fragment sequence; that one gives an empty list.
        List<KeyValuePair<int, byte[]>> list = fragments != null ? fragments.Select<PlcContentFingerprintFragment, KeyValuePair<int, byte[]>>((Func<PlcContentFingerprintFragment, KeyValuePair<int, byte[]>>) (fragment => new KeyValuePair<int, byte[]>(fragment.Id, fragment.RawData))).ToList<KeyValuePair<int, byte[]>>() : (List<KeyValuePair<int, byte[]>>) null;
        // The serializable id string is turned back into a FingerprintId. IsValid true maps to
        // Valid and false to Invalid, so no other ValidityState comes from here.
        FingerprintData fingerprintData = new FingerprintData(new FingerprintId(fingerprintInfo.Id))
        {
          ValidState = fingerprintInfo.IsValid ? ValidityState.Valid : ValidityState.Invalid,
          RawData = fingerprintInfo.Data,
          Fragments = list,
          IsEnabled = fingerprintInfo.IsEnabled
        };
        objList.Add(fingerprintData);
      }
      // Called even for empty input, with an empty list. Because the list is fully built first,
      // nothing is written if converting any record throws.
      this.m_WriteToDataStoreFunc(objList);
    }
  }
}
