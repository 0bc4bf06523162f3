/*
 * Reports redundant IM support for a head module. The object must have a device item type marked
 * as a head module, and its PnIoRedundantIMSupported type attribute must be true; that attribute
 * is read through the basics facade loaded from the working context's DLC manager and defaults to
 * false.
 */
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.Basics.Utilities;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.SysRed.R1
{
    internal class RedundantIMSupportedChecker : IRedundantIMSupportedChecker
    {
        private readonly ICoreObject m_Headmodule;

        internal RedundantIMSupportedChecker(ICoreObject headmodule)
        {
            m_Headmodule = headmodule;
        }

        bool IRedundantIMSupportedChecker.RedundantIMSupported()
        {
            DeviceItemType deviceItemType = DeviceItemType.Get(m_Headmodule);
            return ((deviceItemType != null) && (deviceItemType.Headmodule)) &&
                    ((IHwcnBasicsFacade)m_Headmodule.GetWorkingContext().
                    DlcManager.Load("Siemens.Welrator.HwConfiguration.Basics.Basics.HwcnBasicsFacade")).
                    HwcnMetaService.GetTypeAttribute<bool>(m_Headmodule, "PnIoRedundantIMSupported", false);
        }
    }
}
