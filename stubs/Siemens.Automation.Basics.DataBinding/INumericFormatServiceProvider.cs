// Stands in for the host framework's Siemens.Automation.Basics.DataBinding.INumericFormatServiceProvider.
namespace Siemens.Automation.Basics.DataBinding
{
    public interface INumericFormatServiceProvider
    {
        InputType InputType { get; }
        int DecimalPlaces { get; }
    }
}
