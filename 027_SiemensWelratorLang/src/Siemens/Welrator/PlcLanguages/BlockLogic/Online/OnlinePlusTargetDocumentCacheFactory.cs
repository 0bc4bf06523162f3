/*
 * Builds a document cache for an online controller target. Create first asks the controller target
 * factory for a switched online target and gives up with null if that fails. It then builds a
 * static cache of unmatched online documents. If no offline target corresponds to the online one,
 * that cache is returned as is. Otherwise the static cache is wrapped in a dynamic cache. The
 * wrapper matches online documents against offline ones through a match service from
 * CreateMatchService, reads the online state on demand and is wired to notification and command
 * services. A DlcManagerInitException during this setup produces null instead of an exception.
 */
namespace Siemens.Welrator.PlcLanguages.BlockLogic.Online
{
  using System;
  using Siemens.Automation.Basics;
  using Siemens.Automation.DomainModel;
  using Siemens.Automation.DomainServices;
  using Siemens.Automation.ObjectFrame;
  using Siemens.Welrator.Common.Toolbox;
  using Siemens.Welrator.Lang.CrossReference.ROR;
  using Siemens.Welrator.Lang.CrossReference.ROR.Online;
  using Siemens.Welrator.Lang.Documents.DocumentService;
  using Siemens.Welrator.Lang.Documents.DOLInternal.DocumentService;
  using Siemens.Welrator.Lang.Documents.DOLInternal.TIA.DocumentService;
  using Siemens.Welrator.Lang.Documents.DOLInternal.TIA.DocumentService.Handles;
  using Siemens.Welrator.Lang.Documents.DOLInternal.TIA.DocumentService.Scope;
  using Siemens.Welrator.Lang.Interfaces.ROR.Plus;
  using Siemens.Welrator.Lang.Load.DOL.Online.Plus;
  using Siemens.Welrator.Lang.Online.Adapters;
  using Siemens.Welrator.Lang.Online.FunctionFieldAccess;
  using Siemens.Welrator.Lang.Online.Matching;
  using Siemens.Welrator.Lang.Online.Notifications;
  using Siemens.Welrator.Lang.Online.Notifications.NotificationTypes;
  using Siemens.Welrator.Lang.Online.RequiredServices;
  using Siemens.Welrator.PlcLanguages.Base;
  using Siemens.Welrator.PlcLanguages.BlockLogic.BlockCompare;
  using Siemens.Welrator.PlcLanguages.Online;

  internal class OnlinePlusTargetDocumentCacheFactory : IOnlinePlusTargetDocumentCacheFactory
  {
    #region Fields

    private readonly ISwControllerTargetFactory m_SwControllerTargetFactory;
    private readonly IMatchServiceFactory m_MatchServiceFactory;

    #endregion

    #region Ctors

    /// <summary>
    /// Initializes a new instance of the <see cref="OnlinePlusTargetDocumentCacheFactory"/> class.
    /// </summary>
    /// <param name="swControllerTargetFactory">Controller target factory</param>
    /// <param name="matchServiceFactory">Match service factory</param>
    /// <exception cref="ArgumentNullException">
    /// One of the given arguments are null.
    /// </exception>
    public OnlinePlusTargetDocumentCacheFactory(
      ISwControllerTargetFactory swControllerTargetFactory,
      IMatchServiceFactory matchServiceFactory)
    {
      this.m_SwControllerTargetFactory = swControllerTargetFactory ?? throw new ArgumentNullException(nameof(swControllerTargetFactory));
      this.m_MatchServiceFactory = matchServiceFactory ?? throw new ArgumentNullException(nameof(matchServiceFactory));
    }

    #endregion Ctors

    #region Public Methods

