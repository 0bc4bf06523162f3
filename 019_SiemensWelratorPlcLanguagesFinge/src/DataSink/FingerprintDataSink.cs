/*
 * Feeds every added byte array, stream and specialized source into one IFingerprintAlgorithm
 * stream and turns it into a single hash on the first computation. The hash is cached and the
 * algorithm disposed at that point, while the base class refuses further data once ComputeRawData
 * has been called through the interface.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Diagnostics.Contracts;

using Siemens.Welrator.PlcLanguages.Fingerprints;

namespace Siemens.Welrator.PlcLanguages.FingerprintService.DataSink
{
    internal class FingerprintDataSink : FingerprintDataSinkBase
    {
        public FingerprintDataSink(Func<IFingerprintAlgorithm, Int32, IFingerprintAlgorithm> interceptorFunc = null)
            : this(FingerprintAlgorithmFactory.CreateDefaultAlgorithmInstance(), interceptorFunc)
        {
        }

        public FingerprintDataSink(IFingerprintAlgorithm dataAlgorithm, Func<IFingerprintAlgorithm, Int32, IFingerprintAlgorithm> interceptorFunc = null)
        {
            if(dataAlgorithm == null)
                throw new ArgumentNullException(nameof(dataAlgorithm), "The parameter must not be NULL!");
            // The interceptor gets artifact id 0; if it returns null the unwrapped algorithm is
            // used.
            m_DataAlgorithm = interceptorFunc?.Invoke(dataAlgorithm, 0) ?? dataAlgorithm;
        }

        #region Overrides
        protected override void AddData(Byte[] bufferToAdd)
        {
            var maxLength = CheckForValidBufferLength(bufferToAdd);
            m_DataAlgorithm.Stream.Write(bufferToAdd, 0, maxLength);
        }

        protected override void AddData(SpecializedDataSource dataSource)
        {
            dataSource.ProvideDefaultData(m_DataAlgorithm.Stream);
        }

        protected override void AddData(IEnumerable<Stream> buffersToAdd)
        {
            foreach(var stream in buffersToAdd)
            {
                // Each stream is copied from its current position, and that position is restored
                // afterwards so the caller can read the stream again.
                using(new StreamPositionMementoAndRestore(stream))
                {
                    stream.CopyTo(m_DataAlgorithm.Stream);
                }
            }
        }

        protected override Byte[] ComputeRawData()
        {
            // Returns a copy so callers cannot change the cached hash; repeated calls yield equal
            // bytes.
            return FingerprintHelper.CloneByteArray(FinalizeComputation());
        }
        #endregion

        private Byte[] FinalizeComputation()
        {
            if(m_FullComputationData != null)
                return m_FullComputationData;
            // Once hashed, the algorithm is released and the field nulled; later calls rely only
            // on the cached array.
            m_FullComputationData = m_DataAlgorithm.ComputeHash();
            // We don't need it anymore:
            m_DataAlgorithm.Dispose();
            m_DataAlgorithm = null;
            return m_FullComputationData;
        }

        protected override void Dispose(Boolean isDisposing)
        {
            // After a computation the algorithm is already null, so only an unfinished sink has
            // something to dispose here.
            if(isDisposing && m_DataAlgorithm != null)
            {
                m_DataAlgorithm.Dispose();
                m_DataAlgorithm = null;
            }
            base.Dispose(isDisposing);
        }

        private IFingerprintAlgorithm m_DataAlgorithm;
        private Byte[] m_FullComputationData;
    }
}
