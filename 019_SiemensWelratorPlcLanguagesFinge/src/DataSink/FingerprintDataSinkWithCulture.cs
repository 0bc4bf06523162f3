using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using System.Diagnostics.Contracts;
using System.Globalization;

using Siemens.Welrator.PlcLanguages.Fingerprints;

namespace Siemens.Welrator.PlcLanguages.FingerprintService.DataSink
{
    /// <summary>
    /// Implementation of a datasink that supports fragments, e.g. portions of the overall fingerprint that are separated, for example, by cultures.
    /// Client code using this class might not provide all combinations of fragments, e.g. not all cultures will have data.
    /// Such a situation must be detectable though. 
    /// Please note that it is possible to subclass this class in order to provide a default value. 
    /// Unless default data support is requested, the fingerprint sink doesn't record any default data thus avoiding any costs for recording. 
    /// In that case any attempt to record default data results in a <see cref="DataSinkFeatureNotSupportedException"/> being thrown. 
    /// </summary>
    internal class FingerprintDataSinkWithCulture : FingerprintDataSinkBase, IFingerprintDataSinkWithFragments
    {
        /// <summary>
        /// New instance of this class.
        /// </summary>
        /// <param name="cultureContext">Contex that defines the cultures supported by this data-sink.</param>
        /// <param name="isDefaultDataSupported">If true, default data will be supported. In this case, data is recorded to all of the supported cultures instead of being recorded to a "default" culture.</param>
        /// <param name="interceptorFunc">Optional interception.</param>
        public FingerprintDataSinkWithCulture(IFingerprintDataCultureContext cultureContext,
                                              Boolean isDefaultDataSupported = false, 
                                              Func<IFingerprintAlgorithm, Int32, IFingerprintAlgorithm> interceptorFunc = null)
        {
            if(cultureContext == null)
                throw new ArgumentNullException("cultureContext", "A valid, non null culture-context needs to be provided!");
            if(!cultureContext.IsCultureSensitive)
                throw new NotSupportedException("This instance does not support a non-culture sensitive context!");
            // Culture LCIDs are sorted once so that buffers are always visited and created in the
            // same order.
            m_SortedListOfCulturesInCultureContect = (from lcid in 
                                                          cultureContext.Cultures.
                                                              Select(r => r.LCID)
                                                      orderby lcid
                                                      select lcid).ToList().AsReadOnly();
            m_LocaleBuffers = new Dictionary<Int32, DataSinkPair>();
            m_AlgorithmInterceptorFunc = interceptorFunc;
            m_DefaultDataSupported = isDefaultDataSupported;
        }

        public FingerprintDataSinkWithCulture(IFingerprintDataCultureContext cultureContext,
                                              FingerprintId fingerprintId,
                                              Boolean isDefaultDataSupported = false,
                                              Func<IFingerprintAlgorithm, Int32, IFingerprintAlgorithm> interceptorFunc = null)
            : this(cultureContext, isDefaultDataSupported, interceptorFunc)
        {
            m_FingerprintId = fingerprintId;
        }

        #region Overrides

        #region Implementation of IFingerprintDataSinkWithFragments

        IEnumerable<KeyValuePair<Int32, Byte[]>> IFingerprintDataSinkWithFragments.Compute()
        {
            var computationResults = FinalizeComputation();
            // Clone arrays
            foreach(var computationResult in computationResults)
            {
                yield return new KeyValuePair<Int32, Byte[]>(computationResult.Key, FingerprintHelper.CloneByteArray(computationResult.Value));
            }
        }

        Boolean IFingerprintDataSinkWithFragments.HasFragments
        {
            get
            {
                // True if any culture buffer has received content, or, once computation is done,
                // if at least one fragment hash exists.
                return (m_LocaleBuffers != null && m_LocaleBuffers.Any(value => value.Value.HasContent)) ||
                       (m_FullComputationData != null && m_FullComputationData.Count > 0);
            }
        }
        #endregion

        protected override void AddData(Byte[] bufferToAdd)
        {
            if(bufferToAdd == null)
                throw new ArgumentNullException("bufferToAdd", "The parameter must not be NULL!");
            
            ThrowIfComputationDone();
            if(!m_DefaultDataSupported)
            {
                throw new DataSinkFeatureNotSupportedException("Data sink does not support default data!", m_FingerprintId);
            }
            var maxLength = CheckForValidBufferLength(bufferToAdd);
            // Only cultures whose buffer already has content receive default data, so data is not
            // written into cultures that are still empty.
            foreach(var buffer in GetCultureBuffers(m_SortedListOfCulturesInCultureContect).Where(r => r.Value.HasContent))
            {
                buffer.Value.Stream.Write(bufferToAdd, 0, maxLength);
            }
        }

        protected override void AddData(IEnumerable<Stream> buffersToAdd)
        {
            ThrowIfComputationDone();
            if(!m_DefaultDataSupported)
            {
                throw new DataSinkFeatureNotSupportedException("Data sink does not support default data!", m_FingerprintId);
            }
            // The position of each source stream is restored before every culture copy, so each
            // culture hashes the same bytes.
            using(var enumerator = buffersToAdd.GetEnumerator())
            {
                while(enumerator.MoveNext())
                {
                    foreach(var buffer in GetCultureBuffers(m_SortedListOfCulturesInCultureContect).Where(r => r.Value.HasContent))
                    {
                        using(new StreamPositionMementoAndRestore(enumerator.Current))
                        {
                            var culture = buffer.Value.Stream;
                            enumerator.Current.CopyTo(culture);
                        }
                    }
                }
            }
        }

