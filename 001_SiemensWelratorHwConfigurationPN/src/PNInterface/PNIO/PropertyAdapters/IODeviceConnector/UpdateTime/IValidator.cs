/*
 * Validates an entered update time value for a given mode, returning a bool and taking an error
 * info object for details.
 */
using Siemens.Automation.Basics.DataBinding;
using Siemens.Welrator.HwConfiguration.BusinessLogic.Constants.AttributeValues;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.PNInterface.PNIO.PropertyAdapters.IODeviceConnector.UpdateTime
{
    internal interface IValidator
    {
        bool ValidateValue(IInputData inputData, PnUpdateTimeMode updateTimeMode, object input, IErrorInfo errorInfo);
    }
}
