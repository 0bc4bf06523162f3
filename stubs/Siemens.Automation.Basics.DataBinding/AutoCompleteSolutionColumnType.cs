// Stands in for the host framework's Siemens.Automation.Basics.DataBinding.AutoCompleteSolutionColumnType.
namespace Siemens.Automation.Basics.DataBinding
{
    public enum AutoCompleteSolutionColumnType
    {
        UserDefinedObject,
        // Members the PLC languages name that this copy lacked (values follow the last one).
        Icon = 1,
        Normal = 2,
        ProposedText = 3,
        Text = 4,
        Value = 5,
        TextColumn = 6,
    }
}
