using Siemens.Automation.Basics.Extensions;
using Siemens.Automation.Basics.PnIo.Managed;

namespace Siemens.Welrator.Safety.Hwcn.BusinessLogic.Proxies.ReaderWriter
{
    /// <summary>
    /// Implements the read and write functionality for the configuration with PnIo
    /// </summary>
    internal class OnlineProxyPnIoReaderWriter : IDatasetReaderWriter
    {
        /// <summary>
        /// The PnIo reader-writer config
        /// </summary>
        private readonly IReaderWriterContext m_ReaderWriterConfig;

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="readerWriterConfig">The PnIo reader-writer config.</param>
        public OnlineProxyPnIoReaderWriter(IReaderWriterContext readerWriterConfig)
        {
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
            long returnCode = 0;
            // The dataset buffer is passed in, so its current content and size are handed straight
            // to ReadRaw.
            return this.m_ReaderWriterConfig.PnioConnection.Dataset.ReadRaw(GetSlotNumber(dataSet), 1, dataSet.DatasetIndex, dataSet.Dataset, ref returnCode);

        }

        /// <summary>
        /// Slot 0 is redirected to the head module's slot only for the IuM0 index; other indices
        /// keep slot 0.
        /// </summary>
        private int GetSlotNumber(IDataSet dataSet)
        {

            var slotNumber = dataSet.SlotNumber;
            if (slotNumber != 0)
            {
                return slotNumber;
            }
            if (dataSet.DatasetIndex != IuM0Constants.DatasetIndex)
            {
                return slotNumber;
            }

            return this.m_ReaderWriterConfig.FailsafeNoDilHeadModule.SlotNumber;
        }

        /// <summary>
        /// Writes the dataset to online.
        /// </summary>
        /// <param name="dataSet">The dataset structure with the dataset content</param>
        /// <returns>Error code zero in case of success. Non-zero in case of an error.</returns>
        /// <seealso cref="IDatasetReaderWriter"/>
        public int Write(ref IDataSet dataSet)
        {
            byte[] datasetBuffer;
            // Unlike Read, no slot 0 redirection happens here, and the returned buffer is
            // discarded.
            return this.m_ReaderWriterConfig.PnioConnection.Dataset.WriteRaw(dataSet.SlotNumber, 1, dataSet.DatasetIndex, dataSet.Dataset, out datasetBuffer);
        }
    }
}
