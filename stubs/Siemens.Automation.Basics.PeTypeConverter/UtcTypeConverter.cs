// Stands in for the host framework's Siemens.Automation.Basics.PeTypeConverter.UtcTypeConverter: converts
// date and time values to and from text.
namespace Siemens.Automation.Basics.PeTypeConverter
{
    public class UtcTypeConverter : System.ComponentModel.DateTimeConverter
    {
    }
}
