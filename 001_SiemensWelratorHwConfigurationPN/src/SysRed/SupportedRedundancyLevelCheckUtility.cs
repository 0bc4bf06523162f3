/*
 * Answers redundancy-support questions for one pair of controller and decentral interface
 * submodules. The CPU's supported-levels value is read once in the constructor and cached, so
 * later attribute changes are not seen by this instance. Decentral S2 support is read again on
 * each call.
 */
using System;

using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.HwConfiguration.Basics.Utilities;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.SysRed
{
    public class SupportedRedundancyLevelCheckUtility : ISupportedRedundancyLevelCheckUtility
    {
        private readonly ICoreObject m_controllerIFSubmodule;
        private readonly ICoreObject m_decentralIFSubmodule;

        private readonly ISupportedRedundancyLevelAttributeUtility m_attributeUtility;
        private readonly int m_supportedRedLevels;

        public SupportedRedundancyLevelCheckUtility(ICoreObject controllerIFSubmodule, ICoreObject decentralIFSubmodule, ISupportedRedundancyLevelAttributeUtility redundancyLevelAttributeUtility)
        {
            m_controllerIFSubmodule = controllerIFSubmodule ?? throw new ArgumentNullException(nameof(controllerIFSubmodule));
            m_decentralIFSubmodule = decentralIFSubmodule ?? throw new ArgumentNullException(nameof(decentralIFSubmodule));
            m_attributeUtility = redundancyLevelAttributeUtility ?? throw new ArgumentNullException(nameof(redundancyLevelAttributeUtility));

            m_supportedRedLevels = m_attributeUtility.GetSupportedRedundancyLevelsOfCPU(m_controllerIFSubmodule);
        }

        /// <summary>
        /// The &amp;&amp; binds tighter than ||. The level passes when it is R0NotConfigured and
        /// the mask is 0, or when the mask shares a bit with the level's value. With a mask of 0
        /// the AND is always zero, so only R0NotConfigured passes.
        /// </summary>
        public bool IsSupportedByController(RedundancyLevel redLevel)
        {
            return redLevel == RedundancyLevel.R0NotConfigured && m_supportedRedLevels == 0
                || (m_supportedRedLevels & (int)redLevel) > 0;
        }

        public bool IsS2SupportedByDecentralDevice()
        {
            return m_attributeUtility.IsS2SupportedByDecentralDevice(m_decentralIFSubmodule);
        }

        /// <summary>
        /// Any nonzero mask counts as support for at least one level.
        /// </summary>
        public bool IsSystemRedundancySupportedByController()
        {
            return m_supportedRedLevels != 0;
        }

        public bool IsSystem1500PLC()
        {
            return Subtype.IsSystem1500(m_controllerIFSubmodule);
        }
    }
}
