/*
 * Builds the list of named values for an IO device connector from the update time input data.
 */
using System.Collections.Generic;
using Siemens.Welrator.HwConfiguration.Basics.Basics.Actions;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.PNInterface.PNIO.PropertyAdapters.IODeviceConnector.UpdateTime
{
    internal interface INamedValueService
    {
        List<NamedValue> CreateNamedValues(IInputData inputData);
    }
}
