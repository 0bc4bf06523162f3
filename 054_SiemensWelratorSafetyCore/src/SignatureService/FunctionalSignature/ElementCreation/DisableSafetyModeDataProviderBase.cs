/*
 * Abstract base for providers that tell, per runtime group, whether a disable-safety-mode support
 * block exists, whether a timeout is supported and which timeout is configured. It gives
 * subclasses a CPU feature check and a timeout constant of zero.
 */
using Siemens.Welrator.Safety.Interface.FOM;

namespace Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.ElementCreation
{
    abstract class DisableSafetyModeDataProviderBase : IDisableSafetyModeDataProvider
    {
        public abstract bool HasDisableSafetyModeSupportBlock(IFRuntimegroup runtimegroup);
        public abstract uint GetConfiguratedTimeoutValue(IFRuntimegroup runtimegroup);
        public abstract bool IsTimeoutSupported(IFRuntimegroup runtimegroup);

        protected bool IsSafetyModeTimeoutSupportedBySw(IFCpu fCpu)
        {
            // If the CPU has no F-program settings, this returns false without reading
            // FProgramSettings.
            return fCpu.HasFProgramSettings && fCpu.FProgramSettings.FeatureIsSupported(SafetyFeature.TimeoutBehaviorCodeGeneration);
        }

        protected const uint NotConfiguredTimeOutSurrogateValue = 0;
    }
}
