using System;
using Siemens.Welrator.HwConfiguration.Diagnostic.Online;
using Siemens.Automation.OnlineAccess.OnlineInterface;

namespace Siemens.Welrator.Safety.Hwcn.BusinessLogic.Proxies.ReaderWriter
{
    /// <summary>
    /// Implements the read and write functionality for the configuration with S7
    /// </summary>
    internal class OnlineProxySPS7ReaderWriter : IDatasetReaderWriter
    {

        private readonly IIuM0Proxy m_IuM0Proxy;
        /// <summary>
        /// The dataset reader-writer config
        /// </summary>
        private readonly IReaderWriterContext m_ReaderWriterConfig;

        /// <summary>
        /// The first 4 bytes of the raw result are a header and are dropped from the dataset.
        /// </summary>
        private const int HeaderOffset = 4;

        private enum AnyPointerArea : byte
        {
            DS = 0x01,
        }

        private enum AnyPointerType : byte
        {

            CHAR = 0x03,
        }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="iuM0Proxy">The IuM0 Proxy</param>
        /// <param name="readerWriterConfig">The dataset reader-writer config.</param>
        public OnlineProxySPS7ReaderWriter(IIuM0Proxy iuM0Proxy, IReaderWriterContext readerWriterConfig)
        {
            this.m_IuM0Proxy = iuM0Proxy;
            this.m_ReaderWriterConfig = readerWriterConfig;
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

            // This is a workaround for the fact that the dataset null was not initialized 
            // correctly and caused a NullReferenceExecption in the calling code.
            dataSet.Dataset = new byte[0];

            if (m_IuM0Proxy == null)
            {
                return failCode; // fail
            }

            if (dataSet.DatasetIndex.Equals(m_IuM0Proxy.IuM0DatasetIndex))
            {
                try
                {
                    return this.m_IuM0Proxy.GetIuM0(ref dataSet);
                }
                catch (FailsafeNoDilBlException exception)
                {
                    throw new FailsafeNoDilBlException("throw exception to UI", exception);
                }
            }
            if (null == this.m_ReaderWriterConfig.OamVariableControl)
            {
                return failCode; // fail
            }
            if (null == this.m_ReaderWriterConfig.LogicalAdressRelation)
            {
                return failCode; // fail
            }
            if (!this.m_ReaderWriterConfig.LogicalAdressRelation.ContainsKey(dataSet.SlotNumber))
            {
                return failCode; // fail
            }

            IOamVariableContainer oamVariableContainer = this.m_ReaderWriterConfig.OamVariableControl.VariableContainer;

            uint logicalAddress = this.m_ReaderWriterConfig.LogicalAdressRelation[dataSet.SlotNumber];

            var fillRawRequestBufferResult = FillRawRequestBufferRead(dataSet.DatasetIndex, logicalAddress, oamVariableContainer);

            if (fillRawRequestBufferResult)
            {
                var result = this.m_ReaderWriterConfig.OamVariableControl.Read(ref oamVariableContainer, false);
                if (0 == result)
                {
                    var resultBuffer = oamVariableContainer.RawResultBuffer;

                    var size = resultBuffer.Length - HeaderOffset;
                    // A result of 4 bytes or less counts as failure even when the read reported 0.
                    if (size > 0)
                    {
                        var datasetBuffer = new byte[size];
                        Buffer.BlockCopy(
                            resultBuffer, // src array  
                            HeaderOffset, // src offset (header)  
                            datasetBuffer, // dst array  
                            0,  // dst offset  
                            size);  // length 

                        dataSet.Dataset = datasetBuffer;
                        failCode = 0;
                    }
                }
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

            if (null == this.m_ReaderWriterConfig.OamVariableControl)
            {
                return failCode; // fail
            }
            if (null == this.m_ReaderWriterConfig.LogicalAdressRelation)
            {
                return failCode; // fail
            }
            if (!this.m_ReaderWriterConfig.LogicalAdressRelation.ContainsKey(dataSet.SlotNumber))
            {
                return failCode; // fail
            }


            IOamVariableContainer oamVariableContainer = this.m_ReaderWriterConfig.OamVariableControl.VariableContainer;

            uint logicalAddress = this.m_ReaderWriterConfig.LogicalAdressRelation[dataSet.SlotNumber];


            var fillRawRequestBufferResult = FillRawRequestBufferWrite(dataSet.DatasetIndex, logicalAddress, oamVariableContainer, dataSet.Dataset);

            if (fillRawRequestBufferResult)
            {
                failCode = this.m_ReaderWriterConfig.OamVariableControl.Write(ref oamVariableContainer, false);
            }
            return failCode;
        }

        /// <summary>
        /// Fills the OAM container for a reading job
        /// with the content of the dataset
        /// </summary>
        /// <param name="datasetNumber">The dataset number.</param>
        /// <param name="logicalAddress">The logical address.</param>
        /// <param name="variableContainer">The variable container.</param>
        /// <returns> success result </returns>
        private static bool FillRawRequestBufferRead(int datasetNumber, uint logicalAddress, IOamVariableContainer variableContainer)
        {
            if (null == variableContainer)
            {
                return false; // fail
            }
            if (datasetNumber < 0)
            {
                return false; // fail;
            }

            // Only the low 16 bits of the dataset number are sent, split big-endian into bytes 6
            // and 7.
            uint datasetNumberUint = (uint)datasetNumber;

            variableContainer.NumberOfVariables = (byte)1;

            byte[] rawRequestBuffer = new byte[12];

            rawRequestBuffer[0] = 18;
            rawRequestBuffer[1] = 10;
            rawRequestBuffer[2] = 16;
            rawRequestBuffer[3] = 3;
            rawRequestBuffer[4] = (byte)0;
            /*length:*/
            rawRequestBuffer[5] = 206;

            // function | task value
            rawRequestBuffer[6] = (byte)((datasetNumberUint) >> 8); // functionID
            rawRequestBuffer[7] = (byte)((datasetNumberUint) & 0xff); // taskValue

            rawRequestBuffer[8] = 1;
            // Bit 15 of the logical address becomes a flag in byte 9; bytes 10-11 hold the
            // remaining 15 bits big-endian, so 0x8123 gives 1, 0x01, 0x23.
            rawRequestBuffer[9] = (byte)(((logicalAddress) & 0x8000) == 0x8000 ? 1 : 0);
            rawRequestBuffer[10] = (byte)(((logicalAddress) & 0x7fff) >> 8);
            rawRequestBuffer[11] = (byte)((logicalAddress) & 0xff);

            variableContainer.RawRequestBuffer = rawRequestBuffer;

            // The result buffer size limits the answer to 256 bytes, that is, at most 252 dataset
            // bytes after the header.
            variableContainer.RawResultBuffer = new byte[256];
            return true;
        }

        /// <summary>
        /// Fills the OAM container for a writing job with the content of the dataset.
        /// </summary>
        /// <param name="datasetNumber">The dataset number.</param>
        /// <param name="logicalAddress">The logical address.</param>
        /// <param name="variableContainer">The variable container.</param>
        /// <param name="buffer">The buffer.</param>
        /// <returns> success result </returns>
        private static bool FillRawRequestBufferWrite(int datasetNumber, uint logicalAddress, IOamVariableContainer variableContainer, byte[] buffer)
        {
            if (null == variableContainer)
            {
                return false; // fail
            }
            if (null == buffer)
            {
                return false; // fail
            }
            if (datasetNumber < 0)
            {
                return false; // fail;
            }

            variableContainer.NumberOfVariables = (byte)1;

            // 16 header bytes followed by the dataset, e.g. 60 data bytes give a 76-byte request.
            byte[] rawRequestBuffer = new byte[16 + buffer.Length];
            rawRequestBuffer[0] = 18;
            rawRequestBuffer[1] = 10;
            rawRequestBuffer[2] = 16;
            rawRequestBuffer[3] = 3;
            // Data length, big-endian; values above 65535 are truncated to 16 bits.
            rawRequestBuffer[4] = (byte)((buffer.Length) >> 8);
            rawRequestBuffer[5] = (byte)((buffer.Length) & 0xff);

            rawRequestBuffer[6] = (byte)((datasetNumber) >> 8); // functionID
            rawRequestBuffer[7] = (byte)((datasetNumber) & 0xff);

            rawRequestBuffer[8] = 1;
            rawRequestBuffer[9] = (byte)(((logicalAddress) & 0x8000) == 0x8000 ? 1 : 0);
            rawRequestBuffer[10] = (byte)(((logicalAddress) & 0x7fff) >> 8);
            rawRequestBuffer[11] = (byte)((logicalAddress) & 0xff);

            rawRequestBuffer[12] = 0xff;    // reserved
            rawRequestBuffer[13] = 9;
            rawRequestBuffer[14] = (byte)((buffer.Length) >> 8);
            rawRequestBuffer[15] = (byte)((buffer.Length) & 0xff);

            // copy datasetcontent to buffer (with offset)
            Buffer.BlockCopy(
                buffer, // src array  
                0, // src offset  
                rawRequestBuffer, // dst array  
                16,  // dst offset  
                buffer.Length);  // length 
            variableContainer.RawRequestBuffer = rawRequestBuffer;

            // A write only expects a short acknowledgement, so no room is left for data.
            variableContainer.RawResultBuffer = new byte[8];

            return true;
        }
    }
}
