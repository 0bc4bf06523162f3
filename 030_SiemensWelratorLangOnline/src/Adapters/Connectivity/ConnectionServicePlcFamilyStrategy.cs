using System;

using Siemens.Welrator.Lang.Online.DomainModel;
using Siemens.Welrator.Lang.Online.RequiredServices;

namespace Siemens.Welrator.Lang.Online.Adapters.Connectivity
{
  /// <summary>
  /// ConnectionServicePlcFamilyStrategy is a <see cref="IConnectionServiceInternal"/> that dispatches <see cref="TryConnect"/> and <see cref="Close"/>
  /// based on the plc family of the concrete target type. 
  /// </summary>
  /// <remarks>
  /// <para>
  /// It handles the separation of connection logic for plus and classic targets, bridged by the
  /// <see cref="ISwControllerTarget"/> interface. For each plc family, a dedicated implementation of IConnectionServiceInternal is expected.
  /// </para>
  /// <para>
  /// - <see cref="ISwControllerPlusTarget"/> will be routed to plus target connection logic.
  /// </para>
  /// <para>
  /// - <see cref="ISwControllerClassicTarget"/> will be routed to classic target connection logic.
  /// </para>
  /// </remarks>
  internal class ConnectionServicePlcFamilyStrategy : IConnectionServiceInternal, IDisposable
  {
    private readonly IConnectionServiceInternal m_plusConnectionService;
    private readonly IConnectionServiceInternal m_classicConnectionService;

    public ConnectionServicePlcFamilyStrategy(IConnectionServiceInternal plusConnectionService, IConnectionServiceInternal classicConnectionService)
    {
      if (plusConnectionService == null)
      {
        throw new ArgumentNullException("plusConnectionService");
      }

      if (classicConnectionService == null)
      {
        throw new ArgumentNullException("classicConnectionService");
      }

      m_plusConnectionService = plusConnectionService;
      m_classicConnectionService = classicConnectionService;
    }

    public ConnectResult TryConnect(ISwControllerTarget target, bool useImplicitlyTrustedConnection, out IConnectionSurrogate connection)
    {
      // A target that is both plus and classic goes to the plus service, since that check comes
      // first.
      if (target is ISwControllerPlusTarget plusTarget)
        return m_plusConnectionService.TryConnect(target, useImplicitlyTrustedConnection, out connection);

      if (target is ISwControllerClassicTarget classicTarget)
        return m_classicConnectionService.TryConnect(target, useImplicitlyTrustedConnection, out connection);

      throw new ArgumentException("target is neither a plus target nor a classic target!");
    }

    public void Close(IConnectionSurrogate connectionSurrogate)
    {
      // Close chooses the family from the surrogate's target, which must match the one used for
      // TryConnect.
      switch (connectionSurrogate.ControllerTarget)
      {
        case ISwControllerPlusTarget pt:
          m_plusConnectionService.Close(connectionSurrogate);
          break;
        case ISwControllerClassicTarget ct:
          m_classicConnectionService.Close(connectionSurrogate);
          break;
        default:
          throw new ArgumentException("target is neither a plus target nor a classic target!");
      }
    }

    #region IDisposable Support

    private bool disposedValue;
    // Dieser Code wird hinzugefügt, um das Dispose-Muster richtig zu implementieren.
    protected virtual void Dispose(bool disposing)
    {
      // A second Dispose does nothing, so inner services are disposed at most once.
      if (!disposedValue)
      {
        disposedValue = true;

        if (disposing)
        {
          m_plusConnectionService.Dispose();
          m_classicConnectionService.Dispose();
        }
      }
    }

    public void Dispose()
    {
      this.Dispose(true);
    }
    #endregion
  }
}
