// Stands in for the host framework's Siemens.Automation.Basics.TypeConversionException.
namespace Siemens.Automation.Basics
{
    public class TypeConversionException : System.Exception
    {
    }
}
