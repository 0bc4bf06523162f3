/*
 * Picks the handler that supplies get and set callbacks for an update time mode. Automatic maps to
 * AutomaticHandler, and every other value maps to ManualHandler.
 */
using Siemens.Welrator.HwConfiguration.BusinessLogic.Constants.AttributeValues;
using System;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.PNInterface.PNIO.PropertyAdapters.IODeviceConnector.UpdateTime
{
    internal class HandlerFactory : IHandlerFactory
    {
        public IHandler Create(PnUpdateTimeMode updateTimeMode, IInputData inputData)
        {
            if(inputData == null)
            {
                throw new ArgumentNullException(nameof(inputData));
            }

            switch (updateTimeMode)
            {
                case PnUpdateTimeMode.Automatic:
                    return new AutomaticHandler(inputData);
                case PnUpdateTimeMode.Manual_2ms:
                case PnUpdateTimeMode.Manual_4ms:
                case PnUpdateTimeMode.Manual_20ms:
                case PnUpdateTimeMode.Manual_40ms:
                // Because default shares this branch, an undefined PnUpdateTimeMode value also
                // yields a ManualHandler rather than an exception.
                default:
                    return new ManualHandler(inputData);
            }
        }
    }
}
