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

        /// <summary>The column's name, as the auto-completion lists name their columns.</summary>
        public string ColumnName => Name;

        /// <summary>The width the column is shown in.</summary>
        public int ColumnWidth { get; set; }

        /// <summary>The text of the column's header.</summary>
        public string ColumnHeaderName { get; set; }
    }
}
