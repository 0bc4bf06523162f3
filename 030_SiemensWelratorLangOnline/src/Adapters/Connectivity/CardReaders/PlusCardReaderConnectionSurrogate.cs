using System;
using Siemens.Automation.OMSPlus.Managed;
using Siemens.Welrator.Lang.Online.DomainModel;
using Siemens.Welrator.Lang.Online.RequiredServices;

namespace Siemens.Welrator.Lang.Online.Adapters.Connectivity.CardReaders
{
  using Siemens.Automation.OMSPlus.Managed;
  using Siemens.Welrator.Lang.Online.DomainModel;
  using Siemens.Welrator.Lang.Online.RequiredServices;

  /// <summary>
  /// Represents a surrogate connection through a plus cardreader-connection.
  /// </summary>
  internal class PlusCardReaderConnectionSurrogate : IPlusCardReaderConnectionSurrogate
  {
    private readonly IConnectionServiceInternal m_connectionService;
    /// <summary>
    /// Set on the first Dispose, so later calls do not close the session a second time.
    /// </summary>
    private bool disposedValue;

    /// <summary>
    /// Gets the controller target of the existing connection.
    /// </summary>
    public ISwControllerTarget ControllerTarget { get; }

    /// <summary>
    /// Gets the client session of the existing connection.
    /// </summary>
    public ClientSession ClientSession { get; }

    /// <summary>
    /// Creates a new instance of the <see cref="PlusCardReaderConnectionSurrogate"/> class. 
    /// </summary>
    /// <param name="target">The target of the connection to cardreader.</param>
    /// <param name="connectionService">An instance of <see cref="IConnectionService"/>, which is responsible for handling the request to the specific target.</param>
    /// <param name="clientSession">The client session of the connection.</param>
    public PlusCardReaderConnectionSurrogate(ISwControllerTarget target, IConnectionServiceInternal connectionService, ClientSession clientSession)
    {
      if (target == null)
      {
        throw new ArgumentNullException("target");
      }

      if (connectionService == null)
      {
        throw new ArgumentNullException("connectionService");
      }

      if (clientSession == null)
      {
        throw new ArgumentNullException("clientSession");
      }

      this.ControllerTarget = target;
      this.m_connectionService = connectionService;
      this.ClientSession = clientSession;
    }

    /// <summary>
    /// Performs application-defined tasks associated with freeing, releasing, or resetting unmanaged resources.
    /// </summary>
    /// <param name="disposing">"true" to release both managed and unmanaged resources; "false" to release only unmanaged resources.</param>
    protected virtual void Dispose(bool disposing)
    {
      if (!this.disposedValue)
      {
        // Only an explicit Dispose closes the session; no finalizer is declared, so an undisposed
        // surrogate leaves the session open.
        if (disposing)
        {
          // Closes active connection through IConnectionService.
          this.m_connectionService.Close(this);
        }

        this.disposedValue = true;
      }
    }

    /// <inheritdoc cref="IDisposable.Dispose"/>
    public void Dispose()
    {
      this.Dispose(true);
    }
  }
}
