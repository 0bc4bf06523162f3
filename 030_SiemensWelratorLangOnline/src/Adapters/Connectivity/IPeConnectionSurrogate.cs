using System;
using Siemens.Welrator.Lang.Online.RequiredServices;
using Siemens.Automation.OnlineAccess.OnlineInterface;

namespace Siemens.Welrator.Lang.Online.Adapters.Connectivity
{
    /// <summary>
    /// Common connection surrogate for OAM/OMS PE connection
    /// </summary>
    internal interface IPeConnectionSurrogate : IConnectionSurrogate, IDisposable
    {
        /// <summary>
        /// The underlying PE connection shared by the OAM and OMS surrogate variants.
        /// </summary>
        IConnection Connection { get; }
    }
}
