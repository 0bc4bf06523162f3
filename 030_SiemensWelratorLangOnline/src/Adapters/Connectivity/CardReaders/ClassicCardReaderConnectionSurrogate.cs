using System;
using Siemens.Automation.OnlineAccess.OnlineInterface;
using Siemens.Welrator.Lang.Online.DomainModel;
using Siemens.Welrator.Lang.Online.RequiredServices;

namespace Siemens.Welrator.Lang.Online.Adapters.Connectivity.CardReaders
{
  using Siemens.Automation.OnlineAccess.OnlineInterface;
  using Siemens.Welrator.Lang.Online.DomainModel;
  using Siemens.Welrator.Lang.Online.RequiredServices;

  /// <summary>
  /// Represents a connection through a classic cardreader-connection.
  /// </summary>
  internal class ClassicCardReaderConnectionSurrogate : IClassicCardReaderConnectionSurrogate
  {
    private readonly IConnectionServiceInternal m_connectionService;
    /// <summary>
    /// Set on the first Dispose, so later calls do not close the drive a second time.
    /// </summary>
    private bool disposedValue;

    /// <summary>
    /// Gets the controller target of the existing connection.
    /// </summary>
    public ISwControllerTarget ControllerTarget { get; }

    /// <summary>
    /// Gets the Eprom drive of the existing connection.
    /// </summary>
    public IEpromS7BlocksDrive EpromS7BlockDrive { get; }

    /// <summary>
    /// Creates a new instance of the <see cref="ClassicCardReaderConnectionSurrogate"/> class. 
    /// </summary>
    /// <param name="target">The target of the connection to cardreader.</param>
    /// <param name="connectionService">An instance of <see cref="IConnectionService"/>, which is responsible for handling the request to the specific target.</param>
    /// <param name="epromDrive">The Eprom drive of the connection.</param>
    public ClassicCardReaderConnectionSurrogate(ISwControllerTarget target, IConnectionServiceInternal connectionService, IEpromS7BlocksDrive epromDrive)
    {
      if (target == null)
      {
        throw new ArgumentNullException("target");
      }

      if (connectionService == null)
      {
        throw new ArgumentNullException("connectionService");
      }

      if (epromDrive == null)
      {
        throw new ArgumentNullException("epromDrive");
      }

      this.ControllerTarget = target;
      this.m_connectionService = connectionService;
      this.EpromS7BlockDrive = epromDrive;
    }

    /// <summary>
    /// Performs application-defined tasks associated with freeing, releasing, or resetting unmanaged resources.
    /// </summary>
    /// <param name="disposing">"true" to release both managed and unmanaged resources; "false" to release only unmanaged resources.</param>
    protected virtual void Dispose(bool disposing)
    {
      if (!this.disposedValue)
      {
        // Only an explicit Dispose closes the connection; no finalizer is declared, so an
        // undisposed surrogate leaves the drive open.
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
      // Close on the service receives this instance and reads EpromS7BlockDrive from it, so the
      // property must stay valid until Close returns.
      this.Dispose(true);
    }
  }
}
