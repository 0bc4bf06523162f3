/*
 * Picks the get and set handler pair for a given update time mode and connector input data.
 */
using Siemens.Welrator.HwConfiguration.BusinessLogic.Constants.AttributeValues;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.PNInterface.PNIO.PropertyAdapters.IODeviceConnector.UpdateTime
{
    internal interface IHandlerFactory
    {
        IHandler Create(PnUpdateTimeMode updateTimeMode, IInputData inputData);
    }
}
