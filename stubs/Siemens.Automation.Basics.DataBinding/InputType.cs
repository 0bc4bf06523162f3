// Stands in for the host framework's Siemens.Automation.Basics.DataBinding.InputType.
namespace Siemens.Automation.Basics.DataBinding
{
    public enum InputType
    {
        Generic, Decimal, Plc, IECStandardInput, UILanguageInput, Float, NonNegative, Unsigned,
        // Members the S7-1500 trace (076) names (values after the highest, or aliases):
        UnsignedDecimalNumber,
    }
}
