/*
 * Declares the classic card reader connection, which adds an EPROM S7 blocks drive to the common
 * disposable surrogate.
 */
using System;
using Siemens.Welrator.Lang.Online.RequiredServices;
using Siemens.Automation.OnlineAccess.OnlineInterface;

namespace Siemens.Welrator.Lang.Online.Adapters.Connectivity.CardReaders
{
    /// <summary>
    /// Classic Card Reader connection surrogate
    /// </summary>
    internal interface IClassicCardReaderConnectionSurrogate : IConnectionSurrogate, IDisposable
    {
        /// <summary>
        /// This is the only member beyond ControllerTarget, so callers that need the drive must
        /// hold this interface rather than the plain surrogate.
        /// </summary>
        IEpromS7BlocksDrive EpromS7BlockDrive { get; }
    }
}
