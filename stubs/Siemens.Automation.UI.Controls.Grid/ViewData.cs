// Stands in for the host framework's Siemens.Automation.UI.Controls.Grid.ViewData: the rows (by their
// identifier, in order, each with its list of cell objects) and columns a grid shows.
using System;
using System.Collections;

namespace Siemens.Automation.UI.Controls.Grid
{
    public class ViewData : IViewData, IDisposable
    {
        private readonly ArrayList m_RowIdentOrder = new ArrayList();
        private readonly ArrayList m_ColumnIdentOrder = new ArrayList();
        private readonly System.Collections.Generic.Dictionary<Tuple<string, object>, ItemHashtable> m_ItemHashes = new System.Collections.Generic.Dictionary<Tuple<string, object>, ItemHashtable>();

        /// <summary>Row identifier to the list of the row's cell objects.</summary>
        public Hashtable RowCellAssoc { get; } = new Hashtable();

        /// <summary>Column identifier to the member the column shows.</summary>
        public Hashtable ColumnCellAssoc { get; } = new Hashtable();

        public IList RowIdentOrder => m_RowIdentOrder;

        /// <summary>Row identifier to the row's level in the tree (0 at the top).</summary>
        public Hashtable HierarchyAssociation { get; } = new Hashtable();

        /// <summary>Whether rows have child rows (a tree); set by the view data that shows one.</summary>
        public virtual bool ContainsHierarchyData { get; protected set; }

        public int GetRowCount() => m_RowIdentOrder.Count;

        public int GetColumnCount() => m_ColumnIdentOrder.Count;

        /// <summary>Column identifier to its <see cref="ColumnType"/> (a value column, the row header's column ...).</summary>
        public Hashtable ColumnTypeAssoc { get; } = new Hashtable();

        /// <summary>Adds a column after the others: the member of the rows it shows, the items a combo box offers in it, and
        /// its <see cref="ColumnType"/>.</summary>
        public virtual void AddColumn(string columnIdent, string memberName, ItemHashtable comboHash, int columnType)
        {
            ColumnCellAssoc[columnIdent] = memberName;
            ColumnTypeAssoc[columnIdent] = columnType;
            if (comboHash != null)
                m_ItemHashes[Tuple.Create(columnIdent, (object)null)] = comboHash;
            if (!m_ColumnIdentOrder.Contains(columnIdent))
                m_ColumnIdentOrder.Add(columnIdent);
        }

        /// <summary>Adds a column after the others.</summary>
        public void AddColumn(string columnIdent, string memberName, ItemHashtable comboHash) => AddColumn(columnIdent, memberName, comboHash, ColumnType.Value);

        /// <summary>Adds a value column after the others, with no combo box items.</summary>
        public void AddColumn(string columnIdent, string memberName) => AddColumn(columnIdent, memberName, null, ColumnType.Value);

        /// <summary>Adds a column after the others: a value column, or the column the rows are anchored to (the row header's).</summary>
        public void AddColumn(string columnIdent, string memberName, ItemHashtable comboHash, ColumnKind columnKind) =>
            AddColumn(columnIdent, memberName, comboHash, columnKind == ColumnKind.RowAnchor ? ColumnType.RowHeaderAreaColumType : ColumnType.Value);

        /// <summary>The items a combo box offers in the column's cell of the row (instead of the column's).</summary>
        public void AddItemHash(string columnIdent, object rowIdent, ItemHashtable items)
        {
            m_ItemHashes[Tuple.Create(columnIdent, rowIdent)] = items;
        }

        /// <summary>The items of the cell given by <see cref="AddItemHash"/>, else the column's; null when there are none.</summary>
        public ItemHashtable GetItemHash(string columnIdent, object rowIdent) =>
            m_ItemHashes.TryGetValue(Tuple.Create(columnIdent, rowIdent), out ItemHashtable items) ? items
            : m_ItemHashes.TryGetValue(Tuple.Create(columnIdent, (object)null), out items) ? items : null;

