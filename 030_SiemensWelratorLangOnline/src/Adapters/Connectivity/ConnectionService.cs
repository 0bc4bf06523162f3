/*
 * Opens and closes the underlying domain-services connection to a controller target, and wraps a
 * successful connection in a surrogate from the factory. TryConnect converts the target to its
 * core object and picks the connection-type string from the target's PLC family. It then checks
 * that the target accepts that type and connects, either as an implicitly trusted session or
 * normally. Known connection exceptions are logged through the feedback context and turned into a
 * ConnectResult instead of propagating. Close accepts only surrogates that carry a PE connection,
 * and it both closes and disposes that connection.
 */
using System;

using Siemens.Automation.DomainServices;
using Siemens.Automation.OnlineAccess.OnlineInterface;
using Siemens.Welrator.Lang.Online.DomainModel;
using Siemens.Welrator.Lang.Online.RequiredServices;

namespace Siemens.Welrator.Lang.Online.Adapters.Connectivity
{
  internal class ConnectionService : IConnectionServiceInternal, IDisposable
  {
    private readonly Siemens.Automation.DomainServices.IConnectionService m_peConnectionService;
    private readonly IConnectionServiceFeedbackContext m_feedbackContext;
    private readonly IPeConnectionSurrogateFactory m_connectionSurrogateFactory;

    public ConnectionService(Siemens.Automation.DomainServices.IConnectionService peConnectionService, IConnectionServiceFeedbackContext feedbackContext, IPeConnectionSurrogateFactory connectionSurrogateFactory)
    {
      if (peConnectionService == null)
      {
        throw new ArgumentNullException("peConnectionService");
      }

      if (feedbackContext == null)
      {
        throw new ArgumentNullException("feedbackContext");
      }

      if (connectionSurrogateFactory == null)
      {
        throw new ArgumentNullException("connectionSurrogateFactory");
      }

      m_peConnectionService = peConnectionService;
      m_feedbackContext = feedbackContext;
      m_connectionSurrogateFactory = connectionSurrogateFactory;
    }

    public ConnectResult TryConnect(ISwControllerTarget target, bool useImplicitlyTrustedConnection, out IConnectionSurrogate connectionSurrogate)
    {
      IConnection connection;
      ConnectResult connectResult = TryPeConnect(target, useImplicitlyTrustedConnection, out connection);
      // Only a successful connect reaches the factory; on any other result the out surrogate is
      // null.
      if (connectResult.IsSuccess)
      {
        connectionSurrogate = m_connectionSurrogateFactory.Create(target, connection);
        return connectResult;
      }

      connectionSurrogate = null;
      return connectResult;
    }

    public void Close(IConnectionSurrogate connectionSurrogate)
    {
      var peConnectionSurrogate = connectionSurrogate as IPeConnectionSurrogate;
      if (peConnectionSurrogate == null)
      {
        throw new ArgumentException("connectionSurrogate is not type of PeConnection");
      }

      CloseConnection(peConnectionSurrogate);
    }

    private void CloseConnection(IPeConnectionSurrogate connectionSurrogate)
    {
      // The result of TryCloseConnection is not checked, so the connection is disposed whether or
      // not closing succeeded.
      m_peConnectionService.TryCloseConnection(connectionSurrogate.Connection);
      m_peConnectionService.DisposeConnection(connectionSurrogate.Connection);
    }

    private ConnectResult TryPeConnect(ISwControllerTarget target, bool useImplicitlyTrustedConnection, out IConnection connection)
    {
      connection = null;
      // The cast assumes the target also implements ICoreObjectConvertible; a target that does not
      // throws InvalidCastException here, outside the try block below.
      Siemens.Automation.ObjectFrame.ICoreObject targetCoreObject = ((ICoreObjectConvertible)target).ToCoreObject();
      // This also runs before the try, so an unknown target family reaches the caller as an
      // ArgumentException rather than as a ConnectResult.
      string connectionType = GetConnectionTypePEString(target);
      // A target that is not connectable, or that does not support the chosen type, yields
      // AccessDenied with no message cell and no connection attempt.
      if (!CanConnectToTarget(targetCoreObject, connectionType))
      {
        return new ConnectResult(OnlineErrorState.AccessDenied);
      }

      try
      {
        if (useImplicitlyTrustedConnection)
        {
          connection = m_peConnectionService.ConnectToOnline(targetCoreObject, connectionType, Automation.DomainServices.OnlineConnectionModes.NoConnectionMode, null, OmsSessionType.eImplicitelyTrusted);
        }
        else
        {
          connection = m_peConnectionService.Connect(targetCoreObject, connectionType, Automation.DomainServices.OnlineConnectionModes.NoConnectionMode, null);
        }

        // A connect call that returns null without throwing is also reported as AccessDenied.
        return connection != null ? ConnectResult.Success : new ConnectResult(OnlineErrorState.AccessDenied);
      }
      catch (WrongIPSubnetException ce)
      {
        // Subnet errors and general connect errors are both logged together with the exception and
        // reported as Failure.
        Siemens.Automation.CommonServices.IMessageCell messageCell = m_feedbackContext.LogConnectionFailure(ce);
        return new ConnectResult(OnlineErrorState.Failure, messageCell);
      }
      catch (ConnectException ce)
      {
        Siemens.Automation.CommonServices.IMessageCell messageCell = m_feedbackContext.LogConnectionFailure(ce);
        return new ConnectResult(OnlineErrorState.Failure, messageCell);
      }
      catch (InvalidOperationException)
      {
        // InvalidOperationException is logged as a rejection and reported as AccessDenied.
        // AddressNotFoundException is logged the same way but reported as Failure. Any other
        // exception propagates.
        Siemens.Automation.CommonServices.IMessageCell messageCell = m_feedbackContext.LogConnectionRejected();
        return new ConnectResult(OnlineErrorState.AccessDenied, messageCell);
      }
      catch (AddressNotFoundException)
      {
        Siemens.Automation.CommonServices.IMessageCell messageCell = m_feedbackContext.LogConnectionRejected();
        return new ConnectResult(OnlineErrorState.Failure, messageCell);
      }
    }

    private bool CanConnectToTarget(Siemens.Automation.ObjectFrame.ICoreObject targetCoreObject, string connectionType)
    {
      return m_peConnectionService.IsConnectableType(targetCoreObject) && m_peConnectionService.SupportsConnectionType(targetCoreObject, connectionType);
    }

    private string GetConnectionTypePEString(ISwControllerTarget onlineTarget)
    {
      // Plus targets use the "OMS" connection type and classic targets use "SPS7"; a target
      // implementing both interfaces is treated as plus.
      if (onlineTarget is ISwControllerPlusTarget)
      {
        return "OMS";
      }
      else if (onlineTarget is ISwControllerClassicTarget)
      {
        return "SPS7";
      }
      else
      {
        throw new ArgumentException("Unknown controller target type : " + onlineTarget.GetType().Name, "onlineTarget");
      }
    }

    public void Dispose()
    {
    }
  }
}
