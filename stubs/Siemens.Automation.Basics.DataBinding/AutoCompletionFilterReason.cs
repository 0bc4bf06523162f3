// Stands in for the host framework's Siemens.Automation.Basics.DataBinding.AutoCompletionFilterReason.
namespace Siemens.Automation.Basics.DataBinding
{
    public enum AutoCompletionFilterReason
    {
        UserInput,
        // Members the PLC languages name that this copy lacked (values follow the last one).
        Character = 1,
        Component = 2,
        Dynamic = 3,
        Modified = 4,
        Open = 5,
        Request = 6,
        ShortCut = 7,
    }
}