        /// <summary>The row a special identifier stands for (the top row: the first row); a row itself; null for another object.</summary>
        public object GetRealRowIdentifier(object rowIdent)
        {
            if (rowIdent == AreaDescription.TopRow)
                return m_RowIdentOrder.Count > 0 ? m_RowIdentOrder[0] : null;
            return m_RowIdentOrder.Contains(rowIdent) ? rowIdent : null;
        }

        public virtual bool ContainsColumn(string columnIdent) => ColumnCellAssoc.ContainsKey(columnIdent);

        /// <summary>The area of the view data the description names (every column or row for AllColumns or AllRows).</summary>
        public IAreaData RetrieveAreaData(AreaDescription area)
        {
            if (area == null)
                return null;
            string[] columns = area.IsAllColumns ? (string[])m_ColumnIdentOrder.ToArray(typeof(string)) : area.ColumnIdentifiers;
            object[] rows = area.IsAllRows ? m_RowIdentOrder.ToArray() : area.RowIdentifiers;
            return new AreaData(rows, columns, this);
        }

        /// <summary>Adds a row after (directionFlag) or before the starting row; at the end when there is none.</summary>
        public virtual IAreaData InsertRow(object startingRowIdent, bool directionFlag, object newRowIdent, IList unaffectedColumns)
        {
            if (newRowIdent == null)
                return null;
            if (m_RowIdentOrder.Contains(newRowIdent))
                throw new ArgumentException("The view data holds that row already.", nameof(newRowIdent));
            int index = startingRowIdent == null ? -1 : m_RowIdentOrder.IndexOf(startingRowIdent);
            if (index < 0)
                m_RowIdentOrder.Add(newRowIdent);
            else
                m_RowIdentOrder.Insert(directionFlag ? index + 1 : index, newRowIdent);
            RowCellAssoc[newRowIdent] = new ArrayList();
            return new AreaData(new[] { newRowIdent }, (string[])m_ColumnIdentOrder.ToArray(typeof(string)));
        }

        /// <summary>Adds a row, every column affected.</summary>
        public IAreaData InsertRow(object startingRowIdent, bool directionFlag, object newRowIdent) => InsertRow(startingRowIdent, directionFlag, newRowIdent, null);

        public virtual void DeleteRows(object[] rowIdents)
        {
            if (rowIdents == null)
                return;
            if (rowIdents == AreaDescription.AllRows)
                rowIdents = m_RowIdentOrder.ToArray();
            foreach (object rowIdent in rowIdents)
            {
                m_RowIdentOrder.Remove(rowIdent);
                RowCellAssoc.Remove(rowIdent);
            }
        }

        public int IndexFromRow(object rowIdent) => m_RowIdentOrder.IndexOf(rowIdent);

        public object RowFromIndex(int index) => index >= 0 && index < m_RowIdentOrder.Count ? m_RowIdentOrder[index] : null;

        public virtual ObjectAttribute ObjectAttributeFactory(object referredObject, string member) => new ObjectAttribute(referredObject, member);

        public virtual int GetHierarchyLevel(object rowIdent) => rowIdent != null && HierarchyAssociation[rowIdent] is int level ? level : 0;

        public virtual object GetParent(object rowIdent) => null;

        public virtual bool HasChildRow(object rowIdent) => false;

        public virtual int ExpandRow(object rowIdent) => 0;

        public virtual int CollapseRow(object rowIdent) => 0;

        public virtual bool IsRowCollapsed(object rowIdent) => false;

        /// <summary>Whether the row has child rows and shows them.</summary>
        public virtual bool IsRowExpanded(object rowIdent) => HasChildRow(rowIdent) && !IsRowCollapsed(rowIdent);

        public virtual void ExpandAllRows()
        {
        }

        public virtual void CollapseAllRows()
        {
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
            {
                m_RowIdentOrder.Clear();
                RowCellAssoc.Clear();
            }
        }

        /// <summary>The description of the cell of the column in the row; none by default (the grid's own).</summary>
        public virtual CellDescription CellDescriptionFactory(ObjectAttribute objAttribute, ItemHashtable itemHash, string colIdent, object rowIdent)
        {
            return null;
        }
    }
}
