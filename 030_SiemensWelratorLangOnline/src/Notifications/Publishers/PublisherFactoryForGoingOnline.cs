/*
 * Builds the publishers that move changes of a controller target pair into notification brokers
 * fetched for the online target. Each Create method gets an observer, connection or browser from
 * the injected factories and looks up the broker for its notification type. It returns the
 * publisher as an IDisposable, which the caller owns and disposes to stop publishing. Every method
 * except the online-state one takes an IPublishSwitch and passes it on to the publisher. The
 * content change method picks a Plus or Classic publisher from the online target's runtime type.
 */
using System;
using Siemens.Welrator.Lang.Documents.DOLInternal.DocumentService;
using Siemens.Welrator.Lang.Online.DomainModel;
using Siemens.Welrator.Lang.Online.Notifications.NotificationTypes;
using Siemens.Welrator.Lang.Online.RequiredServices;

namespace Siemens.Welrator.Lang.Online.Notifications.Publishers
{
  internal class PublisherFactoryForGoingOnline : IPublisherFactoryForGoingOnline
  {
    private readonly IModelChangeObserverFactory m_modelObserverFactory;
    private readonly IOnlineTargetOnlineStateService m_onlineStateService;
    private readonly IConnectivityFactory m_connectivityFactory;
    private readonly IOnlineNotificationBrokerService m_notificationBrokerService;

    /// <summary>
    /// All four dependencies are required. A null one throws ArgumentNullException before any field
    /// is set.
    /// </summary>
    public PublisherFactoryForGoingOnline(IModelChangeObserverFactory modelObserverFactory,
                                          IOnlineTargetOnlineStateService onlineStateService,
                                          IConnectivityFactory connectivityFactory,
                                          IOnlineNotificationBrokerService notificationBrokerService)
    {
      if (modelObserverFactory == null)
        throw new ArgumentNullException("modelObserverFactory");

      if (onlineStateService == null)
        throw new ArgumentNullException("onlineStateService");

      if (connectivityFactory == null)
        throw new ArgumentNullException("connectivityFactory");

      if (notificationBrokerService == null)
        throw new ArgumentNullException("notificationBrokerService");

      m_modelObserverFactory = modelObserverFactory;
      m_onlineStateService = onlineStateService;
      m_connectivityFactory = connectivityFactory;
      m_notificationBrokerService = notificationBrokerService;
    }

    /// <summary>
    /// Changes are observed on the offline target but published to the broker fetched for the
    /// online target. This broker is handed to the publisher directly.
    /// </summary>
    public IDisposable CreateSwBlockChangePublisher(ISwControllerTarget offlineTarget,
                                                    ISwControllerTarget onlineTarget,
                                                    IPublishSwitch publishSwitch)
    {
      IOfflineSwBlockChangeObserver offlineObserver = m_modelObserverFactory.GetOfflineSwBlockChangeObserver(offlineTarget);
      INotificationBroker<OfflineBlockChangeNotification> notificationBroker = m_notificationBrokerService.GetNotificationBroker<OfflineBlockChangeNotification>(onlineTarget);

      return new OfflineSwBlockChangePublisher(offlineObserver,
                                               publishSwitch,
                                               notificationBroker);
    }

    /// <summary>
    /// Unlike the block change publisher, the generic OfflineModelChangePublisher gets a callback
    /// instead of the broker. The lambda captures the broker and wraps each reported block sequence
    /// in an OfflineFingerprintChangeNotification.
    /// </summary>
    public IDisposable CreateFingerprintChangePublisher(ISwControllerTarget offlineTarget,
                                                        ISwControllerTarget onlineTarget,
                                                        IPublishSwitch publishSwitch)
    {
      IOfflineModelChangeObserver<ISoftwareBlock> offlineObserver = m_modelObserverFactory.GetFingerprintChangeObserver(offlineTarget);
      INotificationBroker<OfflineFingerprintChangeNotification> notificationBroker = m_notificationBrokerService.GetNotificationBroker<OfflineFingerprintChangeNotification>(onlineTarget);

      return new OfflineModelChangePublisher<ISoftwareBlock>(offlineObserver,
                                                             publishSwitch,
                                                             changedBlocks => notificationBroker.Notify(new OfflineFingerprintChangeNotification(changedBlocks))
                                                             );
    }

    /// <summary>
    /// Same pattern as the fingerprint publisher, but over SplDocument items from the document
    /// fingerprint observer and with document notifications.
    /// </summary>
    public IDisposable CreateDocumentFingerprintChangePublisher(ISwControllerTarget offlineTarget,
                                                                ISwControllerTarget onlineTarget,
                                                                IPublishSwitch publishSwitch)
    {
      IOfflineModelChangeObserver<SplDocument> offlineObserver = m_modelObserverFactory.GetDocumentFingerprintChangeObserver(offlineTarget);
      INotificationBroker<OfflineDocumentFingerprintChangeNotification> notificationBroker = m_notificationBrokerService.GetNotificationBroker<OfflineDocumentFingerprintChangeNotification>(onlineTarget);

      return new OfflineModelChangePublisher<SplDocument>(offlineObserver,
                                                          publishSwitch,
                                                          documents => notificationBroker.Notify(new OfflineDocumentFingerprintChangeNotification(documents))
                                                          );
    }

