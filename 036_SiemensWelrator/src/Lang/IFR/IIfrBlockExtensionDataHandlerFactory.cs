using System;
using Siemens.Automation.Basics;
using Siemens.Welrator.PlcLanguages.BlockLogic;

namespace Siemens.Welrator.Lang.IFR
{
    /// <summary>
    /// Factory interface for ifr block extension data handlers
    /// </summary>
    public interface IIfrBlockExtensionDataHandlerFactory : IDlc
    {
        /// <summary>
        /// Service keyword used in ifr content dlc
        /// </summary>
        Guid ServiceKeyword { get; }

        /// <summary>
        /// Create specific implementation of <see cref="IIfrBlockExtensionDataHandler"/> for given object
        /// </summary>
        /// <param name="blockOrUdt">Block or udt to create handler for</param>
        /// <returns>Created <see cref="IIfrBlockExtensionDataHandler"/> instance</returns>
        IIfrBlockExtensionDataHandler CreateIfrBlockExtensionDataHandler(IIECPLObject blockOrUdt);
    }
}
