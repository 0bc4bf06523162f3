// Stands in for the host framework's Siemens.Automation.Basics.PeTypeConverter.UtcTypeConverter.
namespace Siemens.Automation.Basics.PeTypeConverter
{
    public class UtcTypeConverter : System.ComponentModel.TypeConverter
    {
    }
}
