/*
 * Holds fixed settings for a fragment-aware sink: whether a default fragment exists, its ID, and a
 * fragment-ID predicate that accepts every ID unless another is supplied.
 */
using System;

namespace Siemens.Welrator.PlcLanguages.FingerprintService.DataSink {

  /// <summary>
  /// A configuration class, which controls the generic behavior of a fragment-aware fingerprint data sink.
  /// </summary>
  internal struct FragmentsDataSinkConfiguration {

    /// <summary>
    /// Uses the accept-all predicate and leaves adding default content to fragments off.
    /// </summary>
    public FragmentsDataSinkConfiguration(bool defaultFragmentSupported, int defaultFragmentId = int.MinValue)
      : this(IsSupportedFragmentId, defaultFragmentSupported, defaultFragmentId) {
    }

    public FragmentsDataSinkConfiguration(Func<int, bool> isSupportedFragmentIdPredicate, bool defaultFragmentSupported = false, int defaultFragmentId = int.MinValue, bool addDefaultContentToFragments = false) {
      // Only false is accepted, so m_AddDefaultContentToFragments is always false.
      if(addDefaultContentToFragments)
        throw new NotSupportedException("Adding default-content to fragments is currently not supported!");
      m_DefaultFragmentSupported = defaultFragmentSupported;
      // Without default-fragment support the ID is forced to int.MinValue, so (false, 7) still
      // reports DefaultFragmentId as int.MinValue.
      m_DefaultFragmentId = defaultFragmentSupported ? defaultFragmentId : int.MinValue;
      m_IsSupportedFragmentIdPredicate = isSupportedFragmentIdPredicate ?? IsSupportedFragmentId;
      m_AddDefaultContentToFragments = addDefaultContentToFragments;
    }

    public bool IsDefaultFragmentSupported {
      get { return m_DefaultFragmentSupported; }
    }

    public int DefaultFragmentId {
      get { return m_DefaultFragmentId; }
    }

    private static bool IsSupportedFragmentId(int fragmentId) {
      return true;
    }

    private readonly Func<int, bool> m_IsSupportedFragmentIdPredicate;
    private readonly bool m_AddDefaultContentToFragments;
    private readonly bool m_DefaultFragmentSupported;
    private readonly int m_DefaultFragmentId;
  }

}
