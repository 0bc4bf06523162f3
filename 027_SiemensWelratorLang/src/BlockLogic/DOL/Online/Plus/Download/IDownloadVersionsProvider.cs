using System;
using Siemens.Automation.CommonServices;
using Siemens.Automation.DomainServices;
using Siemens.Automation.DomainServices.Extensions;
using Siemens.Welrator.Lang.BlockLogic.DOL.Online.Plus.Resources;
using Siemens.Welrator.PlcLanguages.BlockLogic.Online.Plus;
using CoreObject = Siemens.Automation.ObjectFrame.ICoreObject;

namespace Siemens.Welrator.Lang.BlockLogic.DOL.Online.Plus.Download
{
    /// <summary>
    /// Provides all values required to make a decision about the plc program download.
    /// </summary>
    internal interface IDownloadVersionsProvider
    {
        /// <summary>
        /// Gets the offline version.
        /// </summary>
        Version GetOfflineVersion { get; }

        /// <summary>
        /// Gets the online version.
        /// </summary>
        Version GetOnlineVersion { get; }
    }
}
