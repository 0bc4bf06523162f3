/*
 * Extends the PE surrogate for OMS connections, exposing both an IOMSConnection and a
 * ClientSession alongside the inherited IConnection.
 */
using Siemens.Automation.OnlineAccess.OnlineInterface;
using Siemens.Automation.OMSPlus.Managed;

namespace Siemens.Welrator.Lang.Online.Adapters.Connectivity.Oms
{
    /// <summary>
    /// Adapter specific connection surrogates
    /// </summary>
    internal interface IOmsConnectionSurrogate : IPeConnectionSurrogate
    {
        IOMSConnection OmsConnection { get; }

        ClientSession ClientSession { get; }
    }
}
