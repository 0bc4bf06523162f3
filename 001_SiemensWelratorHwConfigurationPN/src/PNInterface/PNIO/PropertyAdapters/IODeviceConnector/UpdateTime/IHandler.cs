/*
 * Pairs the get and set callbacks that a property adapter uses for one update time mode.
 */
using Siemens.Welrator.HwConfiguration.Basics.Basics.Actions;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.PNInterface.PNIO.PropertyAdapters.IODeviceConnector.UpdateTime
{
    internal interface IHandler
    {
        GetPropertyCallback GetHandler { get; }
        SetPropertyCallback SetHandler { get; }
    }
}
