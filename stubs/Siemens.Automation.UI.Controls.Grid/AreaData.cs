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

        /// <summary>The area of the view data, whose cells it describes.</summary>
        public AreaData(object[] rowIdents, string[] columnIdents, ViewData viewData)
            : this(rowIdents, columnIdents)
        {
            m_ViewData = viewData;
        }

        private readonly ViewData m_ViewData;

        /// <summary>The cell as the view data describes it (the row's member of the column); null outside the area or without view data.</summary>
        public CellDescription this[string columnIdent, object rowIdent]
        {
            get
            {
                if (m_ViewData == null || System.Array.IndexOf(ColumnIdents, columnIdent) < 0 || System.Array.IndexOf(RowIdents, rowIdent) < 0)
                    return null;
                string member = m_ViewData.ColumnCellAssoc[columnIdent] as string;
                ObjectAttribute objectAttribute = m_ViewData.ObjectAttributeFactory(rowIdent, member);
                return m_ViewData.CellDescriptionFactory(objectAttribute, m_ViewData.GetItemHash(columnIdent, rowIdent), columnIdent, rowIdent)
                    ?? new CellDescription(objectAttribute) { Content = new CellContent { ReferringObject = rowIdent, MemberName = member } };
            }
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
