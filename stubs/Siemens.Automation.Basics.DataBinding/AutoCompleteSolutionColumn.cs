// Stands in for the host framework's Siemens.Automation.Basics.DataBinding.AutoCompleteSolutionColumn:
// a column of the auto-completion list.
namespace Siemens.Automation.Basics.DataBinding
{
    public class AutoCompleteSolutionColumn
    {
        public AutoCompleteSolutionColumn(string name, AutoCompleteSolutionColumnType type)
        {
            Name = name;
            Type = type;
        }

        public string Name { get; }
        public AutoCompleteSolutionColumnType Type { get; }
    }
}
