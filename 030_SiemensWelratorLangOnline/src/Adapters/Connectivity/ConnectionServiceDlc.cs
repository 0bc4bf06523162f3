/*
 * Provides a connection service scoped to the working context as a DLC. On Attach it builds a
 * chain of connection decorators suited to the context's scope and loads the provider that checks
 * whether targets belong to this context. On PreDetach it disposes that chain. Online-project and
 * lifelist scopes get a domain-services connection wrapped in reference counting and legitimation.
 * The card-reader scope splits plus and classic targets into separate card-reader services behind
 * the same reference counting and a card-reader legitimation decorator. Every public TryConnect
 * rejects null and foreign targets before delegating, so Attach must have run first.
 */
using System;

using Siemens.Automation.Basics;
using Siemens.Automation.DomainServices;
using Siemens.Automation.DomainServices.NetConnectionsAndTraffic;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Lang.Online.Adapters.Connectivity.CardReaders;
using Siemens.Welrator.Lang.Online.Adapters.Connectivity.Sessions;
using Siemens.Welrator.Lang.Online.DomainModel;
using Siemens.Welrator.Lang.Online.RequiredServices;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.Utilities;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;
using ITargetInfoProvider = Siemens.Welrator.Lang.Online.RequiredServices.ITargetInfoProvider;
using ICardReaderService = Siemens.Automation.DomainServices.ICardReaderService;

namespace Siemens.Welrator.Lang.Online.Adapters.Connectivity
{
  [DlcServiceId("Siemens.Welrator.Lang.Online.RequiredServices.IConnectionService")]
  internal class ConnectionServiceDlc : DlcBase, RequiredServices.IConnectionService, IConnectionServiceLifelistNonVerified
  {
    private const string CardReaderServiceDlcId = "Siemens.Automation.DomainServices.CardReaderService";

    /// <summary>
    /// The outermost layer of the chain built in Attach; it stays null until Attach runs and is
    /// disposed in PreDetach when it implements IDisposable.
    /// </summary>
    private IConnectionLegitimationDecorator m_connectionService;
    /// <summary>
    /// Used only to check that a target belongs to this working context; the as cast leaves it null
    /// if the loaded DLC is not an ITargetInfoProvider.
    /// </summary>
    private ITargetInfoProvider m_targetInfoProvider;

    protected override void Attach()
    {
      base.Attach();
      m_connectionService = CreateConnectionService();
      m_targetInfoProvider = WorkingContext.DlcManager.Load("Siemens.Welrator.Lang.Online.RequiredServices.IRequiredServiceProvider") as ITargetInfoProvider;
    }

    protected override void PreDetach()
    {
      (m_connectionService as IDisposable)?.Dispose();
      base.PreDetach();
    }

    private IConnectionLegitimationDecorator CreateConnectionService()
    {
      // The scopes are checked in the order online project, lifelist, card reader, and the first
      // match decides the chain; a scope matching none throws WorkingContextException, which
      // aborts Attach.
      if (WorkingContextScope.IsOnlineProject(WorkingContext))
      {
        return CreateOnlineProjectConnectionService();
      }

      if (WorkingContextScope.IsLifeList(WorkingContext))
      {
        return CreateLifelistConnectionService();
      }

      if (WorkingContextScope.IsCardReader(WorkingContext))
      {
        return CreateCardReaderConnectionService();
      }

      throw new WorkingContextException("Unsupported working context scope : " + WorkingContext.Scope);
    }

    private IConnectionLegitimationDecorator CreateOnlineProjectConnectionService()
    {
      var connectionService = LoadConnectionService();
      var legitimationService = LoadLegitimationService();
      var feedbackContext = LoadConnectionServiceFeedbackContext();

      var connectionSurrogateFactory = new ConnectionSurrogateFactory();
      // From the inside out, ConnectionService talks to the domain connection service, the
      // ref-count decorator shares one connection per target, and the legitimation decorator
      // legitimates new connections.
      var connectionServiceLegitimationDecorator = new ConnectionServiceLegitimationDecorator(new ConnectionServiceRefCountDecorator(new ConnectionService(connectionService, feedbackContext, connectionSurrogateFactory), connectionSurrogateFactory), legitimationService, feedbackContext);
      // The factory is handed to the inner layers before the outer decorator exists, so its
      // ConnectionService can only be set after the whole chain is built.
      connectionSurrogateFactory.ConnectionService = connectionServiceLegitimationDecorator;
      return connectionServiceLegitimationDecorator;
    }

    private IConnectionLegitimationDecorator CreateLifelistConnectionService()
    {
      var connectionService = LoadConnectionService();
      var legitimationService = LoadLegitimationService();
      var feedbackContext = LoadConnectionServiceFeedbackContext();
      var connectionSurrogateFactory = new ConnectionSurrogateFactory();
      // This builds the same chain as the online-project scope; only the non-verified lifelist
      // TryConnect overload distinguishes the two, by checking the scope itself.
      var connectionServiceLegitimationDecorator = new ConnectionServiceLegitimationDecorator(new ConnectionServiceRefCountDecorator(new ConnectionService(connectionService, feedbackContext, connectionSurrogateFactory), connectionSurrogateFactory), legitimationService, feedbackContext);
      connectionSurrogateFactory.ConnectionService = connectionServiceLegitimationDecorator;
      return connectionServiceLegitimationDecorator;
    }

