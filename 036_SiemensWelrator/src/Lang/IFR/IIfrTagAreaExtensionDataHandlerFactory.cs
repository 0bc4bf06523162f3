using System;
using Siemens.Automation.Basics;
using Siemens.Automation.ObjectFrame;

namespace Siemens.Welrator.Lang.IFR
{
    /// <summary>
    /// Factory interface for ifr tag area extension data handlers
    /// </summary>
    public interface IIfrTagAreaExtensionDataHandlerFactory : IDlc
    {
        /// <summary>
        /// Service keyword used in ifr content dlc
        /// </summary>
        Guid ServiceKeyword { get; }

        /// <summary>
        /// Create specific implementation of <see cref="IIfrTagAreaExtensionDataHandler"/> for given object
        /// </summary>
        /// <param name="tagTable">Tag Table to create handler for</param>
        /// <returns>Created <see cref="IIfrTagAreaExtensionDataHandler"/> instance</returns>
        IIfrTagAreaExtensionDataHandler CreateIfrTagAreaExtensionDataHandler(ICoreObject tagTable);
    }
}
