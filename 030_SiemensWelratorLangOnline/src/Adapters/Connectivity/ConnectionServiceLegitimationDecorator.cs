/*
 * Connects through an inner connection service, then legitimates the new connection at the
 * requested protection level. The surrogate is disposed whenever legitimation fails or throws. A
 * refused legitimation, or an online error other than a legitimation error, is logged and reported
 * as UserAbort. For an implicitly trusted connection, one specific LegitimationException makes
 * TryConnect start over once without implicit trust. Classic targets that ask only for
 * communication access skip legitimation.
 */
using System;

using Siemens.Automation.CommonServices;
using Siemens.Automation.DomainServices;
using Siemens.Automation.OnlineAccess.OnlineInterface;
using Siemens.Welrator.Lang.Online.DomainModel;
using Siemens.Welrator.Lang.Online.RequiredServices;

namespace Siemens.Welrator.Lang.Online.Adapters.Connectivity
{
  internal class ConnectionServiceLegitimationDecorator : IConnectionLegitimationDecorator, IConnectionServiceInternal, IDisposable
  {
    private readonly IConnectionServiceInternal m_connectionService;
    private readonly ILegitimationService m_realLegitimationService;
    private readonly IConnectionServiceFeedbackContext m_feedbackContext;

    public ConnectionServiceLegitimationDecorator(IConnectionServiceInternal connectionService, ILegitimationService realLegitimationService, IConnectionServiceFeedbackContext feedbackContext)
    {
      if (connectionService == null)
      {
        throw new ArgumentNullException("connectionService");
      }

      if (realLegitimationService == null)
      {
        throw new ArgumentNullException("realLegitimationService");
      }

      if (feedbackContext == null)
      {
        throw new ArgumentNullException("feedbackContext");
      }

      m_connectionService = connectionService;
      m_realLegitimationService = realLegitimationService;
      m_feedbackContext = feedbackContext;
    }

    public ConnectResult TryConnect(ISwControllerTarget target, NeededProtectionLevel desiredLevel, bool implicitlyTrustedConnection, out IConnectionSurrogate connectionSurrogate)
    {
      // This overload never prompts the user for a password.
      return TryConnect(target, desiredLevel, false, implicitlyTrustedConnection, out connectionSurrogate);
    }

    public ConnectResult TryConnect(ISwControllerTarget target, NeededProtectionLevel desiredLevel, bool requestPasswordFromUser, bool implicitlyTrustedConnection, out IConnectionSurrogate connectionSurrogate)
    {
      ConnectResult connectResult = null;
      connectionSurrogate = null;

      try
      {
        connectResult = TryConnectInternal(target, desiredLevel, requestPasswordFromUser, implicitlyTrustedConnection, out connectionSurrogate);
      }
      catch (LegitimationException le) when (implicitlyTrustedConnection && le.ErrorCode == 104 && le.ErrorServiceID == 123)
      {
        // Only a LegitimationException with these error and service codes, and only when implicit
        // trust was requested, leads to a retry. The second attempt passes false, so it cannot
        // repeat, and any exception it raises propagates.
        connectionSurrogate?.Dispose();
        connectionSurrogate = null;
        connectResult = TryConnectInternal(target, desiredLevel, requestPasswordFromUser, false, out connectionSurrogate);
      }

      return connectResult;
    }

    private ConnectResult TryConnectInternal(ISwControllerTarget target, NeededProtectionLevel desiredLevel, bool requestPasswordFromUser, bool implicitlyTrustedConnection, out IConnectionSurrogate connectionSurrogate)
    {
      // Legitimation runs only after a successful connect; a failed connect result is returned
      // unchanged, together with whatever surrogate the inner service set.
      ConnectResult connectResult = m_connectionService.TryConnect(target, implicitlyTrustedConnection, out connectionSurrogate);
      if (connectResult.IsSuccess)
      {
        ConnectResult legitimate;
        try
        {
          legitimate = Legitimate(target, connectionSurrogate, desiredLevel, requestPasswordFromUser);
        }
        catch
        {
          // Any exception from legitimation disposes the freshly connected surrogate before
          // rethrowing, so the caller never receives it and the retry in TryConnect starts from
          // scratch.
          connectionSurrogate.Dispose();
          connectionSurrogate = null;
          throw;
        }

        if (!legitimate.IsSuccess)
        {
          // A refused legitimation returns the legitimation result, not the connect result, with
          // the surrogate disposed and set to null.
          connectionSurrogate.Dispose();
          connectionSurrogate = null;
          return legitimate;
        }
      }

      return connectResult;
    }

    private ConnectResult Legitimate(ISwControllerTarget target, IConnectionSurrogate connectionSurrogate, NeededProtectionLevel desiredLevel, bool requestPasswordFromUser)
    {
      // Classic targets at ComAccess are accepted without contacting the legitimation service.
      if ((target is ISwControllerClassicTarget) && (desiredLevel == NeededProtectionLevel.ComAccess))
      {
        return ConnectResult.Success;
      }

      if (connectionSurrogate is IPeConnectionSurrogate)
      {
        IConnection connection = ((IPeConnectionSurrogate)connectionSurrogate).Connection;
        return Legitimate(connection, desiredLevel, requestPasswordFromUser);
      }

      // Only surrogates carrying a PE connection can be legitimated; this ArgumentException makes
      // TryConnectInternal dispose the surrogate and rethrow.
      throw new ArgumentException("Unknown connection surrogate type : " + connectionSurrogate.GetType().Name, "connectionSurrogate");
    }

    private ConnectResult Legitimate(IConnection connection, NeededProtectionLevel desiredLevel, bool requestPasswordFromUser)
    {
      try
      {
        if (!m_realLegitimationService.Legitimate(connection, desiredLevel, requestPasswordFromUser))
        {
          IMessageCell messageCell = m_feedbackContext.LogLegitimationFailure();
          return new ConnectResult(OnlineErrorState.UserAbort, messageCell);
        }

        return ConnectResult.Success;
      }
      catch (OnlineException oe) when (!(oe is LegitimationException))
      {
        // The filter lets LegitimationException through to the retry handling in TryConnect, while
        // any other OnlineException is reported like a refusal.
        IMessageCell messageCell = m_feedbackContext.LogLegitimationFailure();
        return new ConnectResult(OnlineErrorState.UserAbort, messageCell);
      }
    }

    public ConnectResult TryConnect(ISwControllerTarget target, bool useImplicitlyTrustedConnection, out IConnectionSurrogate connection)
    {
      // When used as an IConnectionServiceInternal, the decorator legitimates at ComAccess without
      // a password prompt.
      return TryConnect(target, NeededProtectionLevel.ComAccess, useImplicitlyTrustedConnection, out connection);
    }

    public void Close(IConnectionSurrogate connectionSurrogate)
    {
      // Closing is passed straight to the inner service, with no legitimation step.
      m_connectionService.Close(connectionSurrogate);
    }

    public void Dispose()
    {
      m_connectionService.Dispose();
    }
  }
}
