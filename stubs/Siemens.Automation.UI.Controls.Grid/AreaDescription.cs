// Stands in for the host framework's Siemens.Automation.UI.Controls.Grid.AreaDescription.
namespace Siemens.Automation.UI.Controls.Grid
{
    public class AreaDescription
    {
        public System.Collections.Generic.IList<object> ColumnIdentifiers { get; } = new System.Collections.Generic.List<object>();
        public System.Collections.Generic.IList<object> RowIdentifiers { get; } = new System.Collections.Generic.List<object>();
        public bool ContainsRowIdentifier(object rowIdentifier) => RowIdentifiers.Contains(rowIdentifier);
    }
}
