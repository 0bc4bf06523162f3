using Siemens.Automation.CommonServices;
using Siemens.Automation.ObjectFrame.Extensions;
using Siemens.Automation.OMSPlus.Managed;
using Siemens.Automation.Security;
using Siemens.Welrator.Lang.BlockLogic.DOL.Online.Plus.Resources;
using Siemens.Welrator.DataProperties.Domain;
using Siemens.Welrator.PlcLanguages.BlockLogic.Online.Plus;
using Siemens.Welrator.PlcLanguages.Utilities;
using Siemens.Welrator.Toolbox.Utilities;

namespace Siemens.Welrator.Lang.BlockLogic.DOL.Online.Plus.Download
{
    /// <summary>
    /// Picks the upgrade type, one of none, delta or complete.
    /// </summary>
    internal interface IUpgradeDownloadSelector
    {
        /// <summary>
        /// Gets the download type for the upcoming download
        /// </summary>
        /// <returns>the download type for the upcoming download</returns>
        DownloadType GetDownloadType();
    }
}
