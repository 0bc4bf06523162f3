/*
 * Declares the steps of a controller download, grouped by name into check-before, pre-, main and
 * post-download phases, with device and target variants. Each of the four phases has an Init that
 * takes the same command, message, connection and load inputs, and a matching Dispose that takes
 * no arguments. Most step calls take an int id and return a bool. The interface itself enforces no
 * call order between phases.
 */
namespace Siemens.Welrator.Safety.Tia.LoadService.Factories
{
    using System.Collections.Generic;
    using System.Linq;
    using Siemens.Automation.Basics.Extensions;
    using Siemens.Automation.DomainServices;
    using Siemens.Automation.ObjectFrame;
    using Siemens.Welrator.HwConfiguration.Basics.Utilities;
    using Siemens.Welrator.HwConfiguration.Basics;
    using Siemens.Welrator.Safety.Interface;
    using Siemens.Welrator.Safety.Interface.FOM;
    using Siemens.Welrator.Safety.Interfaces;
    using Siemens.Welrator.Safety.Tia.LoadService.Factories;
    using Siemens.Welrator.Safety.Tia.OnlineService;
    using Siemens.Welrator.Safety.Tia.SafetyService;

    public interface IDownloadManager
    {
        /// <summary>
        /// Returns the size as a long; CanCalculateTotalDownloadSize reports, for the same id,
        /// whether that size can be computed.
        /// </summary>
        long CalculateTotalDownloadSize(int id);
        bool CanCalculateTotalDownloadSize(int id);
        void CheckBeforeDownload(int id);
        /// <summary>
        /// Receives a caller-owned list of NeedCompile entries alongside the id.
        /// </summary>
        bool CheckForNeedCompile(int id, IList<NeedCompile> objectsToCompileList);
        bool CheckPostDownload(int id);
        /// <summary>
        /// The only member tied to a single block and without an id. It takes an online client
        /// session, the online block's Rid and the offline core object, returns an OMSPlus Error,
        /// and hands back extra hook download actions through the out list.
        /// </summary>
        Siemens.Automation.OMSPlus.Managed.Error CompleteDownloadBlock(Siemens.Automation.OMSPlus.Managed.IClientSession clientSession, Siemens.Automation.OMSPlus.Managed.Rid onlineBlock, Siemens.Automation.ObjectFrame.ICoreObject offlineBlock, out IList<Siemens.Welrator.PlcLanguages.BlockLogic.HookDownloadAction> additionalEntries);
        void DisposeCheckBeforeDownload();
        void DisposeDownload();
        void DisposePostDownload();
        void DisposePreDownload();
        bool DoActionPostDownload(int id);
        bool Download(int id);
        bool DownloadPreDeviceDownload(int id);
        bool DownloadPreTargetDownload(int id);
        /// <summary>
        /// Receives a caller-owned list of ExpandDownload entries alongside the id.
        /// </summary>
        bool ExpandCheckBeforeDownload(int id, IList<ExpandDownload> additionalObjectsToDownloadList);
        /// <summary>
        /// The four Init methods share this parameter list after id; each phase's Dispose
        /// counterpart takes no arguments.
        /// </summary>
        void InitCheckBeforeDownload(int id, Siemens.Automation.CommonServices.ICommand command, IMessagePathFactory messagePathFactory, ILoadMessageHeadline loadMessageHeadline, ILoadConnectionDecorator loadConnection, ILoadData loadData);
        void InitDownload(int id, Siemens.Automation.CommonServices.ICommand command, IMessagePathFactory messagePathFactory, ILoadMessageHeadline loadMessageHeadline, ILoadConnectionDecorator loadConnection, ILoadData loadData);
        void InitPostDownload(int id, Siemens.Automation.CommonServices.ICommand command, IMessagePathFactory messagePathFactory, ILoadMessageHeadline loadMessageHeadline, ILoadConnectionDecorator loadConnection, ILoadData loadData);
        void InitPreDownload(int id, Siemens.Automation.CommonServices.ICommand command, IMessagePathFactory messagePathFactory, ILoadMessageHeadline loadMessageHeadline, ILoadConnectionDecorator loadConnection, ILoadData loadData);
        bool PostDeviceDownload(int id);
        bool PostTargetDownload(int id);
        void PreDeviceDownload(int id);
        void PreTargetDownload(int id);
        /// <summary>
        /// Takes no id, unlike the phase steps.
        /// </summary>
        bool RequireDownloadInStop();
    }
}
