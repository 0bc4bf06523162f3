using Siemens.Automation.DomainServices.Events;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.Security;
using Siemens.Welrator.Lang.BlockLogic.DOL.Online.Plus.Download.Downloadset;
using Siemens.Welrator.Lang.DataFormatApi.DOLExternal;
using Siemens.Welrator.Lang.Loader.PlcContent.DOLInternal;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.BlockLogic.Online.Plus;
using Siemens.Welrator.PlcLanguages.Online.RidService;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;
using Siemens.Welrator.Toolbox;

namespace Siemens.Welrator.Lang.BlockLogic.DOL.Online.Plus
{
    /// <summary>
    /// Download set event.
    /// </summary>
    public interface IDownloadSetEvent
    {
        /// <summary>
        /// Activates the internal update (no writing of the downloadset to the xml)
        /// </summary>
        void ActivateInternalUpdate();

        /// <summary>
        /// Deactivates the internal update (IsUpToDate ist not set to 'true')
        /// </summary>
        void DeactivateInternalUpdate();
    }
}
