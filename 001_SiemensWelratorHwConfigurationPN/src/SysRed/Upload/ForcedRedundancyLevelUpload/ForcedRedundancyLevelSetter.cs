/*
 * Forces switched S1 on a decentral interface submodule by writing to its
 * PnIoForcedRedundancyLevel attribute, and reports whether the write succeeded.
 */
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.Basics.Utilities;
using System;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.SysRed.Upload.ForcedRedundancyLevelUpload
{
    internal class ForcedRedundancyLevelSetter : IForcedRedundancyLevelSetter
    {
        private readonly Siemens.Automation.ObjectFrame.ICoreObject m_DecentralInterfaceSubmodule;
        public ForcedRedundancyLevelSetter(ICoreObject decentralInterfaceSubmodule)
        {
            m_DecentralInterfaceSubmodule = decentralInterfaceSubmodule ?? throw new ArgumentNullException((nameof(decentralInterfaceSubmodule)));
        }

        public bool ForceSwitchedS1Redundancy()
        {
            // RedundancyLevelDetectionRole reads 1 back as SwitchedS1, 0 as SwitchedS2, and
            // uint.MaxValue as forcing disabled.
            const uint switchedS1Redundancy = 1;
            return m_DecentralInterfaceSubmodule.GetConfigObject().AttributeAccess.SetAnyAttribute("PnIoForcedRedundancyLevel", switchedS1Redundancy).IsOkay;
        }
    }
}
