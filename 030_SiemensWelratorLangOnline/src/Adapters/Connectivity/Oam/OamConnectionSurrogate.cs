/*
 * Wraps an IConnection that must be an ISPS7Connection, exposing it both as given and as the typed
 * SPS7Connection, together with its controller target. Disposing the surrogate calls Close with it
 * on the connection service it was built with, at most once.
 */
using System;
using Siemens.Automation.OMSPlus.Managed;
using Siemens.Automation.OnlineAccess.OnlineInterface;
using Siemens.Welrator.Lang.Online.DomainModel;

namespace Siemens.Welrator.Lang.Online.Adapters.Connectivity.Oam
{
    internal class OamConnectionSurrogate : IOamConnectionSurrogate
    {
        private readonly IConnectionServiceInternal m_connectionService;

        public ISwControllerTarget ControllerTarget { get; }
        public IConnection Connection { get; }
        public ISPS7Connection SPS7Connection { get; }
        public OamConnectionSurrogate(ISwControllerTarget target, IConnectionServiceInternal connectionService, IConnection connection)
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
            // The type is checked once here, so SPS7Connection is never null and the cast below
            // cannot fail.
            if (!(connection is ISPS7Connection))
            {
                throw new ArgumentException("connection is not type of ISPS7Connection");
            }
            ControllerTarget = target;
            Connection = connection;
            SPS7Connection = (ISPS7Connection)connection;
            m_connectionService = connectionService;
        }

        #region IDisposable Support

        private bool disposedValue;

        /// <summary>
        /// Close is called only on the disposing path, and the flag makes repeated Dispose calls do
        /// nothing.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!disposedValue)
            {
                if (disposing)
                {
                    // The service receives this surrogate rather than the raw connection, so what
                    // closing means is decided by that service.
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
