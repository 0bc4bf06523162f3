// Stands in for the host framework's Siemens.Automation.ObjectFrame.Conversion.IConverterSupport: what the
// conversion offers a converter.
namespace Siemens.Automation.ObjectFrame.Conversion
{
    public interface IConverterSupport
    {
    }
}
