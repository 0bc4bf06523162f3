/*
 * Binds the redundancy data hold time attribute without changing the base adapter's behavior.
 */
using Siemens.Automation.ObjectFrame;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.SysRed.PropertyAdapters
{
    internal class SysRedRdhtPropertyAdapter : SysRedRdhtMtotPropertyAdapterBase
    {
        public SysRedRdhtPropertyAdapter(ICoreObject interfaceSubmodule)
            : base(interfaceSubmodule, "PnIoRedundancyDataHoldTime") { }
    }
}
