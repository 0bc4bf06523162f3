using System;
using Siemens.Automation.DomainServices;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.OnlineAccess.OnlineInterface;
using Siemens.Welrator.Lang.Online.DomainModel;
using Siemens.Welrator.Lang.Online.RequiredServices;

namespace Siemens.Welrator.Lang.Online.Adapters.Connectivity.CardReaders
{
  using Siemens.Automation.DomainServices;
  using Siemens.Automation.ObjectFrame;
  using Siemens.Automation.OnlineAccess.OnlineInterface;
  using Siemens.Welrator.Lang.Online.DomainModel;
  using Siemens.Welrator.Lang.Online.RequiredServices;

  /// <summary>
  /// This class is case the connection to a cardreader.
  /// Handles Connection requests targeted to a <see cref="ISwControllerClassicTarget"/>, which has internally an Cardreader as PLC.
  /// </summary>
  /// <remarks>
  /// This will be one of the implementations of <see cref="IConnectionServiceInternal"/> potentially hidden behind a decorator for legitimation.
  /// </remarks>
  internal class ClassicCardReaderConnectionService : IConnectionServiceInternal
  {
    private readonly Siemens.Automation.DomainServices.ICardReaderService m_cardReaderService;
    private readonly IConnectionServiceFeedbackContext m_feedbackContext;
    private readonly IClassicCardReaderConnectionSurrogateFactory m_connectionSurrogateFactory;

    /// <summary>
    /// Creates a new instance of the  <see cref="ClassicCardReaderConnectionService"/> class.
    /// </summary>
    /// <param name="cardReaderService">An instance of the AklaEci.</param>
    /// <param name="feedbackContext">The message handling of the IConnectionService. Via this an connection error can be feedback to the requestor and optionally to the end-user.</param>
    /// <param name="connectionSurrogateFactory">A factory to create an connection surrogate, hich can be used in further connection request instead of the target itself.</param>
    /// <exception cref="ArgumentNullException"></exception>
    public ClassicCardReaderConnectionService(Siemens.Automation.DomainServices.ICardReaderService cardReaderService, IConnectionServiceFeedbackContext feedbackContext, IClassicCardReaderConnectionSurrogateFactory connectionSurrogateFactory)
    {
      if (cardReaderService == null)
      {
        throw new ArgumentNullException("cardReaderService");
      }

      if (feedbackContext == null)
      {
        throw new ArgumentNullException("feedbackContext");
      }

      if (connectionSurrogateFactory == null)
      {
        throw new ArgumentNullException("connectionSurrogateFactory");
      }

      m_cardReaderService = cardReaderService;
      m_feedbackContext = feedbackContext;
      m_connectionSurrogateFactory = connectionSurrogateFactory;
    }

    /// <inheritdoc cref="IConnectionService.TryConnect"/>
    public ConnectResult TryConnect(ISwControllerTarget target, bool useImplicitlyTrustedConnection, out IConnectionSurrogate connectionSurrogate)
    {
      // Failures inside Connect are logged there and come back as null, so TryConnect itself never
      // throws for a slot that cannot be opened or a reader that is not active.
      IEpromS7BlocksDrive realObject = Connect(target);

      if (realObject != null)
      {
        // The surrogate owns the opened drive from here on; disposing it routes back to Close,
        // which closes the drive.
        connectionSurrogate = m_connectionSurrogateFactory.Create(target, realObject);
        return ConnectResult.Success;
      }

      // A failed attempt still returns a result built from OnlineErrorState.None, so callers must
      // check the surrogate for null rather than rely on an error state.
      connectionSurrogate = null;
      return new ConnectResult(OnlineErrorState.None);
    }

    /// <inheritdoc cref="IConnectionService.Close"/>
    public void Close(IConnectionSurrogate connectionSurrogate)
    {
      // Only surrogates created by this service carry an Eprom drive; any other surrogate type, or
      // null, is rejected with an ArgumentException.
      if (!(connectionSurrogate is IClassicCardReaderConnectionSurrogate))
      {
        throw new ArgumentException("connectionSurrogate is not type of IClassicCardReaderConnectionSurrogate");
      }
      IClassicCardReaderConnectionSurrogate classicCardReaderConnection = (IClassicCardReaderConnectionSurrogate)connectionSurrogate;

      CloseDrive(classicCardReaderConnection.EpromS7BlockDrive);
    }

    /// <summary>
    /// Closes the passed drive of the Eci.
    /// </summary>
    /// <param name="epromS7BlockDrive">The connection object.</param>
    private void CloseDrive(IEpromS7BlocksDrive epromS7BlockDrive)
    {
      m_cardReaderService.CloseDrive(epromS7BlockDrive);
    }

    /// <summary>
    /// Trys to connect to the cardreader target specified, by opening the drive via the EciProvider class.
    /// </summary>
    /// <returns>The connection.</returns>
    private IEpromS7BlocksDrive Connect(ISwControllerTarget target)
    {
      IEpromS7BlocksDrive obj = null;

      try
      {
        // The target must also implement ICoreObjectConvertible; otherwise this cast throws
        // InvalidCastException, which neither catch block handles.
        ICoreObject cardReaderObject = ((ICoreObjectConvertible)target).ToCoreObject();
        obj = m_cardReaderService.GetDrive(cardReaderObject);
      }
      catch (CardReaderSlotOpenException e)
      {
        m_feedbackContext.LogCardReaderOpenFailure(e);
      }
      catch (CardReaderNotActiveException)
      {
        m_feedbackContext.LogConnectionRejected();
      }
      // A drive that opens but answers Ping with anything other than 0 is closed again at once, so
      // a half-open drive is never handed out.
      if (obj != null && obj.Ping() != 0)
      {
        m_cardReaderService.CloseDrive(obj);
        obj = null;
      }
      return obj;
    }

    /// <inheritdoc cref="IDisposable.Dispose"/>
    public void Dispose()
    {
    }
  }
}
