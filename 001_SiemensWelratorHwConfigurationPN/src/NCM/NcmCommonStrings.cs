/*
 * Holds string constants shared by the NCM code: a submodule type name, two suffixes, a resource
 * name, a service ID, message keys with CC_ and EX_ prefixes and a command target name. Because
 * they are const, their values are compiled into each caller, so a changed value reaches callers
 * only when they are rebuilt.
 */
namespace Siemens.Welrator.HwConfiguration.PNFunctions.NCM
{
    public class NcmCommonStrings
    {
        // DAP elements
        public const string s_VirtualPnNcmProfiSafeSubmoduleTypeName = "IDevice\\MDD_Virtual_PnNcmProfiSafeSubmodule_1.0";

        public const string s_Length = "Length";

        public const string s_NcmForwardSuffix = "NcmForward";

        public const string s_NcmReverseSuffix = "NcmReverse";

        public const string s_TransferAreaValueChangeResource = "Transfer_Area_Value_Change";
        
        public const string s_PcStationFeedbackServiceId = "PCStationFeedback";
        
        public const string s_ProfiSafeNoAssignmentAllowedCc = "CC_PROFISAFE_NO_ASSIGNMENT_ALLOWED";

        public const string s_ProfiSafeBothLengthZeroNotAllowedCc = "CC_PROFISAFE_BOTH_ZERO_NOT_ALLOWED";

        public const string s_ProfinetDifferentSlotModel = "CC_DIFFERENT_SLOTMODELS";

        public const string s_ProfiSafeNotSupportEx = "EX_PROFISAFE_NOT_SUPPORTED";

        public const string s_PnPdevNotSupportedEx = "EX_PNPDEVDECENTRAL_NOT_SUPPORTED";

        public const string s_ProfiSafeVersionNotSupportEx = "EX_PROFISAFE_VERSION_NOT_SUPPORTED";

        public const string s_NcmIDeviceTransferAreaGridColumnCommandTarget = "Siemens.Simatic.HwConfiguration.PNFunctions.NCM.NcmIDeviceTransferAreaGridColumnCommandTarget";
    }
}
