using Siemens.Automation.DomainServices.Extensions;
using Siemens.Welrator.Lang.BlockLogic.DOL.Online.Plus.Resources;
using Siemens.Welrator.Lang.BlockLogic.TIArchives.DOLExternal;
using Siemens.Welrator.Lang.Platform.DOLInternal;
using Siemens.Welrator.PlcLanguages.BlockLogic.Online.Plus;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;
using Siemens.Welrator.Toolbox.Utilities;

namespace Siemens.Welrator.Lang.BlockLogic.DOL.Online.Plus.Download
{
    /// <summary>
    /// Provides services around LoadMessages or MessageFoldable
    /// </summary>
    public interface ILoadMessageService
    {
        /// <summary>
        /// Creates the message for the usage of PLCSim Advanced if required.
        /// </summary>
        bool AddPlcSimulationAdvancedMessage();

        /// <summary>
        /// Determines whether download is done with S7-1500 Software Simulation (OpenSSL).
        /// </summary>
        bool IsPlcSimulationAdvancedDownloadSelected();
    }
}
