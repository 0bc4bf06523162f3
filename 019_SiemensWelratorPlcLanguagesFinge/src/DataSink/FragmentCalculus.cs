/*
 * Combines per-fragment hashes into one overall hash by writing every fragment, in ascending ID
 * order, into a single CryptoDetails stream and returning its hash; sorting makes the result
 * independent of dictionary or sequence order.
 */
using Siemens.Automation.Basics.Collections;
using Siemens.Welrator.PlcLanguages.Fingerprints;
using System;
using System.Collections.Generic;
using System.Linq;


namespace Siemens.Welrator.PlcLanguages.FingerprintService.DataSink {

  /// <summary>
  /// A utility class, that will compute overall-hashes if provided with a fixed set of segments.
  /// </summary>
  internal static class FragmentCalculus {

    public static byte[] ComputeOverallRawData(IDictionary<int, byte[]> fragments) {
      if (fragments == null)
        throw new ArgumentNullException(nameof(fragments), "The parameter must not be NULL!");
      using (CryptoDetails cryptoDetails = new CryptoDetails(null)) {
        foreach (int fragmentId in fragments.Keys.OrderBy(d => d))
          AddData(fragmentId, fragments[fragmentId], cryptoDetails.Stream);
        return cryptoDetails.Hash;
      }
    }

    /// <summary>
    /// Unlike the dictionary overload, entries with null values are skipped, and duplicate keys are
    /// all written in their original relative order.
    /// </summary>
    public static byte[] ComputeOverallRawData(IEnumerable<KeyValuePair<int, byte[]>> fragments) {
      if (fragments == null)
        throw new ArgumentNullException(nameof(fragments), "The parameter must not be NULL!");
      using (CryptoDetails cryptoDetails = new CryptoDetails(null)) {
        foreach (KeyValuePair<int, byte[]> fragment in fragments.Where(d => d.Value != null).OrderBy(d => d.Key))
          AddData(fragment.Key, fragment.Value, cryptoDetails.Stream);
        return cryptoDetails.Hash;
      }
    }

    /// <summary>
    /// Frames each value with its key: four bytes, least significant first, before it and the same
    /// bytes reversed after it. For key 1 the stream gets 01 00 00 00, the value, then 00 00 00 01.
    /// </summary>
    private static void AddData(int dataKey, byte[] dataValue, System.IO.Stream stream) {
      byte[] keyBuffer = {(byte)((uint)dataKey >> 0), (byte)((uint)dataKey >> 8), (byte)((uint)dataKey >> 16), (byte)((uint)dataKey >> 24)};
      stream.Write(keyBuffer, 0, 4);
      stream.Write(dataValue, 0, dataValue.Length);
      stream.Write(Enumerable.Reverse(keyBuffer).ToArray(), 0, 4);
    }

  }

}
