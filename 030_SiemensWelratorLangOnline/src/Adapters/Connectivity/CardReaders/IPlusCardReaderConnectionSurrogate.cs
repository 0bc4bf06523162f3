/*
 * Defines the plus card reader connection, which adds an OMS Plus ClientSession to the common
 * disposable surrogate bound to a target.
 */
using System;
using Siemens.Welrator.Lang.Online.RequiredServices;
using Siemens.Automation.OMSPlus.Managed;

namespace Siemens.Welrator.Lang.Online.Adapters.Connectivity.CardReaders
{
    /// <summary>
    /// Adapter specific connection surrogates
    /// </summary>
    internal interface IPlusCardReaderConnectionSurrogate : IConnectionSurrogate, IDisposable
    {
        /// <summary>
        /// Consumers holding only IConnectionSurrogate cannot reach this session.
        /// </summary>
        ClientSession ClientSession { get; }
    }
}
