/*
 * Hands command code the services it depends on. Most of them are looked up from an
 * IWorkingContext, the folder service from an online controller target, and the browsable
 * converter needs no argument. The parameter names mark each context as offline or online, but
 * every one is typed IWorkingContext, so nothing in the signatures stops a caller from passing the
 * wrong kind.
 */
using Siemens.Automation.Basics;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Lang.Documents.DocumentService.Core.Internal.DocumentModel;
using Siemens.Welrator.Lang.Online.DomainModel;
using System;

namespace Siemens.Welrator.Lang.Online.RequiredServices;

/// <summary>
/// service providing interfaces necessary to implement commands
/// </summary>
internal interface IRequiredServiceProvider
{
    IBlockInfoProvider GetBlockInfoProvider(IWorkingContext workingContext);
    IBlockService LoadBlockService(IWorkingContext offlineContext);
    /// <summary>
    /// The two delegates tell the compare manager how to get the ICoreObject behind an offline item
    /// and behind an online item.
    /// </summary>
    IIECPLCompareManager<TOffline, TOnline> LoadIECPLCompareManager<TOffline, TOnline>(IWorkingContext workingContext, Func<TOffline, ICoreObject> getOfflineCoreObject, Func<TOnline, ICoreObject> getOnlineCoreObject);
    IOnlineService LoadOnlineService(IWorkingContext onlineContext);
    IOfflineService LoadOfflineService(IWorkingContext offlineContext);
    IOnlineTargetOnlineStateService LoadOnlineTargetOnlineStateService(IWorkingContext onlineContext);
    IOfflineOnlineMatchService LoadOfflineOnlineMatchService(IWorkingContext onlineContext);
    IConnectivityFactory GetConnectivityFactory(IWorkingContext onlineContext);
    IBrowsableConverter GetBrowsableConverter();
    IFolderService LoadFolderService(ISwControllerTarget onlineTarget);
}
