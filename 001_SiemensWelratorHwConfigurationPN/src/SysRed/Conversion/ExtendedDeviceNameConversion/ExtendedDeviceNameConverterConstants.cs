/*
 * Holds the request-type name shared by both extended-device-name converters, and the hint text
 * the queuing converter sends with each request.
 */
namespace Siemens.Welrator.HwConfiguration.PNFunctions.SysRed.Conversion.ExtendedDeviceNameConversion
{
    internal class ExtendedDeviceNameConverterConstants
    {
        public const string s_ExtendedDeviceNameRequest = "ExtendedDeviceNameRequest";
        public const string s_AddUseExtendedDeviceNameAttributeHint = "AddUseExtendedDeviceNameAttributeToAcfDecentralSystemRedundancy";
    }
}
