using System;
using Siemens.Automation.DomainServices;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.OMSPlus.Managed;
using Siemens.Welrator.Lang.Online.DomainModel;
using Siemens.Welrator.Lang.Online.RequiredServices;

namespace Siemens.Welrator.Lang.Online.Adapters.Connectivity.CardReaders
{
  using Siemens.Automation.DomainServices;
  using Siemens.Automation.ObjectFrame;
  using Siemens.Automation.OMSPlus.Managed;
  using Siemens.Welrator.Lang.Online.DomainModel;
  using Siemens.Welrator.Lang.Online.RequiredServices;

  /// <summary>
  /// This class is case the connection to a cardreader.
  /// Handles Connection requests targeted to a <see cref="ISwControllerPlusTarget"/>, which has internally an Cardreader as PLC.
  /// </summary>
  /// <remarks>
  /// This will be one of the implementations of <see cref="IConnectionServiceInternal"/> potentially hidden behind a decorator for legitimation.
  /// </remarks>
  internal class PlusCardReaderConnectionService : IConnectionServiceInternal
  {
    private readonly Siemens.Automation.DomainServices.ICardReaderService m_cardReaderService;
    private readonly IConnectionServiceFeedbackContext m_feedbackContext;
    private readonly IPlusCardReaderConnectionSurrogateFactory m_connectionSurrogateFactory;

    /// <summary>
    /// Creates a new instance of the  <see cref="PlusCardReaderConnectionService"/> class.
    /// </summary>
    /// <param name="cardReaderService">An instance of the AklaEci.</param>
    /// <param name="feedbackContext">The message handling of the IConnectionService. Via this an connection error can be feedback to the requestor and optionally to the end-user.</param>
    /// <param name="connectionSurrogateFactory">A factory to create an connection surrogate, hich can be used in further connection request instead of the target itself.</param>
    /// <exception cref="ArgumentNullException"></exception>
    public PlusCardReaderConnectionService(
      Siemens.Automation.DomainServices.ICardReaderService cardReaderService,
      IConnectionServiceFeedbackContext feedbackContext,
      IPlusCardReaderConnectionSurrogateFactory connectionSurrogateFactory)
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
      // Only CardReaderSlotOpenException is caught in Connect; any other failure from GetSession
      // reaches the caller of TryConnect.
      ClientSession session = Connect(target);

      if (session != null)
      {
        // The surrogate owns the session from here on; disposing it routes back to Close, which
        // closes the session.
        connectionSurrogate = m_connectionSurrogateFactory.Create(target, session);
        return ConnectResult.Success;
      }

      // A failed attempt still returns a result built from OnlineErrorState.None, so callers must
      // check the surrogate for null.
      connectionSurrogate = null;
      return new ConnectResult(OnlineErrorState.None);
    }

    /// <inheritdoc cref="IConnectionService.Close"/>
    public void Close(IConnectionSurrogate connectionSurrogate)
    {
      // Only surrogates created by this service carry a ClientSession; any other surrogate type,
      // or null, is rejected with an ArgumentException.
      if (!(connectionSurrogate is IPlusCardReaderConnectionSurrogate))
      {
        throw new ArgumentException("connectionSurrogate is not type of IPlusCardReaderConnectionSurrogate");
      }
      IPlusCardReaderConnectionSurrogate plusCardReaderConnection = (IPlusCardReaderConnectionSurrogate)connectionSurrogate;

      CloseSession(plusCardReaderConnection.ClientSession);
    }

    /// <summary>
    /// Closes the passed client session.
    /// </summary>
    /// <param name="clientSession">The client session object.</param>
    private void CloseSession(ClientSession clientSession)
    {
      m_cardReaderService.CloseSession(clientSession);
    }

    /// <summary>
    /// Trys to connect to the cardreader target specified, by opening the drive via the EciProvider class.
    /// </summary>
    /// <returns>The connection.</returns>
    private ClientSession Connect(ISwControllerTarget target)
    {
      ClientSession session = null;

      try
      {
        ICoreObject cardReaderObject = ((ICoreObjectConvertible)target).ToCoreObject();
        // Unlike the classic drive, the session is not pinged, so any non-null session is taken as
        // connected.
        session = m_cardReaderService.GetSession(cardReaderObject);
      }
      catch (CardReaderSlotOpenException e)
      {
        m_feedbackContext.LogCardReaderOpenFailure(e);
      }

      return session;
    }

    /// <inheritdoc cref="IDisposable.Dispose"/>
    public void Dispose()
    {
    }
  }
}
