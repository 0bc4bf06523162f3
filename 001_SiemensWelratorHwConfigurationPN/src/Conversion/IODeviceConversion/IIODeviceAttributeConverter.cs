/*
 * Declares a parameterless, void conversion of IO device attributes.
 */
namespace Siemens.Welrator.HwConfiguration.PNFunctions.Conversion.IODeviceConversion
{
    public interface IIODeviceAttributeConverter
    {
        void ConvertAttributes();
    }
}
