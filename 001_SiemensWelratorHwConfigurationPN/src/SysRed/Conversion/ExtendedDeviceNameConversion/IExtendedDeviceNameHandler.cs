using Siemens.Welrator.HwConfiguration.Basics.Basics;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.SysRed.Conversion.ExtendedDeviceNameConversion
{
    internal interface IExtendedDeviceNameHandler
    {
        /// <summary>
        /// Add ACF_UsePnNameExtension attribute to nodeObject,
        /// if nodeObject is not an IO PN device
        /// Attribute value is set to true
        /// </summary>
        void AddUseExtendedDeviceNameAttributeIfNecessary(IConfigBase nodeObject);
    }
}
