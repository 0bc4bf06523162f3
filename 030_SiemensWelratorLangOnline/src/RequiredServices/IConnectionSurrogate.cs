using System;
using Siemens.Welrator.Lang.Online.DomainModel;

namespace Siemens.Welrator.Lang.Online.RequiredServices
{
    /// <summary>
    /// Represents an established connection bound to a controller target.
    /// </summary>
    /// <remarks>
    /// The surrogate holds the live connection object (created by the connection service)
    /// plus the bound target. Consumers only require <see cref="ControllerTarget"/> plus
    /// standard disposal. Adapter-specific data is exposed via concrete implementations.
    /// </remarks>
    internal interface IConnectionSurrogate : IDisposable
    {
        /// <summary>
        /// The controller target this connection is bound to.
        /// </summary>
        ISwControllerTarget ControllerTarget { get; }
    }
}
