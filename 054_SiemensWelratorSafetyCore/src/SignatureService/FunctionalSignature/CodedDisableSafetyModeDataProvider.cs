using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.FOM.Pathes;
using System;
using DisableSafetyModeDataProviderBase = global::Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.ElementCreation.DisableSafetyModeDataProviderBase;

namespace Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature
{
    /// <summary>
    /// defines the data provider which can distinguish if FRuntimegroup is supporting the feature of hybrid
    /// states as well as the information of MaxPsm Values used as timeout for the call of the ctrlSM instance
    /// </summary>
    internal class CodedDisableSafetyModeDataProvider : DisableSafetyModeDataProviderBase
    {
        private readonly IFailsafeDevSetting m_FailsafeDevSetting;
        /// <summary>
        /// Interface member of the ctrlSM instance that holds the watchdog time, read in
        /// milliseconds.
        /// </summary>
        private const string WdTimeMemberName = "dnMode_WD_TIME";

        public CodedDisableSafetyModeDataProvider(IFailsafeDevSetting failsafeDevSetting)
        {
            m_FailsafeDevSetting = failsafeDevSetting ?? throw new ArgumentNullException("failsafeDevSetting");
        }

        /// <summary>
        /// Returns whether either CTRL_EXT_SM or SYSTEM_ACK will be part of the signature. Determines both cases depending
        /// on the runtimegroup for which the signature should be generated.
        /// </summary>
        /// <param name="runtimegroup">The runtimegroup for which this functionSignature is built</param>
        /// <returns>True if one of the functions CTRL_EXT_SM or SYSTEM_ACK should be available, otherwise
        /// the method is going to return false</returns>
        public override bool HasDisableSafetyModeSupportBlock(IFRuntimegroup runtimegroup)
        {
            // With timeout support the ctrlSM instance decides, without it the system
            // acknowledgement instance does; only one of the two is ever consulted.
            bool timeoutSupported = IsSafetyModeTimeoutSupportedBySw(runtimegroup.FCpu);

            return timeoutSupported && runtimegroup.FrameLogicBlocks.HasCtrlSmInstance ||
                  !timeoutSupported && runtimegroup.FrameLogicBlocks.HasSystemAckOpInstance;
        }

        /// <summary>
        /// Returns whether the call of CTRL_SM is using a timeout or not. The method is evaluating whether for the given
        /// runtimegroup a crtlSM instance for the call is available and if the firmware is supporting the call with calback
        /// value
        /// </summary>
        /// <param name="runtimegroup">The runtimegroup for which this functionSignature is built</param>
        /// <returns>True if the firmware is supporting the timeout and a ctrlSM instance is available, otherwise false</returns>
        public override bool IsTimeoutSupported(IFRuntimegroup runtimegroup)
        {
            return IsSafetyModeTimeoutSupportedBySw(runtimegroup.FCpu) && runtimegroup.FrameLogicBlocks.HasCtrlSmInstance;
        }

        /// <summary>
        /// Returns the configured callback value of WD_TIME if the ctrlSM is used and the firmware
        /// is supporting the timeout. The WD_TIME value is returned in minutes
        /// </summary>
        /// <param name="runtimegroup">The runtimegroup for which this functionSignature is built</param>
        /// <returns>The callback value in minutes, if supported by the firmware, or 0 if it is not available
        /// or the firmware is not supporting the call with callback value</returns>
        public override uint GetConfiguratedTimeoutValue(IFRuntimegroup runtimegroup)
        {
            // Stays 0 when the timeout is unsupported, no ctrlSM instance exists or the member is
            // missing.
            uint wdTimeMinutes = 0;

            if (IsTimeoutSupported(runtimegroup) && runtimegroup.FrameLogicBlocks.HasCtrlSmInstance)
            {
                IFDataMember wdTime = runtimegroup.FrameLogicBlocks.CtrlSmInstance.BlockInterface.GetChildByNameOrDefault(WdTimeMemberName);

                if (wdTime != null)
                {
                    // Integer division truncates: 150000 ms gives 2 minutes, and anything under
                    // 60000 ms gives 0.
                    wdTimeMinutes = wdTime.GetValue<uint>() / 60000;
                    if (m_FailsafeDevSetting.IsDeveloperSettingActive(DevelopmentSettings.SPEEDCNN_875))
                    {
                        // Under this developer setting 1023 is added to the computed minutes, so 2
                        // minutes becomes 1025.
                        wdTimeMinutes += 1023;
                    }
                }
            }

            return wdTimeMinutes;
        }
    }
}
