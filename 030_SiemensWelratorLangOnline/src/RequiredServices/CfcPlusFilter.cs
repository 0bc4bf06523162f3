using Siemens.Automation.OnlineAccess.OnlineInterface;
using Siemens.Welrator.Lang.Online.DomainModel;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;

namespace Siemens.Welrator.Lang.Online.RequiredServices
{
    /// <summary>
    /// The CFC plus filter (DLC RequiredServices.ICfcPlusFilter): the content it disables is what the chart editor marks
    /// disabled, and no chart editor is part of the program here, so it disables no target and no block.
    /// </summary>
    internal class CfcPlusFilter : DlcBase, ICfcPlusFilter
    {
        public bool IsTargetDisabled(ISwControllerTarget target) => false;

        public bool IsBlockDisabled(IExtOnlineBlockHeader extendedBlockHeader) => false;
    }
}
