/*
 * Reads update time attributes: mode and user-adjusted time from an IO device connector, send
 * clock factor from a controller interface, and isochronous state from a decentral interface.
 */
using System.Collections.Generic;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.HwConfiguration.BusinessLogic.Constants.AttributeValues;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.PNInterface.PNIO.PropertyAdapters.UpdateTime
{
    internal interface IAttributeHelper
    {
        PnUpdateTimeMode GetUpdateTimeMode(ICoreObject ioDeviceConnector);
        long GetSendClockFactor(ICoreObject controllerInterfaceSubmodule);
        bool IsPnIsochronModeActive(ICoreObject decentralInterfaceSubmodule);
        long GetUserAdjustedUpdateTime(ICoreObject ioDeviceConnector);
        /// <summary>
        /// Possible update times are floats while the user-adjusted time is a long, so comparing
        /// them needs a conversion.
        /// </summary>
        IList<float> GetPossibleUpdateTimes(ICoreObject ioDeviceConnector);
    }
}
