/*
 * Collects fingerprint input into separately hashed fragments keyed by integer ID, then yields one
 * hash per fragment plus an overall hash. A data source gets a factory for per-fragment streams,
 * the subclass's default-fragment stream and a view of the fragments that already hold data. Each
 * fragment is backed by a CryptoDetails algorithm, optionally replaced by an interceptor, whose
 * stream the subclass initialises through InitializeFragmentBuffer. FinalizeComputation runs once,
 * hashes and disposes the buffers, asks the subclass for the default fragment and caches what
 * Compute, ComputeRawData and HasFragments read, so input must be added before either compute
 * path.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using Siemens.Welrator.PlcLanguages.Fingerprints;
using Siemens.Automation.Basics.Collections;



namespace Siemens.Welrator.PlcLanguages.FingerprintService.DataSink {

  internal abstract class FingerprintDataSinkWithFragmentsBase : FingerprintDataSinkBase, IFingerprintDataSinkWithFragments {
    #region [CTors / DTor]

    public FingerprintDataSinkWithFragmentsBase(bool supportDynamicFragmentIDs, Func<IFingerprintAlgorithm, int, IFingerprintAlgorithm> interceptorFunc = null) {
      m_AlgorithmInterceptorFunc = interceptorFunc;
      m_DynamicFragmentIDs = supportDynamicFragmentIDs;
    }

    #endregion [CTors / DTor]
    #region [Properties: IFingerprintDataSinkWithFragments Members]

    /// <summary>
    /// Before finalization only the buffers can make this true, because the default fragment and
    /// the cached results are set during finalization.
    /// </summary>
    bool IFingerprintDataSinkWithFragments.HasFragments {
      get {
        bool haveDefaultFragment = m_DefaultFragment != null;
        bool haveRegularFragments = m_FragmentsBuffers?.Any(d => d.Value.HasContent) ?? false;
        bool haveAnyOverallResult = (m_FullComputationData?.Count ?? 0) != 0;
        if (haveDefaultFragment || haveRegularFragments || haveAnyOverallResult)
          return true;
        return false;
      }
    }

    #endregion [Properties: IFingerprintDataSinkWithFragments Members]
    #region  [Methods: IFingerprintDataSinkWithFragments Members]

    /// <summary>
    /// As an iterator this method defers all work, so FinalizeComputation runs only when
    /// enumeration starts; the default fragment comes first and every hash is cloned so callers
    /// cannot alter the cache.
    /// </summary>
    IEnumerable<KeyValuePair<int, byte[]>> IFingerprintDataSinkWithFragments.Compute() {
      IDictionary<int, byte[]> computationResult = FinalizeComputation();
      if (m_DefaultFragment != null)
        yield return new KeyValuePair<int, byte[]>(m_DefaultFragment.Item1, FingerprintHelper.CloneByteArray(m_DefaultFragment.Item2));
      foreach(KeyValuePair<int, byte[]> fragment in computationResult)
        yield return new KeyValuePair<int, byte[]>(fragment.Key, FingerprintHelper.CloneByteArray(fragment.Value));
    }

    #endregion [Methods: IFingerprintDataSinkWithFragments Members]
    #region [Methods: FingerprintDataSinkBase Overrides]

    /// <summary>
    /// The overall hash covers only the regular fragments; the default fragment is finalized
    /// alongside but never fed into FragmentCalculus.
    /// </summary>
    protected sealed override byte[] ComputeRawData() {
      FinalizeComputation();
      return FingerprintHelper.CloneByteArray(m_OverallComputationHash);
    }

    protected sealed override void AddData(SpecializedDataSource dataSource) {
      if (dataSource == null)
        throw new ArgumentNullException(nameof(dataSource), "The parameter must not be NULL!");
      ThrowIfComputationDone();
      ThrowIfDisposed();
      // DefaultFragmentStream is read here at the call, so its guards apply now, while fragment
      // streams are created on demand through the factory.
      dataSource.ProvideData(GetOrCreateStreamForFragmentId, DefaultFragmentStream, FragmentStreamsWithData);
    }

    #endregion [Methods: FingerprintDataSinkBase Overrides]
    #region [Methods: Helpers]

    /// <summary>
    /// The filter is deferred, so creating a new fragment while a caller enumerates this sequence
    /// modifies the underlying Dictionary and makes the enumeration throw.
    /// </summary>
    protected IEnumerable<KeyValuePair<int, Stream>> FragmentStreamsWithData() {
      if (m_FragmentsBuffers == null)
        return Enumerable.Empty<KeyValuePair<int, Stream>>();
      return m_FragmentsBuffers
        .Where(d => d.Value.HasContent)
        .Select(d => new KeyValuePair<int, Stream>(d.Key, d.Value.Stream));
    }

    /// <summary>
    /// The finally block drops the dictionary and still reaches the base class if a buffer's
    /// Dispose throws.
    /// </summary>
    protected override void Dispose(bool isDisposing) {
      try {
        if (isDisposing) {
          ICollection<DataSinkPair> values = m_FragmentsBuffers?.Values;
          if (values != null) {
            foreach (DataSinkPair pair in values)
              pair.Dispose();
          }
        }
      }
      finally {
        m_FragmentsBuffers = null;
        base.Dispose(isDisposing);
      }
    }

    protected abstract void InitializeFragmentBuffer(int fragmentId, Stream stream);

    protected abstract Stream DefaultFragmentStream { get; }

    protected IFingerprintAlgorithm Intercept(IFingerprintAlgorithm algorithmToIntercept, int fragmentId) {
      // Falls back to the original algorithm when no interceptor was given or it returns null.
      return m_AlgorithmInterceptorFunc?.Invoke(algorithmToIntercept, fragmentId) ?? algorithmToIntercept;
    }

    protected abstract Tuple<int, byte[]> FinalizeDefaultFragmentComputation();

    #endregion [Methods: Helpers]
    #region [Methods: Data]

    /// <summary>
    /// m_ComputationStarted is set before any work, so once an attempt has thrown, every later call
    /// fails instead of retrying on discarded buffers.
    /// </summary>
    private IDictionary<int, byte[]> FinalizeComputation() {
      if (m_FullComputationData != null)
        return m_FullComputationData;
      if (m_ComputationStarted)
        throw new InvalidOperationException("The computation of the fragments did not complete successfully!");
      m_ComputationStarted = true;
      IDictionary<int, byte[]> computationData = new Dictionary<int, byte[]>();
      try {
        if (m_FragmentsBuffers != null) {
          foreach (KeyValuePair<int, DataSinkPair> fragmentInfo in m_FragmentsBuffers) {
            int fragmentId = fragmentInfo.Key;
            DataSinkPair dataPair = fragmentInfo.Value;
            // Empty fragments get no entry but are still disposed.
            if (dataPair.HasContent)
              computationData[fragmentId] = dataPair.ComputeHash();
            dataPair.Dispose();
          }
        }
        m_DefaultFragment = FinalizeDefaultFragmentComputation();
      }
      finally {
        m_FragmentsBuffers = null;
      }
      // Default and regular fragments share one ID space: a default ID of 5 plus a regular
      // fragment 5 with content is rejected.
      if (m_DefaultFragment != null && computationData.Keys.Contains(m_DefaultFragment.Item1))
        throw new InvalidOperationException("The fragments do contain already a fragment with the same ID as the default-fragment!");
      m_OverallComputationHash = FragmentCalculus.ComputeOverallRawData(computationData);
      m_FullComputationData = computationData;
      return m_FullComputationData;
    }

    private Stream GetOrCreateStreamForFragmentId(int fragmentId) {
      return GetOrCreateLocaleBuffer(fragmentId).Stream;
    }

    /// <summary>
    /// Repeated requests for one ID return the same pair, so all data for that ID lands in one
    /// algorithm.
    /// </summary>
    private DataSinkPair GetOrCreateLocaleBuffer(int fragmentId) {
      DataSinkPair result = default(DataSinkPair);
      ThrowIfDisposed();
      if (m_FragmentsBuffers == null) {
        m_FragmentsBuffers = new Dictionary<int, DataSinkPair>();
      }
      if (!m_FragmentsBuffers.TryGetValue(fragmentId, out result)) {
        result = CreateDataSinkPair(fragmentId);
        m_FragmentsBuffers[fragmentId] = result;
      }
      return result;
    }

    /// <summary>
    /// CryptoDetails takes its callback at construction, but the callback must pass on the stream
    /// of the possibly intercepted algorithm, which exists only after Intercept returns; the
    /// trampoline bridges that gap, and HasContent reads the inner CryptoDetails, not the
    /// interceptor.
    /// </summary>
    private DataSinkPair CreateDataSinkPair(int fragmentId) {
      StreamInitTrampolin trampolin = new StreamInitTrampolin(fragmentId, InitializeFragmentBuffer);
      CryptoDetails cryptDetails = new CryptoDetails(trampolin.InitStream);
      IFingerprintAlgorithm overallDataSink = Intercept(cryptDetails, fragmentId);
      trampolin.InitAlgorithm(overallDataSink);
      return new DataSinkPair(overallDataSink, () => cryptDetails.HasContent);
    }

    private class StreamInitTrampolin {
      public StreamInitTrampolin(int fragmentId, Action<int, Stream> jumpTo) {
        m_JumpTo = jumpTo;
        m_FragmentId = fragmentId;
      }

      public void InitAlgorithm(IFingerprintAlgorithm algorithm) {
        m_Algorithm = algorithm;
      }

      /// <summary>
      /// Does nothing before InitAlgorithm, and clears the algorithm before jumping so any later
      /// call is ignored.
      /// </summary>
      public void InitStream() {
        if (m_Algorithm != null) {
          Stream stream = m_Algorithm.Stream;
          m_Algorithm = null;
          m_JumpTo.Invoke(m_FragmentId, stream);
        }
      }

      private readonly Action<int, Stream> m_JumpTo;
      private readonly int m_FragmentId;
      private IFingerprintAlgorithm m_Algorithm;
    }

    /// <summary>
    /// The constructor rejects null members; a default(DataSinkPair) has none and must not be used.
    /// </summary>
    private struct DataSinkPair {
      public DataSinkPair(IFingerprintAlgorithm dataSink, Func<bool> hasContent) {
        if(dataSink == null)
          throw new ArgumentNullException(nameof(dataSink));
        if(hasContent == null)
          throw new ArgumentNullException(nameof(hasContent));
        m_DataSink = dataSink;
        m_HasContentFunc = hasContent;
      }
      public Stream Stream { get {return m_DataSink.Stream;} }
      public byte[] ComputeHash() { return m_DataSink.ComputeHash(); }
      public bool HasContent { get { return m_HasContentFunc.Invoke(); } }
      internal void Dispose() { m_DataSink.Dispose(); }
      private readonly IFingerprintAlgorithm m_DataSink;
      private readonly Func<bool> m_HasContentFunc;
    }

    private readonly Func<IFingerprintAlgorithm, int, IFingerprintAlgorithm> m_AlgorithmInterceptorFunc;
    private readonly bool m_DynamicFragmentIDs;
    private IDictionary<int, DataSinkPair> m_FragmentsBuffers;
    private byte[] m_OverallComputationHash;
    private IDictionary<int, byte[]> m_FullComputationData;
    private bool m_ComputationStarted;
    private Tuple<int, byte[]> m_DefaultFragment;

    #endregion [Methods: Data]
  }

}