    private IConnectionLegitimationDecorator CreateCardReaderConnectionService()
    {
      ICardReaderService cardReaderService = WorkingContext.DlcManager.Load(CardReaderServiceDlcId) as ICardReaderService;
      Siemens.Automation.DomainServices.ILegitimationService legitimationService = LoadLegitimationService();
      IConnectionServiceFeedbackContext feedbackContext = LoadConnectionServiceFeedbackContext();

      var connectionSurrogateFactory = new ConnectionSurrogateFactory();
      var targetInfoDataProviderFactory = LoadTargetInfoDataProviderFactory();
      var targetInfoCache = LoadTargetInfoCache();

      // Plus targets get the plus card-reader service, wrapped with target-info data from the
      // loaded factory and cache, while classic targets go straight to the classic card-reader
      // service.
      var plusConnectionService = new PlusCardReaderTargetInfoProviderDecorator(new PlusCardReaderConnectionService(cardReaderService, feedbackContext, connectionSurrogateFactory), targetInfoDataProviderFactory, targetInfoCache);
      IConnectionServiceInternal classicConnectionService = new ClassicCardReaderConnectionService(cardReaderService, feedbackContext, connectionSurrogateFactory);
      // The family strategy routes each call by target type, and the reference-counting and
      // legitimation layers sit above it as in the other scopes, with the card-reader service also
      // passed to the legitimation layer.
      var connectionServiceLegitimationDecorator = new CardReaderLegitimationDecorator(new ConnectionServiceRefCountDecorator(new ConnectionServicePlcFamilyStrategy(plusConnectionService, classicConnectionService), connectionSurrogateFactory), legitimationService, feedbackContext, cardReaderService);
      connectionSurrogateFactory.ConnectionService = connectionServiceLegitimationDecorator;
      return connectionServiceLegitimationDecorator;
    }

    private ITargetInfoCache LoadTargetInfoCache()
    {
      return WorkingContext.DlcManager.Load("Siemens.Welrator.PlcLanguages.BlockLogic.TargetInfoCache") as ITargetInfoCache;
    }

    private IOnlineTargetInfoDataProviderFactory LoadTargetInfoDataProviderFactory()
    {
      return WorkingContext.DlcManager.LoadByDlcId<IOnlineTargetInfoDataProviderFactory>(DlcIds.Iecpl.BlockLogic.OnlineTargetInfoDataProviderFactory);
    }

    private Siemens.Automation.DomainServices.IConnectionService LoadConnectionService()
    {
      // Each load here uses as, so a DLC lacking the expected interface yields null; in the
      // domain-services chains the constructors then throw ArgumentNullException.
      return WorkingContext.DlcManager.Load("Siemens.Automation.DomainServices.ConnectionService") as Siemens.Automation.DomainServices.IConnectionService;
    }

    private IConnectionServiceFeedbackContext LoadConnectionServiceFeedbackContext()
    {
      return WorkingContext.DlcManager.Load("PlcLanguages.BlockLogic.Online.OnlineFeedbackContextService") as IConnectionServiceFeedbackContext;
    }

    private Siemens.Automation.DomainServices.ILegitimationService LoadLegitimationService()
    {
      return WorkingContext.DlcManager.Load("Siemens.Automation.DomainServices.LegitimationService") as Siemens.Automation.DomainServices.ILegitimationService;
    }

    private void ThrowIfTargetDoesNotBelongToWorkingContext(ISwControllerTarget target)
    {
      // This throws rather than returning a failed ConnectResult, so a foreign target is treated
      // as a caller error.
      if (!m_targetInfoProvider.BelongsToWorkingContext(WorkingContext, target))
      {
        throw new WorkingContextException("target object does not belong to this working context. Current working context scope is " + WorkingContext.Scope);
      }
    }

    ConnectResult RequiredServices.IConnectionService.TryConnect(ISwControllerTarget target, NeededProtectionLevel desiredLevel, out IConnectionSurrogate connection)
    {
      if (target == null)
      {
        throw new ArgumentNullException("target");
      }

      ThrowIfTargetDoesNotBelongToWorkingContext(target);
      // Requests neither a password prompt nor an implicitly trusted connection.
      return m_connectionService.TryConnect(target, desiredLevel, false, out connection);
    }

    ConnectResult RequiredServices.IConnectionService.TryConnect(ISwControllerTarget target, NeededProtectionLevel desiredLevel, bool requestPasswordFromUser, out IConnectionSurrogate connection)
    {
      if (target == null)
      {
        throw new ArgumentNullException("target");
      }

      ThrowIfTargetDoesNotBelongToWorkingContext(target);
      // Passes the caller's prompt choice but still disables the implicitly trusted connection.
      return m_connectionService.TryConnect(target, desiredLevel, requestPasswordFromUser, false, out connection);
    }

    ConnectResult IConnectionServiceLifelistNonVerified.TryConnect(ISwControllerTarget target, NeededProtectionLevel desiredLevel, bool requestPasswordFromUser, out IConnectionSurrogate connection)
    {
      if (target == null)
      {
        throw new ArgumentNullException("target");
      }

      ThrowIfTargetDoesNotBelongToWorkingContext(target);
      // The ownership check runs before the scope check, so a foreign target throws
      // WorkingContextException even outside the lifelist scope.
      if (WorkingContextScope.IsLifeList(WorkingContext) == false)
      {
        throw new NotSupportedException("IConnectionServiceLifelistNonVerified is available only for Lifelist working context");
      }

      // Only this overload asks for an implicitly trusted connection; the legitimation decorator
      // may retry without it on one particular legitimation error.
      return m_connectionService.TryConnect(target, desiredLevel, requestPasswordFromUser, true, out connection);
    }
  }
}