    /// <summary>
    /// Uses the same generic publisher as the fingerprint case, so only the observer and the
    /// notification type built by the callback differ.
    /// </summary>
    public IDisposable CreateOBEventChangePublisher(ISwControllerTarget offlineTarget,
                                                    ISwControllerTarget onlineTarget,
                                                    IPublishSwitch publishSwitch)
    {
      IOfflineModelChangeObserver<ISoftwareBlock> offlineObserver = m_modelObserverFactory.GetOBEventChangeObserver(offlineTarget);
      INotificationBroker<OfflineOBEventChangeNotification> notificationBroker = m_notificationBrokerService.GetNotificationBroker<OfflineOBEventChangeNotification>(onlineTarget);

      return new OfflineModelChangePublisher<ISoftwareBlock>(offlineObserver,
                                                             publishSwitch,
                                                             changedBlocks => notificationBroker.Notify(new OfflineOBEventChangeNotification(changedBlocks))
                                                             );
    }

    /// <summary>
    /// Tag changes go through a dedicated publisher that receives the broker itself, like the block
    /// change publisher.
    /// </summary>
    public IDisposable CreateTagModifiedPublisher(ISwControllerTarget offlineTarget,
                                                  ISwControllerTarget onlineTarget,
                                                  IPublishSwitch publishSwitch)
    {
      IOfflineTargetTagObserver offlineObserver = m_modelObserverFactory.GetOfflineTargetTagObserver(offlineTarget);
      INotificationBroker<OfflineTagsModifiedNotification> notficationBroker = m_notificationBrokerService.GetNotificationBroker<OfflineTagsModifiedNotification>(onlineTarget);

      return new OfflineTagsModifiedPublisher(offlineObserver,
                                              publishSwitch,
                                              notficationBroker);
    }

    /// <summary>
    /// Needs no offline target or switch, because it reports the online target's state changes from
    /// the injected state service whatever the current state is.
    /// </summary>
    public IDisposable CreateOnlineTargetOnlineStatePublisher(ISwControllerTarget onlineTarget)
    {
      INotificationBroker<OnlineTargetOnlineStateNotification> notificationBroker = m_notificationBrokerService.GetNotificationBroker<OnlineTargetOnlineStateNotification>(onlineTarget);
      return new OnlineTargetOnlineStatePublisher(onlineTarget,
                                                m_onlineStateService,
                                                notificationBroker);
    }

    /// <summary>
    /// Dispatches on the online target's runtime type. A Plus target is used on its own. A Classic
    /// target also requires a Classic offline target, because the classic publisher and its blocks
    /// browser are built from the offline target. Any other combination throws ArgumentException.
    /// </summary>
    public IDisposable CreateOnlineTargetContentChangePublisher(ISwControllerTarget offlineTarget,
                                                                ISwControllerTarget onlineTarget,
                                                                IPublishSwitch publishSwitch)
    {
      // Plus is tested first, so a target that implements both interfaces takes the Plus path.
      if (onlineTarget is ISwControllerPlusTarget)
        return CreateOnlinePlusTargetContentChangePublisher((ISwControllerPlusTarget)onlineTarget, publishSwitch);
      else if (onlineTarget is ISwControllerClassicTarget)
      {
        // No online to offline association for classic devices. Offline must be a classic device!
        if (!(offlineTarget is ISwControllerClassicTarget))
          throw new ArgumentException("Unexpected offline controller target type : " + offlineTarget.GetType().Name, "offlineTarget");

        return CreateOnlineClassicTargetContentChangePublisher((ISwControllerClassicTarget)offlineTarget, (ISwControllerClassicTarget)onlineTarget, publishSwitch);
      }

      // Reached only when the online target is neither a Plus nor a Classic target.
      throw new ArgumentException("Unknown online controller target type : " + onlineTarget.GetType().Name, "onlineTarget");
    }


    /// <summary>
    /// The Plus publisher gets the connection service loaded from the connectivity factory and the
    /// online access for this target, along with the switch and the broker.
    /// </summary>
    private IDisposable CreateOnlinePlusTargetContentChangePublisher(ISwControllerPlusTarget onlineTarget, IPublishSwitch publishSwitch)
    {
      INotificationBroker<OnlineContentChangeNotification> notificationBroker = m_notificationBrokerService.GetNotificationBroker<OnlineContentChangeNotification>(onlineTarget);
      IConnectionService connectionService = m_connectivityFactory.LoadConnectionService();
      IOnlineTargetAccess onlineTargetAccess = m_connectivityFactory.GetOnlineTargetAccess(onlineTarget);

      return new OnlinePlusTargetContentChangePublisher(onlineTarget,
                                                      onlineTargetAccess,
                                                      connectionService,
                                                      publishSwitch,
                                                      notificationBroker);
    }

    /// <summary>
    /// The Classic publisher works from a blocks browser loaded for the offline target, while its
    /// broker is still the one fetched for the online target.
    /// </summary>
    private IDisposable CreateOnlineClassicTargetContentChangePublisher(ISwControllerClassicTarget offlineTarget, ISwControllerClassicTarget onlineTarget, IPublishSwitch publishSwitch)
    {
      INotificationBroker<OnlineContentChangeNotification> notificationBroker = m_notificationBrokerService.GetNotificationBroker<OnlineContentChangeNotification>(onlineTarget);
      IClassicProgramBlocksBrowser classicBlocksBowser = m_connectivityFactory.LoadClassicProgramBlocksBrowser(offlineTarget);

      return new OnlineClassicTargetContentChangePublisher(offlineTarget,
                                                         classicBlocksBowser,
                                                         publishSwitch,
                                                         notificationBroker);
    }
  }
}
