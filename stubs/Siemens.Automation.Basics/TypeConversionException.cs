// Stands in for the host framework's Siemens.Automation.Basics.TypeConversionException.
namespace Siemens.Automation.Basics
{
    public class TypeConversionException : System.Exception
    {
        public TypeConversionException(Siemens.Automation.Basics.MultiLanguageString message) : base(message?.ToString()) { ErrorMessage = message; }
        public TypeConversionException(Siemens.Automation.Basics.MultiLanguageString message, System.Exception innerException) : base(message?.ToString(), innerException) { ErrorMessage = message; }
        public Siemens.Automation.Basics.MultiLanguageString ErrorMessage { get; }
    }
}
