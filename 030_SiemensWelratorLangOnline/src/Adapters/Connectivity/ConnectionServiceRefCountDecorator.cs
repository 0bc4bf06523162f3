/*
 * Shares one underlying connection per controller target among any number of callers. The first
 * TryConnect for a target opens a connection through the inner service and records it with a count
 * of one. Later calls for the same target only raise the count and return a clone of the stored
 * surrogate, made by the cloner. Close looks up the entry by the surrogate's target and lowers the
 * count. It closes the stored surrogate through the inner service only when the count reaches
 * zero.
 */
using System;
using System.Collections.Generic;

using Siemens.Welrator.Lang.Online.DomainModel;
using Siemens.Welrator.Lang.Online.RequiredServices;

namespace Siemens.Welrator.Lang.Online.Adapters.Connectivity
{
  internal class ConnectionServiceRefCountDecorator : IConnectionServiceInternal, IDisposable
  {
    /// <summary>
    /// Keyed by target using the dictionary's default equality; an entry exists only while at least
    /// one caller has not yet closed.
    /// </summary>
    private readonly Dictionary<ISwControllerTarget, ConnectionReference> m_connectionReferences;
    private readonly IConnectionServiceInternal m_connectionService;
    private readonly IConnectionSurrogateCloner m_surrogateCloner;

    public ConnectionServiceRefCountDecorator(IConnectionServiceInternal connectionService, IConnectionSurrogateCloner surrogateCloner)
    {
      if (connectionService == null)
      {
        throw new ArgumentNullException("connectionService");
      }

      if (surrogateCloner == null)
      {
        throw new ArgumentNullException("surrogateCloner");
      }

      m_connectionService = connectionService;
      m_surrogateCloner = surrogateCloner;
      m_connectionReferences = new Dictionary<ISwControllerTarget, ConnectionReference>();
    }

    public ConnectResult TryConnect(ISwControllerTarget target, bool useImplicitlyTrustedConnection, out IConnectionSurrogate connectionSurrogate)
    {
      if (target == null)
      {
        throw new ArgumentNullException("target");
      }

      // An existing entry returns success without contacting the inner service, even when the
      // implicit-trust flag differs from the first call.
      if (m_connectionReferences.TryGetValue(target, out ConnectionReference connectionReference))
      {
        connectionReference.Increment();
        connectionSurrogate = m_surrogateCloner.Clone(connectionReference.ConnectionSurrogate);
        return ConnectResult.Success;
      }

      IConnectionSurrogate createdConnectionSurrogate;
      ConnectResult connectResult = m_connectionService.TryConnect(target, useImplicitlyTrustedConnection, out createdConnectionSurrogate);
      if (connectResult.IsSuccess)
      {
        ConnectionReference refSurrogate = new ConnectionReference(createdConnectionSurrogate);

        m_connectionReferences.Add(target, refSurrogate);
        // The caller gets a clone, while the original stays in the entry and is the one closed
        // when the count reaches zero.
        connectionSurrogate = m_surrogateCloner.Clone(createdConnectionSurrogate);
        return connectResult;
      }

      // A failed connect records nothing, so a later call tries again.
      connectionSurrogate = null;
      return connectResult;
    }

    public void Close(IConnectionSurrogate connectionSurrogate)
    {
      if (connectionSurrogate == null)
      {
        throw new ArgumentNullException("connectionSurrogate");
      }

      ISwControllerTarget controllerTarget = connectionSurrogate.ControllerTarget;
      CloseConnection(controllerTarget);
    }

    private void CloseConnection(ISwControllerTarget target)
    {
      if (m_connectionReferences.TryGetValue(target, out ConnectionReference connectionReference))
      {
        int refCount = connectionReference.Decrement();
        // Example: two TryConnect calls on one target give a count of two. The first Close leaves
        // one and keeps the connection open; the second reaches zero, removes the entry and closes
        // the connection.
        if (refCount == 0)
        {
          m_connectionReferences.Remove(target);
          m_connectionService.Close(connectionReference.ConnectionSurrogate);
        }
      }
      else
      {
        // Closing a target that has no entry, for instance closing more often than connecting,
        // throws here.
        throw new InvalidOperationException("the internal dictionary doesn't contain the given connection. probably due to a sequence error!");
      }
    }

    public void Dispose()
    {
      m_connectionService.Dispose();
    }

    private class ConnectionReference
    {
      private int m_refCount;

      public IConnectionSurrogate ConnectionSurrogate
      {
        get;
      }

      public ConnectionReference(IConnectionSurrogate connectionSurrogate)
      {
        // A new entry starts at one because it is created for the caller whose connect just
        // succeeded.
        m_refCount = 1;
        ConnectionSurrogate = connectionSurrogate;
      }

      public void Increment()
      {
        if (m_refCount <= 0)
        {
          throw new InvalidOperationException("m_refCount is not a positive number : " + m_refCount);
        }

        ++m_refCount;
      }

      internal int Decrement()
      {
        --m_refCount;
        int refCount = m_refCount;
        if (refCount < 0)
        {
          throw new InvalidOperationException("m_refCount is not a positive number : " + m_refCount);
        }

        return refCount;
      }
    }
  }
}
