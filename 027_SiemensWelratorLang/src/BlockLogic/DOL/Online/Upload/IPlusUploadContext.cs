/*
 * Declares the disposable context used during plus upload. It holds the RID service, the OMS
 * facade, the error reporter, the MDD service and the chosen upload action as settable properties.
 * Given the offline target and a block service, one method lists the offline ES objects to delete
 * for the online ES objects to load. Another picks the offline block that is relevant to one
 * online ES object. CreatePlusLoadContext builds a load context from the DLC, command, message,
 * connection, process-state and load-data objects.
 */
using System;
using System.Collections.Generic;
using Siemens.Automation.Basics;
using Siemens.Automation.CommonServices;
using Siemens.Automation.DomainServices;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Lang.Load.DAC.GroupStructure;
using Siemens.Welrator.Lang.Load.DACInternal;
using Siemens.Welrator.Lang.Load.UILInternal;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.Online.RidService;
using Siemens.Welrator.Lang.BlockLogic.DOL.Online.Plus.Download;
using static Siemens.Welrator.Lang.BlockLogic.DOL.Online.Plus.Upload.PlusBlockConsistencyService;

namespace Siemens.Welrator.Lang.BlockLogic.DOL.Online.Upload
{
    /// <summary>
    /// Context for plus upload.
    /// Provides functions for upload.
    /// </summary>
    internal interface IPlusUploadContext : IDisposable
    {
        IRidService RidService { get; set; }

        IPlusUploadOmsFacade OmsAccess { get; set; }

        IPlusUploadErrorReporter ErrorReporter { get; set; }

        IMDDService MddService { get; set; }

        UploadActionEnum UploadAction { get; set; }

        /// <summary>
        /// Getter only, so the list instance stays fixed, while callers may still change its
        /// contents.
        /// </summary>
        List<ICoreObject> OnlineDocumentsToLoad { get; }

	    List<ICoreObject> GetOfflineEsObjectsToDelete(ICoreObject offlineTarget, IList<ICoreObject>
	                                                                                 onlineEsObjectsToLoad, IBlockService blockService);

        ICoreObject GetUploadRelevantOfflineBlock(ICoreObject offlineTarget, ICoreObject onlineEsObject,
                                                  IBlockService blockService);

        IPlusLoadContext CreatePlusLoadContext(IDlc parentDlc, ICommand command, IMessagePathFactory messagePathFactory,
                                         ILoadMessageHeadline loadMessageHeadline, ILoadConnection loadConnection,
                                         IDomainServiceProcessState domainServiceProcessState, ILoadData loadData);
    }
}
