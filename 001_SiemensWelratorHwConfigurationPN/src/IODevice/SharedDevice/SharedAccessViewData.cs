using System;
using System.Collections;
using System.Collections.Generic;
using Siemens.Automation.UI.Controls.Grid;
using Siemens.Welrator.HwConfiguration.PNFunctions.Common;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.IODevice.SharedDevice
{
    /// <summary>
    /// The view data of the shared access grid, inheriting the view data
    /// class of the Grid control.
    /// </summary>
    internal sealed class SharedAccessViewData : ViewData
    {
        #region private variables

        internal const string s_ColSharedAccess = "SharedAccess";
        internal const string s_ColName = "Name";
        internal const string s_ColFailsafe ="Failsafe";
        internal const string s_RowCaption = "RowCaption";

        private IList<SharedAccessGridItem> m_DataSource;
        private bool m_IsDisposed;
        #endregion

        public IList<SharedAccessGridItem> DataSource
        {
            get { return m_DataSource; }
        }

        /// <summary>
        /// Property to indicate whether the view data is disposed.
        /// </summary>
        public bool IsDisposed
        {
            get { return m_IsDisposed; }
        }

        #region public functions

        /// <summary>
        /// Constructor.
        /// </summary>
        public SharedAccessViewData()
            : base()
        {
            m_DataSource = new List<SharedAccessGridItem>();

            // Turns on the tree behaviour, which makes the grid call the hierarchy overrides
            // below.
            ContainsHierarchyData = true; 
        }

        /// <summary>
        /// To update the view data
        /// </summary>
        public void UpdateView()
        {
            // Every row is removed and the hierarchy levels are cleared before the rebuild, so no
            // item is inserted twice.
            DeleteRows((object[])AreaDescription.AllRows);

            HierarchyAssociation.Clear();

            // Each new row is placed after the previous item's row, starting at the top row, so
            // the grid keeps the order of DataSource.
            object last = AreaDescription.TopRow;

            foreach (SharedAccessGridItem item in m_DataSource)
            {
                // InsertRow here is the override, which also inserts the children of expanded
                // items. last therefore moves past those child rows.
                object[] newRow = (object[])InsertRow(last, true, item, null).ContainedArea.RowIdentifiers;
                last = newRow[0];
            }
        }
        
        /// <summary>
        /// Function to create the columns
        /// </summary>
        public void CreateColumns()
        {
            AddColumn(Utility.GetResourceString("Heading_SharedColumn_Name"), s_ColName, (ItemHashtable)null, (int)ColumnType.Value);
            AddColumn(Utility.GetResourceString("Heading_SharedColumn_Failsafe"), s_ColFailsafe, (ItemHashtable)null, (int)ColumnType.Value);
            AddColumn(Utility.GetResourceString("Heading_SharedColumn_Access"), s_ColSharedAccess, (ItemHashtable)null, (int)ColumnType.Value);

            // The row header column is added last and uses a fixed, untranslated name, unlike the
            // resource-based headings above.
            AddColumn("_rowheadercolumn_", s_RowCaption, null, (int)ColumnType.RowHeaderAreaColumType);
        }

        /// <summary>
        /// Inserts the row of an item and, if it is not collapsed, the rows of its children.
        /// </summary>
        public override IAreaData InsertRow(object startingRowIdent, bool directionFlag, object newRowIdent, IList unaffectedColumns)
        {
            // The row identifier is the grid item itself, so the same object keys RowCellAssoc and
            // HierarchyAssociation and is handed back to GetParent, ExpandRow and the other
            // overrides.
            SharedAccessGridItem item = (SharedAccessGridItem)newRowIdent;

            RowHeaderObject foundationForAPlace = new RowHeaderObject(string.Empty);
            // The base insert must run first, because it creates the RowCellAssoc entry for the
            // item that is read and extended just below.
            IAreaData iad1 = base.InsertRow(startingRowIdent, directionFlag, item, null);

            ArrayList rowObjects = (ArrayList)this.RowCellAssoc[item];
            rowObjects.Add(item);
            rowObjects.Add(foundationForAPlace);
            // UpdateView clears HierarchyAssociation before it calls this, so each item is added
            // here only once per rebuild.
            HierarchyAssociation.Add(item, item.HierarchyLevel);

            // A collapsed item gets only its own row. Its children are inserted later by
            // ExpandRow.
            if (!item.IsCollapsed)
            {
                foreach (SharedAccessGridItem gridItem in item.Children)
                {
                    foundationForAPlace = new RowHeaderObject(string.Empty);
                    // Each child goes after the row inserted just before it, so the children
                    // appear below the parent in the order of item.Children.
                    iad1 = InsertRow(((object[])iad1.ContainedArea.RowIdentifiers)[0], directionFlag, gridItem, null);
                }
            }
            return iad1;
        }

        /// <summary>
        /// Method to find the level of hierarchy of an item.
        /// </summary>
        /// <param name="rowIdentifier">A grid item.</param>
        /// <returns>the stored hierarchy level, 0 for null.</returns>
        public override int GetHierarchyLevel(object rowIdentifier)
        {
            int i = 0;
            if (rowIdentifier != null)
            {
                // The stored value is unboxed as an int. Only null gets the default level 0.
                i = (int)this.HierarchyAssociation[rowIdentifier];
            }
            return i;
        }

        /// <summary>
        /// Method to find the parent row of a child row.
        /// </summary>
        /// <param name="rowIdentifier">A grid item.</param>
        /// <returns>null or the parent of the grid item if found.</returns>
        public override object GetParent(object rowIdentifier)
        {
            // Rows with no RowCellAssoc entry, or whose first cell object is not a grid item, are
            // reported as having no parent.
            if (rowIdentifier != null && this.RowCellAssoc.Contains(rowIdentifier))
            {
                ArrayList row = this.RowCellAssoc[rowIdentifier] as ArrayList;
                object firstCell = row[0];
                if (firstCell is SharedAccessGridItem)
                {
                    SharedAccessGridItem item = firstCell as SharedAccessGridItem;
                    return item.Parent;
                }
            }
            return null;
        }

        /// <summary>
        /// Method to find whether an item has children or not.
        /// </summary>
        /// <param name="rowIdent">A grid item.</param>
        /// <returns>true if this row has child else false.</returns>
        public override bool HasChildRow(object rowIdent)
        {
            SharedAccessGridItem item = (SharedAccessGridItem)rowIdent;
            return item.HasChild;
        }

        /// <summary>
        /// Method to expand a row.
        /// </summary>
        /// <param name="rowIdent">A grid item.</param>
        /// <returns>count of children</returns>
        public override int ExpandRow(object rowIdent)
        {
            IAreaData iad1 = null;
            
            SharedAccessGridItem item = (SharedAccessGridItem)rowIdent;
            RowHeaderObject rwHdr;
            foreach (SharedAccessGridItem child in item.Children)
            {
                // The first child is placed directly after the expanded row. Each later child
                // follows the previous child, which keeps the list order.
                if (iad1 == null)
                {
                    iad1 = base.InsertRow(rowIdent, true, child, null);
                }
                else
                {
                    iad1 = base.InsertRow(((object[])iad1.ContainedArea.RowIdentifiers)[0], true, child, null);
                }

                ArrayList rowObjects = (ArrayList)this.RowCellAssoc[child];
                rwHdr = new RowHeaderObject(string.Empty);
                rowObjects.Add(child);
                rowObjects.Add(rwHdr);
                // A child may already have a level from an earlier insert, so it is added only
                // when missing.
                if (!HierarchyAssociation.Contains(child))
                {
                    HierarchyAssociation.Add(child, child.HierarchyLevel);
                }
            }
            // The state is set after the rows exist. An item with no children still ends up
            // expanded and returns 0.
            item.IsCollapsed = false;
            return item.Children.Count;
        }

        /// <summary>
        /// Method to collapse a row.
        /// </summary>
        /// <param name="rowIdent">A grid item.</param>
        /// <returns>children count</returns>
        public override int CollapseRow(object rowIdent)
        {
            SharedAccessGridItem item = (SharedAccessGridItem)rowIdent;
            Object[] objs = new Object[item.Children.Count];
            for (int i = 0; i < item.Children.Count; i++)
            {
                objs[i] = item.Children[i];
                // Children are marked collapsed too, so a later insert of them does not also bring
                // in their own children.
                if (objs[i] is SharedAccessGridItem)
                {
                    ((SharedAccessGridItem)objs[i]).IsCollapsed = true;
                }
            }
            // Only the direct children are passed to DeleteRows. The parent row stays.
            this.DeleteRows(objs);
            item.IsCollapsed = true;
            return item.Children.Count;
        }

        /// <summary>
        /// Method to check whether a row is collapsed or not.
        /// </summary>
        /// <param name="rowIdent">A grid item.</param>
        /// <returns>True if collpased else False.</returns>
        public override bool IsRowCollapsed(object rowIdent)
        {
            SharedAccessGridItem item = (SharedAccessGridItem)rowIdent;
            return item.IsCollapsed;
        }

        /// <summary>
        /// Method to expand all the rows.
        /// </summary>
        public override void ExpandAllRows()
        {
            // Count is read again on every pass, so rows inserted by ExpandRow during the loop are
            // also visited and expanded.
            for (int i = 0; i < this.RowIdentOrder.Count; i++)
            {
                if (IsRowCollapsed(this.RowIdentOrder[i]))
                {
                    ExpandRow(this.RowIdentOrder[i]);
                }
            }
        }

        /// <summary>
        /// Method to collapse all the rows.
        /// </summary>
        public override void CollapseAllRows()
        {
            // Count is read again on every pass, because collapsing can remove rows from
            // RowIdentOrder while the loop runs.
            for (int i = 0; i < this.RowIdentOrder.Count; i++)
            {
                CollapseRow(this.RowIdentOrder[i]);
            }
        }

        /// <summary>
        /// The dispose method of this view data.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // The finally block makes sure the base view data is disposed even if disposing an
            // item throws.
            try
            {
                if (!m_IsDisposed)
                {
                    if (disposing)
                    {
                        foreach(SharedAccessGridItem plugItem in DataSource)
                        {
                            plugItem.Dispose(disposing);
                        }
                        m_DataSource.Clear();
                    }

                    // The list is dropped whether or not disposing is true. After this, DataSource
                    // returns null.
                    m_DataSource = null;
                    // The flag is set only after cleanup, so a second call skips straight to the
                    // base dispose.
                    m_IsDisposed = true;
                }
            }
            finally
            {
                base.Dispose(disposing);
            }
        }

        /// <summary>
        /// Virtual function to initialize suitable property adapters for
        /// the respective objects.
        /// </summary>
        /// <param name="referredObject">The object of insertion.</param>
        /// <param name="member">The member(column) name.</param>
        /// <returns>ObjectAttribute with PropertyAdapter referring to same object and member passed</returns>
        public override ObjectAttribute ObjectAttributeFactory(object referredObject, string member)
        {
            // Each known column gets the property adapter of its own item. Other members, such as
            // the row caption column, and other object types fall through to the base factory.
            if (referredObject is SharedAccessGridItem)
            {
                if (member == s_ColSharedAccess)
                    return new ObjectAttribute(referredObject, member)
                    {
                        PropertyAdapter = (referredObject as SharedAccessGridItem).SharedIoAssignmentPropertyAdapter
                    };
                else if (member == s_ColFailsafe)
                    return new ObjectAttribute(referredObject, member)
                    {
                        PropertyAdapter = (referredObject as SharedAccessGridItem).FailsafeIconPropertyAdapter
                    };
                else if (member == s_ColName)
                    return new ObjectAttribute(referredObject, member)
                    {
                        PropertyAdapter = (referredObject as SharedAccessGridItem).SharedNamePropertyAdapter
                    };


            }
            return base.ObjectAttributeFactory(referredObject, member);
        }
        #endregion
    }
}
