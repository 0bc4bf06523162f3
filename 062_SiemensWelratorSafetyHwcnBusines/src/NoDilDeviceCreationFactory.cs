using Siemens.Automation.DomainServices.Interfaces;
using Siemens.Automation.ObjectFrame.Meta;
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.FHwcn.Utilities;
using Siemens.Welrator.Safety.Hwcn.BusinessLogic.Devices;
using Siemens.Welrator.Safety.Hwcn.BusinessLogic.Devices.SpecialCases;
using Siemens.Welrator.Safety.Hwcn.BusinessLogic.Proxies;

namespace Siemens.Welrator.Safety.Hwcn.BusinessLogic
{
    /// <summary>
    /// Used to access all NoDil Creation Classes
    /// </summary>
    internal interface INoDilDeviceCreationFactory : INoDilFactoryBase
    {
        /// <summary>
        /// Used to create an instance of FailsafeNoDilHeadModule
        /// </summary>
        IFailsafeNoDilHeadModule CreateNoDilHeadDevice(IConfigBase head, IConfigBase caller, int synchronizeJobId);

        /// <summary>
        /// Used to create an instance of FailsafeNoDilModule
        /// </summary>
        IFailsafeNoDilModule CreateNoDilModule(IConfigBase module, IFailsafeNoDilHeadModule headModule);

        /// <summary>
        /// Used to create a specialized solution
        /// </summary>
        T CreateSpecialCaseSolution<T>(IConfigObject module, IFBaseUtilities baseUtility) where T : class;
    }

    /// <summary>
    /// Used to access all FAL BL Classes
    /// </summary>
    internal interface INoDilFALComponentFactory : INoDilFactoryBase
    {
        /// <summary>
        /// Create FAL BL Factory object
        /// </summary>
        F_AL.BL.Interfaces.IFactory GetFALFactory(F_AL.BL.Interfaces.IDeviceOnlineAccess onlineAccess, F_AL.BL.Interfaces.ITerminationRequest terminationRequest);
    }

    /// <summary>
    /// Used to access all Online Service Support Classes
    /// </summary>
    internal interface INoDilOnlineServiceFactory : INoDilFactoryBase
    {
        /// <summary>
        /// Used to create an specialized empty ReaderWriterContext
        /// </summary>
        Proxies.ReaderWriter.IReaderWriterContext CreateEmptyReaderWriterContext();

        /// <summary>
        /// Used to create a specialized Dataset ReaderWriter instance
        /// </summary>
        Proxies.ReaderWriter.IDatasetReaderWriter CreateDatasetReaderWriter(Proxies.ReaderWriter.IReaderWriterContext readerWriterContext);

        /// <summary>
        /// Used to create a specialized Dataset
        /// </summary>
        Proxies.ReaderWriter.IDataSet CreateDataset(int slotnumber, int index, byte[] dataSet);

        /// <summary>
        /// Used to create a SynchronizeInvoke object
        /// </summary>
        ISynchronizeInvokeAdapter CreateSynchronizeInvokeAdapter(Automation.Basics.Synchronizer.IJobbasedSynchronizeInvoke jobbasedSynchronizeInvoke, int jobId);

        /// <summary>
        /// Used to create an instance of the geo address proxy
        /// </summary>
        Proxies.ReaderWriter.IGeoAddressProxy CreateGeoAddressProxy(Proxies.ReaderWriter.IReaderWriterContext readerWriterContext);
    }
}
