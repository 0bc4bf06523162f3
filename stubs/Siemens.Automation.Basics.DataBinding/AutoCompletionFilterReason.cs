// Stands in for the host framework's Siemens.Automation.Basics.DataBinding.AutoCompletionFilterReason.
namespace Siemens.Automation.Basics.DataBinding
{
    public enum AutoCompletionFilterReason
    {
        UserInput
    }
}
