/*
 * Lays out the steps of a failsafe download on top of IFailsafeLoadBase, and is disposable. The
 * steps are: adding blocks to compile and objects to the download list, checks before the
 * download, the download of the failsafe objects and the completion of each block, and checks and
 * actions after it. The interface only declares these steps. The order in which they run is left
 * to the caller, and most of them report success as a bool.
 */
namespace Siemens.Welrator.Safety.Tia.LoadService
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using Automation.CommonServices;
    using Automation.DomainObject.Messages.Basics;
    using Automation.DomainServices;
    using Automation.ObjectFrame;
    using Automation.OMSPlus.Managed;
    using PlcLanguages.BlockLogic;
    using PlcLanguages.Model.BlockModel;
    using Safety.Interface;
    using Safety.Interface.Exceptions;
    using Safety.Interface.FindID;
    using Safety.Interface.FLoadService;
    using Safety.Interface.FOM;
    using Safety.Interface.SignatureService;
    using Safety.Tia.CompilerServices;
    using Safety.Tia.LanguagePlugin.ErrorHandling;
    using Safety.Tia.OnlineService;
    using IDtoLoadServiceBase = global::Siemens.Welrator.Safety.Tia.LoadService.IDtoLoadServiceBase;

    internal interface IFailsafeDownloadBase : IFailsafeLoadBase, IDisposable
    {
        ILoadServiceData LoadServiceData { get; set; }
        bool AddBlocksToCompile(IList<NeedCompile> objectsToCompileList);
        long CalculateTotalDownloadSize();
        /// <summary>
        /// Returns an Error for the block on the client session. Any further hook download actions
        /// the block needs come back through the out list.
        /// </summary>
        Error CompleteDownloadBlock( IClientSession clientSession, Rid onlineBlock, ICoreObject offlineBlock, out IList<HookDownloadAction> additionalEntries, IEnumerable<ILoadConnectionDecorator> loadConnections);
        void DoPostDownloadAction();
        bool DownloadFailsafeObjects();
        bool ExpandBlocksDownloadList(IList<ExpandDownload> additionalObjectsToDownloadList);
        bool HasChangedFailsafeData();
        bool PostDownloadCheck();
        void PreCheckBeforeDownload();
        bool PreDownloadDevice();
        bool PreDownloadTarget();
        /// <summary>
        /// The bool tells whether changed online data was found; the data is wrapped in a Lazy, so
        /// it is built only when Value is first read.
        /// </summary>
        bool TryGetChangedOnlineData(out Lazy<ChangedOnlineData> changedOnlineData);
    }
}