    /// <summary>
    /// Callers must handle a null result, which comes back when no switched online target can be
    /// created or when resolver setup throws DlcManagerInitException; a null core object throws
    /// ArgumentNullException instead.
    /// </summary>
    public IOnlinePlusTargetDocumentCache Create(ICoreObject onlineTargetCoreObj)
    {
      if (onlineTargetCoreObj == null)
      {
        throw new ArgumentNullException(nameof(onlineTargetCoreObj));
      }

      if (!this.m_SwControllerTargetFactory.TryCreateOnlineTarget(
          onlineTargetCoreObj,
          out var switchedOnlineTarget))
      {
        return null;
      }

      try
      {
        var onlineDlcResolver = onlineTargetCoreObj.GetWorkingContext().DlcResolver;

        // The online document service is passed on as a factory delegate. Each invocation builds a
        // new service from the online resolver. The static cache and the online matching set
        // therefore create it when they need it, not here.
        var createOnlineDocService = new Func<ISplDocumentService>(
          () => CreateDocumentService(onlineTargetCoreObj, onlineDlcResolver));

        var onlineDocumentHandleService = onlineDlcResolver.Get<ISplDocumentHandleService>();

        var onlineCache = new OnlinePlusTargetUnmatchedDocumentStaticCache(
          createOnlineDocService,
          onlineDocumentHandleService,
          DocumentUtilities.Instance);

        var onlineService = onlineDlcResolver.Get<ISplOnlineService>();

        var offlineTargetCoreObj = onlineService.FindOfflineTarget(onlineTargetCoreObj);

        // Construct a dynamic cache without matching support
        // if there is no corresponding offline target available.
        if (offlineTargetCoreObj == null)
        {
          return onlineCache;
        }

        // The offline side uses its own working context, so its services come from the offline
        // target's resolver and not the online one.
        var offlineDlcResolver = offlineTargetCoreObj.GetWorkingContext().DlcResolver;

        // Unlike the online service, the offline service is created once here. The same instance
        // feeds the matching set and supplies the notifications the dynamic cache subscribes to.
        var createSplDocService = CreateDocumentService(offlineTargetCoreObj, offlineDlcResolver);

        var splDocHandleService = offlineDlcResolver.Get<ISplDocumentHandleService>();

        var matchService = this.CreateMatchService(
          onlineDlcResolver,
          createOnlineDocService,
          onlineDocumentHandleService,
          onlineService,
          createSplDocService,
          splDocHandleService);

        var notificationBrokerService = onlineDlcResolver.Get<IOnlineNotificationBrokerService>();

        // The online state is handed over as a lambda, so the dynamic cache queries the online
        // service each time it needs the state rather than holding a value captured at
        // construction.
        var dynamicOnlineCache = new OnlinePlusTargetMatchedDocumentDynamicCache(
          onlineCache,
          () => onlineService.GetOnlineState(onlineTargetCoreObj, true),
          createSplDocService.Notifications,
          matchService,
          onlineDlcResolver.Get<IOnlineNotificationRegistryService>(),
          notificationBrokerService.GetNotificationBroker<OnlineContentUpdatedNotification>(switchedOnlineTarget),
          onlineDlcResolver.Get<IOnlineCommandInvoke>(),
          switchedOnlineTarget);

        return dynamicOnlineCache;
      }
      catch (DlcManagerInitException)
      { }

      // Reached only after DlcManagerInitException; any other exception from the setup propagates
      // to the caller.
      return null;
    }

    /// <summary>
    /// The factory is resolved from the resolver passed in, and the new service is scoped to all
    /// units in that one target. Online and offline services therefore each see only their own
    /// target's documents.
    /// </summary>
    private static ISplDocumentService CreateDocumentService(ICoreObject targetCoreObj, IResolver dlcResolver)
    {
      return dlcResolver
          .Get<ISplDocumentServiceTiaFactory>()
          .Create(SplDocumentScope.AllUnitsInTarget(targetCoreObj, (SplDocumentType)1));
    }

    /// <summary>
    /// The offline documents form the old set and the online documents the new set. The compare
    /// manager resolves document handles by id, each through the handle service of its own side.
    /// </summary>
    private IMatchService<SplDocument, SplDocument> CreateMatchService(
      IResolver onlineDlcResolver,
      Func<ISplDocumentService> onlineDocumentService,
      ISplDocumentHandleService onlineDocumentHandleService,
      ISplOnlineService splOnlineService,
      ISplDocumentService offlineDocumentService,
      ISplDocumentHandleService offlineDocumentHandleService)
    {
      //// Performant result comparer handling:
      //// It's particularly important to reuse the result.
      //// Performing resourceintensive compare tasks (e.g. RecursiveCompare) more than necessary
      //// would result in unacceptably long times for the compare overview of an online topic.
      var ecompareManager = new IECPLCompareManager<SplDocument, SplDocument>(
        onlineDlcResolver.Get<IIECPLOptimizedCompareManager>(),
        offlineDoc =>
        {
          return offlineDocumentHandleService.TryGetDocumentHandle(offlineDoc.Id);
        },
        onlineDoc => { return onlineDocumentHandleService.TryGetDocumentHandle(onlineDoc.Id); });

      // The offline service is wrapped in a lambda returning the existing instance. Both matching
      // sets thus take a delegate, while only the online one creates a fresh service per call.
      var resultService = this.m_MatchServiceFactory.CreateMatchService(
        new MatchingDocumentSet(() => offlineDocumentService), //// oldSet
        new MatchingDocumentSet(onlineDocumentService), //// newset
        new SplDocumentHashProvider(), //// hash
        new SplDocumentMatchRule(), //// matcher
        new SplDocumentLinkService(splOnlineService, onlineDocumentHandleService, offlineDocumentHandleService),
        ecompareManager);

      return resultService;
    }
    #endregion
  }
}
