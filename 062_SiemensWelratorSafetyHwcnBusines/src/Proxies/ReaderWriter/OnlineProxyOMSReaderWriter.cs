using System;
using System.Collections.Generic;
using Siemens.Automation.OMSPlus.Managed;

namespace Siemens.Welrator.Safety.Hwcn.BusinessLogic.Proxies.ReaderWriter
{
    /// <summary>
    /// Implements the read and write functionality for the configuration with S7
    /// </summary>
    internal class OnlineProxyOMSReaderWriter : IDatasetReaderWriter
    {
        private readonly IClientSessionAdapter m_ClientSession;

        /// <summary>
        /// The relation between slot number and RID to address failsafe modules
        /// </summary>
        private readonly IDictionary<int, Rid> m_RidSlotRelation;

        /// <summary>
        /// The IuM0 using IuM0 proxy
        /// </summary>
        private readonly IIuM0Proxy m_IuM0Proxy;

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="iuM0Proxy">The IuM0 proxy</param>
        /// <param name="readerWriterConfig">The fsm reader-writer config.</param>
        public OnlineProxyOMSReaderWriter(IIuM0Proxy iuM0Proxy, IReaderWriterContext readerWriterConfig)
        {
            this.m_IuM0Proxy = iuM0Proxy;
            if (readerWriterConfig != null)
            {
                this.m_ClientSession = readerWriterConfig.ClientSessionAdapter;
                this.m_RidSlotRelation = readerWriterConfig.RidModuleSlotRelation;
            }
        }

        /// <summary>
        /// Reads the dataset from online.
        /// </summary>
        /// <param name="dataSet">The dataset structure with the dataset content</param>
        /// <returns>Error code zero in case of success. Non-zero in case of an error.</returns>
        /// <seealso cref="IDatasetReaderWriter"/>
        public int Read(ref IDataSet dataSet)
        {
            int failCode = 20480;
            if (m_IuM0Proxy == null)
            {
                return failCode; // fail
            }
            // The IuM0 index is answered by the proxy before any session or slot check, so it
            // works without a RID mapping.
            if (dataSet.DatasetIndex.Equals(m_IuM0Proxy.IuM0DatasetIndex))
            {
                try
                {
                    return this.m_IuM0Proxy.GetIuM0(ref dataSet);
                }
                catch (FailsafeNoDilBlException exception)
                {
                    // Wraps the proxy error so the original exception is kept as the inner
                    // exception.
                    throw new FailsafeNoDilBlException("throw exception to UI", exception);
                }
            }
            if (this.m_ClientSession == null)
            {
                return failCode; // fail
            }
            if (this.m_RidSlotRelation == null)
            {
                return failCode; // fail
            }
            // Slots without a RID mapping fail with the generic code instead of throwing.
            if (!this.m_RidSlotRelation.ContainsKey(dataSet.SlotNumber))
            {
                return failCode; // fail
            }

            Rid rid = this.m_RidSlotRelation[dataSet.SlotNumber];
            var datasetIndices = new uint[] { 2371u, (uint)dataSet.DatasetIndex };
            byte[] datasetContent;
            int result = this.m_ClientSession.GetVariableSubrangeRemote(rid, datasetIndices, out datasetContent);

            // On failure the generic fail code is returned rather than the session's own result.
            if (result == 0)
            {
                dataSet.Dataset = datasetContent;
                failCode = result;
            }

            return failCode;
        }

        /// <summary>
        /// Writes the dataset to online.
        /// </summary>
        /// <param name="dataSet">The dataset structure with the dataset content</param>
        /// <returns>Error code zero in case of success. Non-zero in case of an error.</returns>
        /// <seealso cref="IDatasetReaderWriter"/>
        public int Write(ref IDataSet dataSet)
        {
            int failCode = 20480;
            if (this.m_ClientSession == null)
            {
                return failCode; // fail
            }
            if (this.m_RidSlotRelation == null)
            {
                return failCode; // fail
            }
            if (!this.m_RidSlotRelation.ContainsKey(dataSet.SlotNumber))
            {
                return failCode; // fail
            }

            Rid rid = this.m_RidSlotRelation[dataSet.SlotNumber];
            using (Value valueToWrite = this.m_ClientSession.CreateOMSValue())
            {
                // The write uses 2372 as first subrange index where Read uses 2371.
                var datasetIndices = new uint[] { 2372u, (uint)dataSet.DatasetIndex };
                // Any failure while building the binary value leaves the generic fail code in
                // place.
                if (valueToWrite.SetEmptyValueScalar(ScalarValueType.OMSP_VT_BINARY).Succeeded)
                {
                    using (Blob blob = this.m_ClientSession.CreateOMSBlob())
                    {
                        Error omsStatus = blob.SetData(dataSet.Dataset);
                        if (this.m_ClientSession.VerifyManagedError(omsStatus))
                        {
                            Error omsStatus2 = valueToWrite.SetValue(blob);
                            if (this.m_ClientSession.VerifyManagedError(omsStatus2))
                            {
                                failCode = this.m_ClientSession.SetVariableSubrangeRemote(rid, datasetIndices, valueToWrite);
                            }
                        }
                    }
                }
            }

            return failCode;
        }
    }
}
