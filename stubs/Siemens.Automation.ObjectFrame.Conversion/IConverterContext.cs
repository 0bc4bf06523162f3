// Stands in for the host framework's Siemens.Automation.ObjectFrame.Conversion.IConverterContext: the state
// of the conversion run a converter is called in.
namespace Siemens.Automation.ObjectFrame.Conversion
{
    public interface IConverterContext
    {
        /// <summary>The name of the converter the run calls (one class can be registered as several converters).</summary>
        string ConverterName { get; }
    }
}
