/*
 * Declares port medium-duplex helpers and the port name; the support check takes a byte while the
 * default and name use uint, and casting a uint above 255 to byte loses data.
 */
using Siemens.Welrator.HwConfiguration.Basics.Basics;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.Common.Facades
{
    internal interface IPortUtility
    {
        bool IsMediumDuplexValueSupported(byte currentPortMediumDuplex, IConfigObject targetPort);
        uint GetMediumDuplexDefaultValue(IConfigObject targetPort);
        string GetMediumDuplexName(IConfigObject port, uint value);
        string GetPortName(IConfigObject port);
    }
}
