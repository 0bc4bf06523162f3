using System;
using Siemens.Welrator.Lang.Online.DomainModel;
using Siemens.Welrator.Lang.Online.RequiredServices;

namespace Siemens.Welrator.Lang.Online.Adapters.Connectivity
{
    /// <summary>
    /// Internal Interface to support a non public connect.
    /// </summary>
    internal interface IConnectionServiceInternal : IDisposable
    {
        /// <summary>
        /// Returns the outcome of the attempt; the connection is handed back through the out
        /// parameter, bypassing the public connect path.
        /// </summary>
        ConnectResult TryConnect(ISwControllerTarget target, bool useImplicitlyTrustedConnection, out IConnectionSurrogate connection);
        /// <summary>
        /// Releases a surrogate obtained from TryConnect on this service.
        /// </summary>
        void Close(IConnectionSurrogate connectionSurrogate);
    }
}
