/*
 * Turns a consistency-check message key into a logged, parameterised message for a decentral
 * interface. The message is recorded against that interface's config object, and the check's
 * return code is set to Failure. Device and CPU names come from the parents of the two interface
 * submodules. The redundancy level is shown through a localised string, and one message uses the
 * CPU's redundant partner instead. Keys that are empty or not recognised log nothing.
 */
using Siemens.Automation.Basics;
using Siemens.Automation.CommonServices;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.HwConfiguration.Basics.Basics.Actions;
using Siemens.Welrator.HwConfiguration.Basics.Utilities;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.SysRed
{
    internal class SupportedRedundancyLevelCCLogger
    {
        /// <summary>
        /// A message key such as those returned by SupportedRedundancyLevelConsistencyChecker. It
        /// may be null or empty, which LogConsistencyMessage treats as nothing to report.
        /// </summary>
        private readonly string m_consCheckMsg;
        private readonly ICheckConsistencyMethodData m_checkData;
        private readonly ICoreObject m_controllerIF;
        private readonly ICoreObject m_decentralIF;
        private readonly RedundancyLevel m_redLevel;

        public SupportedRedundancyLevelCCLogger(string consCheckMsg, ICheckConsistencyMethodData checkData, ICoreObject controllerIF, ICoreObject decentralIF, RedundancyLevel redLevel)
        {
            m_consCheckMsg = consCheckMsg;
            m_checkData = checkData ?? throw new System.ArgumentNullException(nameof(checkData));
            m_controllerIF = controllerIF ?? throw new System.ArgumentNullException(nameof(controllerIF));
            m_decentralIF = decentralIF ?? throw new System.ArgumentNullException(nameof(decentralIF));
            m_redLevel = redLevel;
        }

        /// <summary>
        /// The decentral interface's parent is used both as the device name source and as the
        /// anchor of the LogicalNet location navigator attached to the message.
        /// </summary>
        internal void LogConsistencyMessage()
        {
            if (string.IsNullOrEmpty(m_consCheckMsg))
                return;

            ICoreObject team = m_decentralIF.GetParent();
            ILocationNavigator navigator = GeneralUtilities.GetLocationNavigator(team, "LogicalNet", string.Empty, string.Empty, null);
            ICoreObject projCpu = m_controllerIF.GetParent();
            string cpuName = AttributeUtilities.GetName(projCpu);
            string deviceName = AttributeUtilities.GetName(team);
            // Every case builds three message parameters, but their order differs. The level
            // messages take device, level and CPU, while the both-PLCs message takes device, CPU
            // and partner name.
            switch (m_consCheckMsg)
            {
                case "CC_ERROR_SYSRED_UNSUPPORTED_REDUNDANCYLEVEL_HWCN":
                    var ccError_REDUNDANCYLEVEL_HWCN = new MessageCellParameters(navigator, new object[3]
                        {
                            deviceName,
                            GetRedundancyLevelDefinition(m_redLevel),
                            cpuName
                        });
                    Log("CC_ERROR_SYSRED_UNSUPPORTED_REDUNDANCYLEVEL_HWCN", ccError_REDUNDANCYLEVEL_HWCN, ActionReturnCode.Failure);
                    break;
                // The third parameter is the CPU's redundant partner name. It is an empty string
                // when the CPU has no partner.
                case "CC_ERROR_SYSRED_MUST_ASSIGNED_BOTH_PLCS":
                    var ccError_MUST_ASSIGNED_BOTH_PLCS = new MessageCellParameters(navigator, new object[3]
                        {
                            deviceName,
                            cpuName,
                            GetRedundantPartnerName(projCpu),
                        });
                    Log("CC_ERROR_SYSRED_MUST_ASSIGNED_BOTH_PLCS", ccError_MUST_ASSIGNED_BOTH_PLCS, ActionReturnCode.Failure);
                    break;
                case "CC_ERROR_SYSRED_UNSUPPORTED_REDUNDANCYLEVEL":
                    var ccError_UNSUPPORTED_REDUNDANCYLEVEL = new MessageCellParameters(navigator, new object[3]
                        {
                            deviceName,
                            GetRedundancyLevelDefinition(m_redLevel),
                            cpuName
                        });
                    Log("CC_ERROR_SYSRED_UNSUPPORTED_REDUNDANCYLEVEL", ccError_UNSUPPORTED_REDUNDANCYLEVEL, ActionReturnCode.Failure);
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Logs under the service id used by RedundantConfigurationResultDto, then marks the same
        /// config object with the given return code. The message is logged before the code is set.
        /// </summary>
        private void Log(string msg, MessageCellParameters param, ActionReturnCode code)
        {
            m_checkData.Log(m_decentralIF.GetConfigObject(), "PnFunctionsSystemRedundancyFeedback", msg, param, string.Empty);
            m_checkData.SetReturnCode(m_decentralIF.GetConfigObject(), code);
        }

        private string GetRedundantPartnerName(ICoreObject cpu)
        {
            ICoreObject redundantPartner = NavigationUtilities.GetRedundantPartner(cpu);
            if (redundantPartner == null)
                return string.Empty;
            return AttributeUtilities.GetName(redundantPartner);
        }

        /// <summary>
        /// Redundancy1 maps to Msg_SysRed_S1, RedundancyS2V2 to Msg_SysRed_R1 and RedundancyS2V3 to
        /// Msg_SysRed_R2. Any other level, for example R0NotConfigured, keeps the Msg_SysRed_S1
        /// default.
        /// </summary>
        private MultiLanguageString GetRedundancyLevelDefinition(RedundancyLevel redLevel)
        {
            var defaultName = new MultiLanguageString("Msg_SysRed_S1", typeof(PNFunctions));

            switch (redLevel)
            {
                case RedundancyLevel.Redundancy1:
                    {
                        defaultName = new MultiLanguageString("Msg_SysRed_S1", typeof(PNFunctions));
                        break;
                    }
                case RedundancyLevel.RedundancyS2V2:
                    {
                        defaultName = new MultiLanguageString("Msg_SysRed_R1", typeof(PNFunctions));
                        break;
                    }
                case RedundancyLevel.RedundancyS2V3:
                    {
                        defaultName = new MultiLanguageString("Msg_SysRed_R2", typeof(PNFunctions));
                        break;
                    }
            }

            return defaultName;
        }
    }
}