        protected override void AddData(SpecializedDataSource dataSource)
        {
            if (dataSource == null)
                throw new ArgumentNullException("dataSource", "The parameter must not be NULL!");

            ThrowIfComputationDone();

            // The query is lazy: the culture buffers are created only as the data source
            // enumerates them.
            var sinkStreams = GetCultureBuffers(m_SortedListOfCulturesInCultureContect)
                                  .Select(d => new KeyValuePair<CultureInfo, Stream>(CultureInfo.GetCultureInfo(d.Key), d.Value.Stream));
            dataSource.ProvideData(sinkStreams);
        }

        protected override Byte[] ComputeRawData()
        {
            FinalizeComputation();
            return FingerprintHelper.CloneByteArray(m_OverallComputationHash);
        }

        protected override void Dispose(Boolean isDisposing)
        {
            if(isDisposing)
            {
                if(m_LocaleBuffers != null)
                {
                    foreach(var localeBuffer in m_LocaleBuffers.Values)
                    {
                        localeBuffer.Dispose();
                    }
                    m_LocaleBuffers = null;
                }
            }
            base.Dispose(isDisposing);
        }
        #endregion

        #region Helpers

        private struct DataSinkPair
        {
            public DataSinkPair(IFingerprintAlgorithm dataSink, Func<Boolean> hasContent)
            {
                if(dataSink == null)
                    throw new ArgumentNullException(nameof(dataSink));
                
                if(hasContent == null)
                    throw new ArgumentNullException(nameof(hasContent));
                
                m_DataSink = dataSink;
                m_HasContentFunc = hasContent;
            }

            #region Public interface

            public Stream Stream => m_DataSink.Stream;

            public Byte[] ComputeHash()
            {
                return m_DataSink.ComputeHash();
            }

            public Boolean HasContent => m_HasContentFunc();

            #endregion

            #region private members
            internal void Dispose()
            {
                m_DataSink.Dispose();
            }

            private readonly IFingerprintAlgorithm m_DataSink;
            private readonly Func<Boolean> m_HasContentFunc;
            #endregion
        }

        /// <summary>
        /// Hashes only the cultures that have content, disposes every buffer, and drops the
        /// dictionary even on failure; later calls return the cache, or throw if the first
        /// computation failed.
        /// </summary>
        private IDictionary<Int32, Byte[]> FinalizeComputation()
        {
            if(m_FullComputationData != null)
                return m_FullComputationData;
            if(m_ComputationStarted)
                throw new InvalidOperationException("The computation of the fragments did not complete successfully!");
            m_ComputationStarted = true;

            var computationData = new Dictionary<Int32, Byte[]>();
            try
            {
                foreach(var pair in m_LocaleBuffers)
                {
                    var id = pair.Key;
                    var data = pair.Value;
                    if(data.HasContent)
                    {
                        computationData[id] = data.ComputeHash();
                    }
                    data.Dispose();
                }
            }
            finally
            {
                m_LocaleBuffers = null;
            }
            // The overall hash is derived from the per-culture hashes, so it reflects only the
            // fragments that had content.
            m_OverallComputationHash = FragmentCalculus.ComputeOverallRawData(computationData);
            m_FullComputationData = computationData;
            return m_FullComputationData;
        }

        private IEnumerable<KeyValuePair<Int32, DataSinkPair>> GetCultureBuffers(IEnumerable<Int32> cultureIds)
        {
            return cultureIds.Select(d => new KeyValuePair<Int32, DataSinkPair>(d, GetOrCreateLocaleBuffer(d)));
        }

        private DataSinkPair GetOrCreateLocaleBuffer(Int32 cultureIdForBuffer)
        {
            var result = default(DataSinkPair);
            if(!m_LocaleBuffers.TryGetValue(cultureIdForBuffer, out result))
            {
                // HasContent is read from the unwrapped instance because the interceptor may
                // return a wrapper that does not expose it.
                var cryptDetails = new CryptoDetails(null);
                //the sequence of interceptFunc/HasContent in the pair ctor is really unusual here. This is necessary because the interceptFunc needs to be called before the pair ctor.
                var interceptor = cryptDetails as IFingerprintAlgorithm; //it is crucial that it is still an IFingerprintAlgorithm inside the dictionary
                if (m_AlgorithmInterceptorFunc != null)
                {
                    interceptor = m_AlgorithmInterceptorFunc(cryptDetails, cultureIdForBuffer);
                }
                // The dictionary stores the intercepted algorithm so that writes go through the
                // wrapper.
                result = new DataSinkPair(interceptor, () => cryptDetails.HasContent);
                m_LocaleBuffers[cultureIdForBuffer] = result;
            }
            return result;
        }
 
        private readonly IList<Int32> m_SortedListOfCulturesInCultureContect;
        private IDictionary<Int32, Byte[]> m_FullComputationData;
        private Boolean m_ComputationStarted;
        private Byte[] m_OverallComputationHash;
        private IDictionary<Int32, DataSinkPair> m_LocaleBuffers;
        
        private readonly Func<IFingerprintAlgorithm, Int32, IFingerprintAlgorithm> m_AlgorithmInterceptorFunc;
        private readonly Boolean m_DefaultDataSupported;
        private readonly FingerprintId m_FingerprintId;
        #endregion
    }
}
