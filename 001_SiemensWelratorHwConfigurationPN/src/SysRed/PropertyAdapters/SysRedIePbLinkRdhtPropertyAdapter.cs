/*
 * Binds the IePbLink redundancy data hold time attribute, shown unscaled through the shared base.
 */
using Siemens.Automation.ObjectFrame;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.SysRed.PropertyAdapters
{
    internal class SysRedIePbLinkRdhtPropertyAdapter : SysRedIePbLinkRdhtMtotPropertyAdapterBase
    {
        public SysRedIePbLinkRdhtPropertyAdapter(ICoreObject interfaceSubmodule, int? stationNumber)
            : base(interfaceSubmodule, "PnRedundancyDataHoldTimeIePbLink", stationNumber) { }
    }
}
