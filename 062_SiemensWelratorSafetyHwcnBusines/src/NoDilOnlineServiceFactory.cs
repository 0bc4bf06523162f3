using Siemens.Automation.Basics.Synchronizer;
using Siemens.Welrator.Safety.Hwcn.BusinessLogic.Proxies;
using Siemens.Welrator.Safety.Hwcn.BusinessLogic.Proxies.OnlineServices;
using Siemens.Welrator.Safety.Hwcn.BusinessLogic.Proxies.ReaderWriter;

namespace Siemens.Welrator.Safety.Hwcn.BusinessLogic
{
    /// <summary>
    /// Creates what the online service proxy works with: the reader-writer context, the dataset reader-writer of
    /// the context's connection type, datasets, the synchronize-invoke adapter and the geo address proxy.
    /// </summary>
    internal sealed class NoDilOnlineServiceFactory : INoDilOnlineServiceFactory
    {
        private static readonly NoDilOnlineServiceFactory s_Instance = new NoDilOnlineServiceFactory();

        private NoDilOnlineServiceFactory()
        {
        }

        /// <summary>The factory NoDilFactoryProvider hands out for INoDilOnlineServiceFactory.</summary>
        internal static object GetReaderWriterFactory()
        {
            return s_Instance;
        }

        public IReaderWriterContext CreateEmptyReaderWriterContext()
        {
            return new ReaderWriterContext();
        }

        /// <summary>The reader-writer of the context's connection type ("Pnio", "SPS7", else OMS, as
        /// FailsafeNoDilService.GetConnectionType names them).</summary>
        public IDatasetReaderWriter CreateDatasetReaderWriter(IReaderWriterContext readerWriterContext)
        {
            switch (readerWriterContext?.ConnectionType)
            {
                case "Pnio":
                    return new OnlineProxyPnIoReaderWriter(readerWriterContext);
                case "SPS7":
                    return new OnlineProxySPS7ReaderWriter(new OnlineAccessIuM0Proxy(readerWriterContext), readerWriterContext);
                default:
                    return new OnlineProxyOMSReaderWriter(new OnlineAccessIuM0Proxy(readerWriterContext), readerWriterContext);
            }
        }

        public IDataSet CreateDataset(int slotnumber, int index, byte[] dataSet)
        {
            return new DataSet { SlotNumber = slotnumber, DatasetIndex = index, Dataset = dataSet };
        }

        public ISynchronizeInvokeAdapter CreateSynchronizeInvokeAdapter(IJobbasedSynchronizeInvoke jobbasedSynchronizeInvoke, int jobId)
        {
            return new SynchronizeInvokeAdapter(jobbasedSynchronizeInvoke, jobId);
        }

        public IGeoAddressProxy CreateGeoAddressProxy(IReaderWriterContext readerWriterContext)
        {
            return new GeoAddressProxy(readerWriterContext);
        }
    }
}
