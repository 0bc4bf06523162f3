// Stands in for the host framework's Siemens.Automation.UI.Controls.Grid.AreaData: the area a view data
// operation gives back.
namespace Siemens.Automation.UI.Controls.Grid
{
    public class AreaData : IAreaData
    {
        public AreaData(object[] rowIdents, string[] columnIdents)
        {
            RowIdents = rowIdents;
            ColumnIdents = columnIdents;
        }

        public object[] RowIdents { get; }
        public string[] ColumnIdents { get; }

        public AreaDescription ContainedArea
        {
            get
            {
                return new AreaDescription((string[])ColumnIdents.Clone(), (object[])RowIdents.Clone());
            }
        }
    }
}
