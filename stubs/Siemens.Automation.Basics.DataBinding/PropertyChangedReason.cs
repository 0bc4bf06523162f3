// Stands in for the host framework's Siemens.Automation.Basics.DataBinding.PropertyChangedReason.
namespace Siemens.Automation.Basics.DataBinding
{
    public enum PropertyChangedReason
    {
        ValueChanged,
        ErrorChanged
    }
}
