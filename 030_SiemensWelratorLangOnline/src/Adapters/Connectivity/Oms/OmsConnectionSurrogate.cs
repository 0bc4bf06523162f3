/*
 * Wraps an IConnection that must be an IOMSConnection, exposing it as given, as the typed
 * OmsConnection and through the client session that connection carries. Disposing the surrogate
 * calls Close with it on the connection service it was built with, at most once.
 */
using System;
using Siemens.Automation.OMSPlus.Managed;
using Siemens.Automation.OnlineAccess.OnlineInterface;
using Siemens.Welrator.Lang.Online.DomainModel;

namespace Siemens.Welrator.Lang.Online.Adapters.Connectivity.Oms
{
    internal class OmsConnectionSurrogate : IOmsConnectionSurrogate
    {
        private readonly IConnectionServiceInternal m_connectionService;

        public ISwControllerTarget ControllerTarget { get; }
        public IConnection Connection { get; }
        public IOMSConnection OmsConnection { get; }
        /// <summary>
        /// Read through the connection on each access rather than stored, so it reflects the
        /// connection's current ClientSession.
        /// </summary>
        public ClientSession ClientSession => OmsConnection.ClientSession;

        public OmsConnectionSurrogate(ISwControllerTarget target, IConnectionServiceInternal connectionService, IConnection connection)
        {
            if (target == null)
            {
                throw new ArgumentNullException(nameof(target));
            }
            if (connection == null)
            {
                throw new ArgumentNullException(nameof(connection));
            }
            if (connectionService == null)
            {
               throw new ArgumentNullException(nameof(connectionService));
            }
            // Checked here so that OmsConnection is never null and the cast below cannot fail.
            if (!(connection is IOMSConnection))
            {
                throw new ArgumentException("connection is not type of RealConnection");
            }
            ControllerTarget = target;
            Connection = connection;
            OmsConnection = (IOMSConnection) connection;
            m_connectionService = connectionService;
        }

        #region IDisposable Support

        private bool disposedValue;

        /// <summary>
        /// The flag is set whether or not disposing is true, so Close runs at most once and only on
        /// an explicit Dispose.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!disposedValue)
            {
                if (disposing)
                {
                    m_connectionService.Close(this);
                }
                disposedValue = true;
            }
        }

        public void Dispose()
        {
            Dispose(true);
        }
        #endregion
    }   
}
