// Stands in for the host framework's Siemens.Automation.ObjectFrame.Conversion.IConverter: converts one
// object of an older project version; true when it changed the object.
namespace Siemens.Automation.ObjectFrame.Conversion
{
    public interface IConverter
    {
        bool Convert(ICoreObject objectToConvert, IConvertInfo info, IConverterSupport support, IConverterContext context);
    }
}
