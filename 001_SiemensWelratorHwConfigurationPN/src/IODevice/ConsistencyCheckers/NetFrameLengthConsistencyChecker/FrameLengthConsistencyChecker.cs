/*
 * Checks an IO device interface submodule's cyclic frame lengths against the interface's
 * configured maxima and raises warnings when they are exceeded. Both checks combine the main SLC
 * input with the PISD SLC input given at construction. CheckNetFrameLengths compares net input,
 * output and total lengths. CheckGrossFrameLengths applies per-direction gross limits that depend
 * on frame class, security selection, local I-device use and the number of application relations,
 * and then a total gross limit. Each violation is logged against the submodule and sets its return
 * code to ReturnWarning, so one call can produce several warnings.
 */
using System;
using Siemens.Automation.CommonServices;
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.Basics.Basics.Actions;
using Siemens.Welrator.HwConfiguration.Basics.Utilities;
using Siemens.Welrator.HwConfiguration.BusinessLogic.Constants.AttributeValues;
using Siemens.Welrator.HwConfiguration.PNFunctions._Helper;
using Siemens.Welrator.HwConfiguration.PNFunctions.Common;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.IODevice.ConsistencyCheckers.NetFrameLengthConsistencyChecker
{
    internal class FrameLengthConsistencyChecker : IFrameLengthConsistencyChecker
    {
        /// <summary>
        /// Message keys passed to Log; the gross keys go through SetConsistencyMessage, and the net
        /// keys are logged directly in CheckNetFrameLengths.
        /// </summary>
        private const string s_InputGrossFrameLengthExceeded = "CC_INPUT_GROSS_FRAME_LENGTH_EXCEEDED";
        private const string s_OutputGrossFrameLengthExceeded = "CC_OUTPUT_GROSS_FRAME_LENGTH_EXCEEDED";
        private const string s_TotalGrossFrameLengthExceeded = "CC_TOTAL_GROSS_FRAME_LENGTH_EXCEEDED";
        private const string s_InputNetFrameLengthExceeded = "CC_INPUT_NET_FRAME_LENGTH_EXCEEDED";
        private const string s_OutputNetFrameLengthExceeded = "CC_OUTPUT_NET_FRAME_LENGTH_EXCEEDED";
        private const string s_TotalNetFrameLengthExceeded = "CC_TOTAL_NET_FRAME_LENGTH_EXCEEDED";

        /// <summary>
        /// Fixed per-direction gross limit used instead of the interface maxima when frame class 3
        /// and security class 2/3 are both selected.
        /// </summary>
        private const int s_MaximumLengthInFrameClass3 = 1464;
        /// <summary>
        /// Upper bound for every non-class-3 per-direction gross limit; Math.Min caps the interface
        /// maximum, so an interface maximum of 1500 gives 1440 and a maximum of 1024 stays 1024.
        /// </summary>
        private const int s_MaxFlexModuleLength = 1440;

        /// <summary>
        /// Receives every log entry and return code written by both checks.
        /// </summary>
        private readonly ICheckConsistencyMethodData m_CheckData;
        private readonly ParamObjectRefreshSlcInput m_SlcInput;
        /// <summary>
        /// Second SLC input whose lengths are always added to those of the main input, in both the
        /// net and the gross sums.
        /// </summary>
        private readonly ParamObjectRefreshSlcInput m_PisdSlcInput;
        /// <summary>
        /// Source of the net and gross maxima; the values are read again on each call rather than
        /// cached.
        /// </summary>
        private readonly IFrameLengthMaxValuesOnIF m_FrameLengthMaxValuesOnIF;

        /// <summary>
        /// All four dependencies are required, and a null one throws here, so the check methods do
        /// not test these fields again.
        /// </summary>
        public FrameLengthConsistencyChecker(ICheckConsistencyMethodData checkData, ParamObjectRefreshSlcInput slcInput, ParamObjectRefreshSlcInput pisdSlcInput, IFrameLengthMaxValuesOnIF netFrameLengthConsistencyCheckerDto)
        {
            m_CheckData = checkData ?? throw new ArgumentNullException(nameof(checkData));
            m_SlcInput = slcInput ?? throw new ArgumentNullException(nameof(slcInput));
            m_PisdSlcInput = pisdSlcInput ?? throw new ArgumentNullException(nameof(pisdSlcInput));
            m_FrameLengthMaxValuesOnIF = netFrameLengthConsistencyCheckerDto ?? throw new ArgumentNullException(nameof(netFrameLengthConsistencyCheckerDto));
        }

        /// <summary>
        /// Net check; each message carries the overshoot (actual length minus maximum), not the
        /// actual length.
        /// </summary>
        public void CheckNetFrameLengths(IConfigBase deviceInterfaceSubmodule)
        {
            if (deviceInterfaceSubmodule == null)
            {
                throw new ArgumentNullException(nameof(deviceInterfaceSubmodule));
            }

            // A maximum of zero disables the matching comparison below.
            int maxInputNetFrameLength = m_FrameLengthMaxValuesOnIF.PnIoMaxDeviceInputNettoDataLength;
            int maxOutputNetFrameLength = m_FrameLengthMaxValuesOnIF.PnIoMaxDeviceOutputNettoDataLength;
            int maxTotalNetFrameLength = m_FrameLengthMaxValuesOnIF.PnIoMaxDeviceNettoDataLength;

            // For each SLC input whose PnIoNettoDataLengthIncludesIOxS flag is set, IoPSLength is
            // added on the input side and IoCSLength on the output side; for example, main net
            // input 100 with IoPS 10 and the flag set, plus PISD net input 20 with the flag clear,
            // gives 130.
            long inputFrameLength = m_SlcInput.InputNetFrameLength + (m_SlcInput.PnIoNettoDataLengthIncludesIOxS ? m_SlcInput.IoPSLength : 0)
                                     + m_PisdSlcInput.InputNetFrameLength + (m_PisdSlcInput.PnIoNettoDataLengthIncludesIOxS ? m_PisdSlcInput.IoPSLength : 0);
            long outputFrameLength = m_SlcInput.OutputNetFrameLength + (m_SlcInput.PnIoNettoDataLengthIncludesIOxS ? m_SlcInput.IoCSLength : 0)
                                     + m_PisdSlcInput.OutputNetFrameLength + (m_PisdSlcInput.PnIoNettoDataLengthIncludesIOxS ? m_PisdSlcInput.IoCSLength : 0);

            // With a maximum of 120 and the example input of 130, the logged parameter is 10.
            if (inputFrameLength > maxInputNetFrameLength && maxInputNetFrameLength != 0)
            {
                m_CheckData.Log(deviceInterfaceSubmodule,
                   "PnFunctionsInterfaceSubmodulesFeedback",
                   s_InputNetFrameLengthExceeded,
                   new MessageCellParameters(null, inputFrameLength - maxInputNetFrameLength),
                   "AdvancedOptions");

                m_CheckData.SetReturnCode(deviceInterfaceSubmodule, ActionReturnCode.ReturnWarning);
            }

            if (outputFrameLength > maxOutputNetFrameLength && maxOutputNetFrameLength != 0)
            {
                m_CheckData.Log(deviceInterfaceSubmodule,
                   "PnFunctionsInterfaceSubmodulesFeedback",
                   s_OutputNetFrameLengthExceeded,
                   new MessageCellParameters(null, outputFrameLength - maxOutputNetFrameLength),
                   "AdvancedOptions");

                m_CheckData.SetReturnCode(deviceInterfaceSubmodule, ActionReturnCode.ReturnWarning);
            }

            // The total uses the same combined sums, so a device can pass both direction checks
            // and still fail here; for example, 600 input plus 600 output exceeds a total maximum
            // of 1000 by 200.
            if (inputFrameLength + outputFrameLength > maxTotalNetFrameLength && maxTotalNetFrameLength != 0)
            {
                m_CheckData.Log(deviceInterfaceSubmodule,
                    "PnFunctionsInterfaceSubmodulesFeedback",
                    s_TotalNetFrameLengthExceeded,
                    new MessageCellParameters(null, (inputFrameLength + outputFrameLength) - maxTotalNetFrameLength),
                    "AdvancedOptions");
                m_CheckData.SetReturnCode(deviceInterfaceSubmodule, ActionReturnCode.ReturnWarning);
            }
        }

        /// <summary>
        /// Gross check; when slcInputIDevice is given, it replaces the main SLC input for the
        /// per-direction lengths and the total, while the PISD input is still added to the total.
        /// </summary>
        public void CheckGrossFrameLengths(IConfigBase deviceInterfaceSubmodule, ParamObjectRefreshSlcInput slcInputIDevice = null)
        {
            ParamObjectRefreshSlcInput tempSlcInput = null;

            tempSlcInput = slcInputIDevice == null ? m_SlcInput : slcInputIDevice;

            int maxInputGrossFrameLength = m_FrameLengthMaxValuesOnIF.PnIoMaxDeviceInputDataLength;
            int maxOutputGrossFrameLength = m_FrameLengthMaxValuesOnIF.PnIoMaxDeviceOutputDataLength;
            int maxTotalGrossFrameLength = m_FrameLengthMaxValuesOnIF.PnIoMaxDeviceDataLength;

            // The total adds input and output gross lengths of both SLC inputs; for example, 400 +
            // 300 + 50 + 50 = 800.
            long totalFrameLength = tempSlcInput.InputGrossFrameLength + tempSlcInput.OutputGrossFrameLength
                                     + m_PisdSlcInput.InputGrossFrameLength + m_PisdSlcInput.OutputGrossFrameLength;

            var sharedDevices = IntegratedSharedIAndIoDeviceService.GetSharedDeviceInfo(deviceInterfaceSubmodule.CoreObject);
            // External ARs come from the shared-device info, and internal ARs come from a
            // submodule attribute read with a fallback argument of 1.
            int numberOfExternalARs = (int)sharedDevices.PnIoNumberOfARExternal;
            int numberOfInternalARs = ((IConfigObject)deviceInterfaceSubmodule).AttributeAccess.GetAnyAttribute<int>("PnIoNumberOfInternalARs", new AttributeAccessCode(), 1);
            // At least one association is assumed, so 0 external and 0 internal ARs still give 1.
            int opAssociations = Math.Max(1, numberOfExternalARs + numberOfInternalARs);

            IDecentralInterfaceSystemRedundancy redInterface = ((IConfigObject)deviceInterfaceSubmodule).AcfManager.GetSingleAcfByInterface(typeof(IDecentralInterfaceSystemRedundancy)) as IDecentralInterfaceSystemRedundancy;

            // S2b system redundancy forces the association count to 2 and doubles the total; for
            // example, 800 becomes 1600 against the total maximum, and with slcInputIDevice given,
            // the per-direction checks are then skipped.
            if (redInterface != null && redInterface.RedundancyLevel() == RedundancyLevel.S2b)
            {
                opAssociations = 2;
                totalFrameLength = totalFrameLength * 2;
            }

            // Stays None when no IO system connector is found, and in that case the frame-class-3
            // branch is skipped.
            PnIoFrameClass frameClass = PnIoFrameClass.None;

            // Per-direction checks run only without slcInputIDevice, or with it when exactly one
            // operational association results.
            if (slcInputIDevice == null || (slcInputIDevice != null && opAssociations == 1))
            {
                if (deviceInterfaceSubmodule.ConfigObjectType != null)
                {
                    IConfigBase parentIOsystem = NavigationUtilities.GetIODeviceIOSystemConnector((IConfigObject)((IConfigObject)deviceInterfaceSubmodule).ConfigObject);

                    if (parentIOsystem != null)
                    {
                        frameClass = (PnIoFrameClass)((IConfigObject)parentIOsystem).AttributeAccess.GetAnyAttribute<long>("PnIoFrameClass", new AttributeAccessCode(), 0L);
                    }

                    // With frame class 3 and security class 2/3, only the fixed 1464 limit is
                    // checked per direction, and the early return also skips the flex-module
                    // checks and the total gross check.
                    if (frameClass == PnIoFrameClass.PnIoFrameClass3 && SecurityClass23Helper.IsSecurityClass23Selected(deviceInterfaceSubmodule))
                    {
                        if (tempSlcInput.InputGrossFrameLength > s_MaximumLengthInFrameClass3)
                        {
                            SetConsistencyMessage(m_CheckData, deviceInterfaceSubmodule, s_InputGrossFrameLengthExceeded, new MessageCellParameters(null, tempSlcInput.InputGrossFrameLength, s_MaximumLengthInFrameClass3));
                        }

                        if (tempSlcInput.OutputGrossFrameLength > s_MaximumLengthInFrameClass3)
                        {
                            SetConsistencyMessage(m_CheckData, deviceInterfaceSubmodule, s_OutputGrossFrameLengthExceeded, new MessageCellParameters(null, tempSlcInput.OutputGrossFrameLength, s_MaximumLengthInFrameClass3));
                        }

                        return;
                    }
                }

                // For a local I-device, the capped limit is multiplied by the external AR count;
                // for example, an input maximum of 1500 with 2 external ARs gives min(1500, 1440)
                // * 2 = 2880. With no external ARs, the check is suppressed.
                if (tempSlcInput.IsLocalIDeviceUsecase)
                {
                    int maxFrameLengthModule = Math.Min(maxInputGrossFrameLength, s_MaxFlexModuleLength) * Math.Max(1, numberOfExternalARs);

                    if (tempSlcInput.InputGrossFrameLength > maxFrameLengthModule && numberOfExternalARs > 0)
                    {
                        SetConsistencyMessage(m_CheckData, deviceInterfaceSubmodule, s_InputGrossFrameLengthExceeded, new MessageCellParameters(null, tempSlcInput.InputGrossFrameLength, maxFrameLengthModule));
                    }

                    maxFrameLengthModule = Math.Min(maxOutputGrossFrameLength, s_MaxFlexModuleLength) * Math.Max(1, numberOfExternalARs);

                    if (tempSlcInput.OutputGrossFrameLength > maxFrameLengthModule && numberOfExternalARs > 0)
                    {
                        SetConsistencyMessage(m_CheckData, deviceInterfaceSubmodule, s_OutputGrossFrameLengthExceeded, new MessageCellParameters(null, tempSlcInput.OutputGrossFrameLength, maxFrameLengthModule));
                    }
                }
                else
                {
                    // Otherwise the capped limit applies once, whatever the AR count.
                    if (tempSlcInput.InputGrossFrameLength > Math.Min(maxInputGrossFrameLength, s_MaxFlexModuleLength))
                    {
                        SetConsistencyMessage(m_CheckData, deviceInterfaceSubmodule, s_InputGrossFrameLengthExceeded, new MessageCellParameters(null, tempSlcInput.InputGrossFrameLength, Math.Min(maxInputGrossFrameLength, s_MaxFlexModuleLength)));
                    }

                    if (tempSlcInput.OutputGrossFrameLength > Math.Min(maxOutputGrossFrameLength, s_MaxFlexModuleLength))
                    {
                        SetConsistencyMessage(m_CheckData, deviceInterfaceSubmodule, s_OutputGrossFrameLengthExceeded, new MessageCellParameters(null, tempSlcInput.OutputGrossFrameLength, Math.Min(maxOutputGrossFrameLength, s_MaxFlexModuleLength)));
                    }
                }
            }

            // Reached on every path except the frame-class-3 early return; the message carries the
            // possibly doubled total and the limit, not the overshoot.
            if (totalFrameLength > maxTotalGrossFrameLength)
            {
                SetConsistencyMessage(m_CheckData, deviceInterfaceSubmodule, s_TotalGrossFrameLengthExceeded, new MessageCellParameters(null, totalFrameLength, maxTotalGrossFrameLength));
            }
        }

        /// <summary>
        /// Shared reporter for gross violations; it returns without effect on a null data object or
        /// submodule, logs under the PnIDeviceCommunication category and marks a warning.
        /// </summary>
        private void SetConsistencyMessage(ICheckConsistencyMethodData checkData, IConfigBase deviceInterfaceSubmodule, string errorMessage, MessageCellParameters parameters)
        {
            if (checkData == null)
            {
                return;
            }

            if (deviceInterfaceSubmodule == null)
            {
                return;
            }

            checkData.Log(deviceInterfaceSubmodule,
                          "PnFunctionsInterfaceSubmodulesFeedback",
                          errorMessage,
                          parameters,
                          "PnIDeviceCommunication");

            checkData.SetReturnCode(deviceInterfaceSubmodule, ActionReturnCode.ReturnWarning);
        }
    }
}
