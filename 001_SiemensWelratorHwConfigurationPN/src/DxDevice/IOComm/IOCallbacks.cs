/*
 * Delegate types for reading and writing a property through an IIOPropertyAdapter, with the value
 * passed as object in both directions.
 */
using Siemens.Welrator.HwConfiguration.PNFunctions.DxDevice.Basics.Interfaces;
namespace Siemens.Welrator.HwConfiguration.PNFunctions.DxDevice.IOComm
{
    public delegate object IOGetPropertyCallback(IIOPropertyAdapter adapter);
    public delegate void IOSetPropertyCallback(IIOPropertyAdapter adapter, object propertyValue);  
}
