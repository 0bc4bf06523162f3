// Stands in for the host framework's Siemens.Automation.Basics.DataBinding.InputType.
namespace Siemens.Automation.Basics.DataBinding
{
    public enum InputType
    {
        Generic, Decimal, Plc, IECStandardInput, UILanguageInput, Float, NonNegative, Unsigned
    }
}
