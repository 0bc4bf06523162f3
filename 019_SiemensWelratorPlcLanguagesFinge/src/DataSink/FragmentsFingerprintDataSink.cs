/*
 * Concrete fragment sink that, when the configuration enables it, buffers default-fragment input
 * in an in-memory stream and hashes it under the configured ID at finalization. Directly added
 * data goes to the default stream once it already holds bytes and to every non-negative fragment
 * that already has content. A non-negative fragment is seeded with the default stream's bytes when
 * its buffer is initialised, while negative IDs receive neither. After
 * FinalizeDefaultFragmentComputation the memory stream is released and further input throws
 * ObjectDisposedException.
 */
using System;
using System.Linq;
using System.IO;
using System.Collections.Generic;
using Siemens.Welrator.PlcLanguages.Fingerprints;
using Siemens.Automation.Basics.Collections;

namespace Siemens.Welrator.PlcLanguages.FingerprintService.DataSink {

  internal sealed class FragmentsFingerprintDataSink : FingerprintDataSinkWithFragmentsBase {

    public FragmentsFingerprintDataSink(FragmentsDataSinkConfiguration configuration, Func<IFingerprintAlgorithm, int, IFingerprintAlgorithm> interceptorFunc)
      : base(true, interceptorFunc) {
      m_Configuration = configuration;
      m_DefaultFragmentStream = m_Configuration.IsDefaultFragmentSupported ? new PEMemoryStream() : null;
    }

    protected override void Dispose(bool isDisposing) {
      try {
        if (isDisposing)
          m_DefaultFragmentStream?.Dispose();
      }
      finally {
        m_DefaultFragmentStream = null;
      }
      base.Dispose(isDisposing);
    }

    protected override Stream DefaultFragmentStream {
      get {
        if (m_ComputationDone)
          throw new ObjectDisposedException("The computation has already been performed!");
        return this.ReturnOrThrowIfDisposed(m_DefaultFragmentStream);
      }
    }

    protected override void AddData(byte[] bufferToAdd) {
      if (m_ComputationDone)
        throw new ObjectDisposedException("The computation has already been performed!");
      if (m_DefaultFragmentStream != null && m_DefaultFragmentStream.Length > 0L)
        m_DefaultFragmentStream.Write(bufferToAdd, 0, bufferToAdd.Length);
      foreach (KeyValuePair<int, Stream> fragment in FragmentStreamsWithData().Where(d => d.Key >= 0)) {
        fragment.Value.Write(bufferToAdd, 0, bufferToAdd.Length);
      }
    }

    /// <summary>
    /// Each source is copied from its start for every target, with StreamPositionMementoAndRestore
    /// putting the position back afterwards, so every target gets the full content and the caller's
    /// position is kept; sources must be seekable.
    /// </summary>
    protected override void AddData(IEnumerable<Stream> buffersToAdd) {
      if (m_ComputationDone)
        throw new ObjectDisposedException("The computation has already been performed!");
      foreach(Stream bufferToAdd in buffersToAdd) {
        if (m_DefaultFragmentStream != null && m_DefaultFragmentStream.Length > 0L) {
          using (StreamPositionMementoAndRestore buffer = new StreamPositionMementoAndRestore(bufferToAdd))
            bufferToAdd.CopyTo(m_DefaultFragmentStream);
        }
        foreach (KeyValuePair<int, Stream> fragment in FragmentStreamsWithData().Where(d => d.Key >= 0)) {
          using (StreamPositionMementoAndRestore buffer = new StreamPositionMementoAndRestore(bufferToAdd))
            bufferToAdd.CopyTo(fragment.Value);
        }
      }
    }

    /// <summary>
    /// Reached through the trampoline with the stream of the fragment's possibly intercepted
    /// algorithm.
    /// </summary>
    protected sealed override void InitializeFragmentBuffer(int fragmentId, Stream stream) {
      ThrowIfDisposed();
      ThrowIfComputationDone();
      if (fragmentId < 0)
        return;
      if ((m_DefaultFragmentStream?.Length ?? 0L) > 0L)
        m_DefaultFragmentStream.WriteTo(stream);
    }

    /// <summary>
    /// Returns null when no default stream exists or it is empty; otherwise it hashes the stream
    /// through the interceptor under the configured default ID. The finally block marks the
    /// computation done and frees the buffer even on failure.
    /// </summary>
    protected override Tuple<int, byte[]> FinalizeDefaultFragmentComputation() {
      ThrowIfDisposed();
      ThrowIfComputationDone();
      try {
        if (m_DefaultFragmentStream == null || m_DefaultFragmentFingerprint != null)
          return m_DefaultFragmentFingerprint;
        if ((m_DefaultFragmentStream?.Length ?? 0L) > 0L) {
          using (IFingerprintAlgorithm stream = Intercept(new CryptoDetails(null), m_Configuration.DefaultFragmentId)) {
            m_DefaultFragmentStream.WriteTo(stream.Stream);
            m_DefaultFragmentFingerprint = new Tuple<int, byte[]>(m_Configuration.DefaultFragmentId, stream.ComputeHash());
          }
        }
        return m_DefaultFragmentFingerprint;
      }
      finally {
        m_ComputationDone = true;
        m_DefaultFragmentStream?.Dispose();
        m_DefaultFragmentStream = null;
      } 
    }

    private readonly FragmentsDataSinkConfiguration m_Configuration;
    private PEMemoryStream m_DefaultFragmentStream;
    private Tuple<int, byte[]> m_DefaultFragmentFingerprint;
    private bool m_ComputationDone;
  }
}
