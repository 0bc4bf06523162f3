// Stands in for the host framework's Siemens.Automation.Basics.DataBinding.PropertyChangedReason.
namespace Siemens.Automation.Basics.DataBinding
{
    [System.Flags]
    public enum PropertyChangedReason
    {
        None = 0,
        ValueChanged = 1,
        ErrorChanged = 2
    }
}
