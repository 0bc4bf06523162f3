// Stands in for the host framework's Siemens.Automation.ObjectFrame.Conversion.IConverterContext: the state
// of the conversion run a converter is called in.
namespace Siemens.Automation.ObjectFrame.Conversion
{
    public interface IConverterContext
    {
    }
}
