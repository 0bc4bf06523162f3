using Siemens.Welrator.Safety.Interface.FOM;

namespace Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.ElementCreation
{
    /// <summary>
    /// Answers the safety-mode deactivation questions for the plain program representation of a
    /// runtime group.
    /// </summary>
    internal class PlainDisableSafetyModeDataProvider : DisableSafetyModeDataProviderBase
    {
        /// <summary>
        /// Determines whether [has disable safety mode support block].
        /// </summary>
        /// <param name="runtimegroup">The runtime group represented by the FOM.</param>
        /// <returns><c>true</c> depending on given FCPU.FProgramSettings and <see cref="IFrameLogicBlocks"/>.</returns>
        public override bool HasDisableSafetyModeSupportBlock(IFRuntimegroup runtimegroup)
        {
            // The classic and timeout variants exclude each other, so at most one of the two flags
            // below can be true.
            var isTimeoutSupported = IsSafetyModeTimeoutSupportedBySw(runtimegroup.FCpu);
            var hasClassicUsageBlockTypes = !isTimeoutSupported && runtimegroup.FrameLogicBlocks.HasSystemAckOpInstance;
            // The timeout variant checks the failsafe program's frame logic blocks, whereas the
            // classic variant checks the runtime group's own blocks.
            var hasTimeoutUsageBlockTypes = isTimeoutSupported && runtimegroup.FCpu.FailsafeProgram.FrameLogicBlocks.HasCtrlSm;

            // Even when a matching support block exists, the result stays false unless the program
            // settings allow safety mode to be disabled.
            return runtimegroup.FCpu.FProgramSettings.SafetyModeCanBeDisabled && (hasClassicUsageBlockTypes || hasTimeoutUsageBlockTypes);
        }

        /// <summary>
        /// Determines whether [is timeout supported] [the specified runtime group].
        /// </summary>
        /// <param name="runtimegroup">The runtimegroup.</param>
        /// <returns><c>true</c>, if timeout is supported, otherwise <c>false</c>.</returns>
        public override bool IsTimeoutSupported(IFRuntimegroup runtimegroup)
        {
            return IsSafetyModeTimeoutSupportedBySw(runtimegroup.FCpu) && runtimegroup.FCpu.FProgramSettings.SafetyModeCanBeDisabled && runtimegroup.FCpu.FailsafeProgram.FrameLogicBlocks.HasCtrlSm;
        }

        /// <summary>
        /// Gets the configurated timeout value stored in module.
        /// </summary>
        /// <param name="runtimegroup">The runtimegroup.</param>
        /// <returns>
        /// Returns the configurated value if supported, otherwise 0.
        /// </returns>
        public override uint GetConfiguratedTimeoutValue(IFRuntimegroup runtimegroup)
        {
            // Any configured timeout is ignored and 0 is returned unless all three timeout
            // conditions hold.
            return IsTimeoutSupported(runtimegroup) ? runtimegroup.FCpu.FProgramSettings.SafetyModeDeactivationTimeOut : 0;
        }
    }
}
