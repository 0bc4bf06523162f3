/*
 * Validates an update time that a user enters for an IO-device connector and reports any problem
 * through an IErrorInfo. ValidateValue only handles float input. It calls
 * SecondLevelValidationUpdateTime and turns the error it gets back into a resource message with
 * ErrorState.Error. The second-level check uses the device's PN frame data, the update time mode,
 * the controller's send clock and the isochronous flag, and finally the list of possible update
 * times. Every value within 0.001 of an allowed time is accepted.
 */
using Siemens.Automation.Basics.DataBinding;
using Siemens.Welrator.HwConfiguration.BusinessLogic.Constants.AttributeValues;
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.Basics.Utilities;
using Siemens.Welrator.HwConfiguration.Model;
using Siemens.Welrator.HwConfiguration.PNFunctions.Common;
using System;
using System.Collections.Generic;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.PNInterface.PNIO.PropertyAdapters.IODeviceConnector.UpdateTime
{
  internal class Validator : IValidator
  {
    /// <summary>
    /// Returns true in every case. The outcome of validation is carried only in errorInfo, which is
    /// left untouched when no error is found.
    /// </summary>
    public bool ValidateValue(IInputData inputData, PnUpdateTimeMode updateTimeMode, object input, IErrorInfo errorInfo)
    {
      if (inputData == null)
        throw new ArgumentNullException(nameof (inputData));
      // Input that is not a float, or a null errorInfo, skips validation entirely.
      if (!(input is float input1 ) || errorInfo == null)
        return true;
      switch (this.SecondLevelValidationUpdateTime(inputData, updateTimeMode, input1))
      {
        case UpdateTimeError.ValidationErrorNoUpdateTime:
          errorInfo.ErrorDescription = Utility.GetResourceString("Msg_ValidationErrorNoUpdateTime");
          errorInfo.ErrorState = ErrorState.Error;
          return true;
        case UpdateTimeError.ValidationErrorUpdateTimeNotApplicable:
          errorInfo.ErrorDescription = Utility.GetResourceString("Msg_ValidationErrorUpdateTimeNotApplicable");
          errorInfo.ErrorState = ErrorState.Error;
          return true;
        case UpdateTimeError.ValidationErrorUpdateTimeNotEqualSendClock:
          errorInfo.ErrorDescription = Utility.GetResourceString("Msg_ValidationErrorUpdateTimeNotEqualSendClock");
          errorInfo.ErrorState = ErrorState.Error;
          return true;
        // Covers UpdateTimeError.Empty and any other value, and reports no error.
        default:
          return true;
      }
    }

    private UpdateTimeError SecondLevelValidationUpdateTime(
      IInputData inputData,
      PnUpdateTimeMode updateTimeMode,
      float inputValue)
    {
      // A connector that is not linked to a master system is not validated, so it reports no
      // error.
      if (inputData.IODeviceConnector.GetLinkedObject(DeviceItemBaseData.HeadModuleToMastersystem) == null)
        return UpdateTimeError.Empty;
      List<IPnFrameData> devicePnFrameDataList = NavigationUtilities.GetPnFrameDataListOfIODevice(inputData.IODeviceConnectorConfig, false);
      // Only the first frame-data entry is inspected. If it lists no possible reduction ratios, no
      // update time can be chosen at all.
      if (devicePnFrameDataList != null && devicePnFrameDataList.Count > 0 && devicePnFrameDataList[0].PossibleReductionRatios.Count == 0)
        return UpdateTimeError.ValidationErrorNoUpdateTime;
      // In fixed mode only zero is rejected. The method returns before the possible-update-time
      // loop, so that list is never consulted.
      if (updateTimeMode == PnUpdateTimeMode.FixedUpdateTimeMode)
      {
        if ((double) inputValue == 0.0)
          return UpdateTimeError.ValidationErrorNoUpdateTime;
        return UpdateTimeError.Empty;
      }
      else
      {
        IConfigObject userAdjustedConfig = inputData.GetControllerInterfaceSubmoduleConfig();
        if (userAdjustedConfig != null)
        {
          AttributeAccessCode attributeAccessCode = new AttributeAccessCode();

          // Converts the send clock factor by multiplying by 0.03125. For example, a factor of 32
          // gives 32 × 0.03125 = 1.0, and a missing attribute gives 0.
          float sendClock() => userAdjustedConfig.AttributeAccess.GetAnyAttribute<long>("PnIoSendClockFactor", attributeAccessCode, 0L) * 0.03125f;

          if (devicePnFrameDataList != null && devicePnFrameDataList.Count > 0 && devicePnFrameDataList[0].DeviceLocalReductionRatio == 0L)
          {
            // Reads the same way from the connector's user-adjusted update time. A failed read, or
            // a stored value equal to the input, is reported as not applicable.
            float asSingle = inputData.IODeviceConnectorConfig.AttributeAccess.GetAnyAttribute<long>("PnIoUserAdjustedUpdTime", attributeAccessCode, 0L) * 0.03125f;
            if (!attributeAccessCode.IsOkay || (double) asSingle == (double) inputValue)
              return UpdateTimeError.ValidationErrorUpdateTimeNotApplicable;
          }
          bool anyAttribute = inputData.InterfaceSubmoduleConfig.AttributeAccess.GetAnyAttribute<bool>("PnIsochron", attributeAccessCode.GetNew(), false);
          // For isochronous operation the input has to match the send clock within 0.001. For
          // example, a send clock of 1.0 with an input of 2.0 differs by 1.0 and is rejected.
          if (anyAttribute && (double) Math.Abs(inputValue - sendClock()) > 1.0 / 1000.0)
            return UpdateTimeError.ValidationErrorUpdateTimeNotEqualSendClock;
        }
      }
      // This step is reached in the non-fixed modes, and also when there is no controller
      // interface config.
      foreach (float possibleUpdateTime in CheckConsistencyUtility.GetPossibleUpdateTimes(inputData.IODeviceConnectorConfig))
      {
        if ((double) Math.Abs(possibleUpdateTime - inputValue) < 1.0 / 1000.0)
          return UpdateTimeError.Empty;
      }
      // No possible update time lies within 0.001 of the input.
      return UpdateTimeError.ValidationErrorUpdateTimeNotApplicable;
    }
  }
}
