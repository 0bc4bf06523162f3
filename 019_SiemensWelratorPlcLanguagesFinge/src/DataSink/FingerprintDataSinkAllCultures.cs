/*
 * Wraps a FragmentsFingerprintDataSink built with fragment id 0 and forwards every data,
 * computation and fragment member to it unchanged. Only disposal adds behaviour of its own,
 * turning repeated Dispose calls into no-ops.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Siemens.Welrator.PlcLanguages.Fingerprints;


namespace Siemens.Welrator.PlcLanguages.FingerprintService.DataSink
{
    /// <summary>
    /// Implementation of a datasink for culture independent artifacts of a fingerprint.
    ///
    /// Please note that this is just a facade that hollows the actual implementation around a <see cref="FragmentsFingerprintDataSink"/>.
    /// </summary>
    internal sealed class FingerprintDataSinkAllCultures : IFingerprintDataSinkWithFragments
    {
        /// <summary>
        /// The unit-interface factory passes this same fragment id, so both configure their
        /// fragment sinks alike.
        /// </summary>
        public const Int32 DefaultFragmentId = 0;

        public FingerprintDataSinkAllCultures(Func<IFingerprintAlgorithm, Int32, IFingerprintAlgorithm> interceptor = null)
        {
            // The interceptor is handed on untouched; the hosted sink decides when and with which
            // artifact id to call it.
            m_HostedDataSink = new FragmentsFingerprintDataSink(new FragmentsDataSinkConfiguration(true, DefaultFragmentId), interceptor);
        }

        #region Implementation of IDisposable
        void IDisposable.Dispose()
        {
            try
            {
                // The flag is set in the finally block, so even if the hosted Dispose throws, a
                // second call returns without retrying.
                if(m_IsDisposed)
                    return;
                m_HostedDataSink.Dispose();
            }
            finally
            {
                m_IsDisposed = true;
            }
        }

        #endregion Implementation of IDisposable

        #region Implementation of IFingerprintDataSinkWithFragments

        bool IFingerprintDataSinkWithFragments.HasFragments
        {
            get { return m_HostedDataSink.HasFragments; }
        }

        /// <summary>
        /// Neither this nor the other forwarding members check the disposed flag; after disposal
        /// they reach the hosted sink directly.
        /// </summary>
        IEnumerable<KeyValuePair<Int32, Byte[]>> IFingerprintDataSinkWithFragments.Compute()
        {
            return m_HostedDataSink.Compute();
        }

        #endregion

        #region Implementation of IFingerprintDataSinkWithResult

        Byte[] IFingerprintDataSinkWithResult.ComputeRawData()
        {
            return ((IFingerprintDataSinkWithResult)m_HostedDataSink).ComputeRawData();
        }

        #endregion

        #region Implementation of IFingerprintDataSink

        void IFingerprintDataSink.AddData(Byte[] bufferToAdd)
        {
            ((IFingerprintDataSink)m_HostedDataSink).AddData(bufferToAdd);
        }

        void IFingerprintDataSink.AddData(IEnumerable<System.IO.Stream> buffersToAdd)
        {
            ((IFingerprintDataSink)m_HostedDataSink).AddData(buffersToAdd);
        }

        void IFingerprintDataSink.AddData(SpecializedDataSource dataSource)
        {
            ((IFingerprintDataSink)m_HostedDataSink).AddData(dataSource);
        }

        #endregion

        private readonly IFingerprintDataSinkWithFragments m_HostedDataSink;
        private Boolean m_IsDisposed;
    }
}
