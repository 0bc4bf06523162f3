// Stands in for the host framework's Siemens.Automation.FrameApplication.GridView.BrowsableObjectView class BrowsableColumn, as the PLC languages name it.
namespace Siemens.Automation.FrameApplication.GridView.BrowsableObjectView
{
    public class BrowsableColumn
    {
        public BrowsableColumn(string name, string propertyName)
        {
            Name = name;
            PropertyName = propertyName;
        }

        /// <summary>The column's name (its header).</summary>
        public string Name { get; }

        /// <summary>The property of the browsable objects the column shows.</summary>
        public string PropertyName { get; }
    }
}
