// Stands in for the host framework's Siemens.Automation.Basics.DataBinding.AutoCompleteSolutionColumnType.
namespace Siemens.Automation.Basics.DataBinding
{
    public enum AutoCompleteSolutionColumnType
    {
        UserDefinedObject
    }
}
