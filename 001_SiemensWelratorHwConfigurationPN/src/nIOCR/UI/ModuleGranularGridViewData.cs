/*
 * Supplies the rows and cell attributes for a two-level tree grid of ModuleGranularGridItem
 * objects. Callers fill DataSource, call CreateColumns, then UpdateView. UpdateView clears the
 * grid and reinserts each top-level item through the InsertRow override, which also inserts the
 * item's children when the item is not collapsed. For each row, the item and a blank row header
 * are appended to the cell list the base class keeps in RowCellAssoc, and the item's level is
 * stored in HierarchyAssociation; GetParent and GetHierarchyLevel read these back. Expand and
 * collapse add or delete child rows and keep each item's IsCollapsed flag in step, while
 * ObjectAttributeFactory attaches per-item adapters to three columns.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Siemens.Automation.UI.Controls.Grid;
using Siemens.Automation.UI.Controls;
using Siemens.Welrator.HwConfiguration.PNFunctions.Common;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.nIOCR.UI
{
    public sealed class ModuleGranularGridViewData : ViewData
    {
        #region fields

        /// <summary>
        /// Column identifiers used both when CreateColumns adds the columns and when
        /// ObjectAttributeFactory picks an adapter, so a renamed identifier must match in both
        /// places.
        /// </summary>
        internal const string s_ColSharedAccess = "SharedAccess";
        internal const string s_ColName = "Name";
        internal const string s_ColUpdateMode = "UpdateMode";
        internal const string s_RowCaption = "RowCaption";
        internal const string s_ColUpdateTime = "UpdateTime";

        /// <summary>
        /// Holds only the top-level items that UpdateView shows; children are reached through each
        /// item's Children list. It is set to null by Dispose.
        /// </summary>
        private List<ModuleGranularGridItem> m_DataSource;
        private bool m_IsDisposed;
        #endregion fields


        #region number3
        // Properties
        #region ndReadOnlyProperties

        internal List<ModuleGranularGridItem> DataSource
        {
            get
            {
                return m_DataSource;
            }
        }

        public bool IsDisposed
        {
            get
            {
                return m_IsDisposed;
            }
        }

        #endregion ndReadOnlyProperties

        #endregion number3

        #region number1
        // Construction and destruction / Initialization
        // (constructors and destructors)

        public ModuleGranularGridViewData() : base()
        {
            m_DataSource = new List<ModuleGranularGridItem>();
            // Marks the data as hierarchical, which matches the level, parent, expand and collapse
            // overrides below.
            ContainsHierarchyData = true;
        }

        #endregion number1

        #region number2
        // Grid Overrides
        // methods that are overriden when creating the grid
        #region number2_1
        // public interfaces
        public void UpdateView()
        {
            // Clearing both the rows and the level table first makes UpdateView repeatable;
            // without the Clear, HierarchyAssociation would already hold entries for the items
            // being re-added.
            DeleteRows(AreaDescription.AllRows);
            HierarchyAssociation.Clear();
            object nextRowIdent = AreaDescription.TopRow;
            foreach (var r in m_DataSource)
            {
                IAreaData retVal = InsertRow(nextRowIdent, true, r, null);
                // InsertRow returns the area of the last row it inserted, which is the last child
                // when the item is open, so the next top-level item lands after the whole subtree.
                // Example: item A open with children a1 and a2, then B, gives the row order A, a1,
                // a2, B.
                nextRowIdent = ((object[])retVal.ContainedArea.RowIdentifiers)[0];
            }
        }

        public void CreateColumns()
        {
            AddColumn(Common.Utility.GetResourceString("Heading_SharedColumn_Name"), s_ColName, null, 0);
            AddColumn(Common.Utility.GetResourceString("Heading_SharedColumn_Access"), s_ColSharedAccess, null, 0);
            AddColumn(Common.Utility.GetResourceString("Heading_ModuleGranularColumn_UpdateMode"), s_ColUpdateMode, null, 0);
            AddColumn(Common.Utility.GetResourceString("Heading_ModuleGranularColumn_UpdateTime"), s_ColUpdateTime, null, 0);
            AddColumn("_rowheadercolumn_", s_RowCaption, null, 1);
        }
        #endregion number2_1

        #region number2_2
        // Grid Overrides
        public override IAreaData InsertRow(object startingRowIdent, bool directionFlag, object newRowIdent, IList unaffectedColumns)
        {
            if (newRowIdent == null)
            {
                throw new ArgumentNullException("newRowIdent");
            }
            // The item object itself serves as the row identifier throughout this class, so any
            // other type fails this cast.
            ModuleGranularGridItem item = (ModuleGranularGridItem)newRowIdent;
            RowHeaderObject objHeader = new RowHeaderObject(string.Empty);
            IAreaData retVal = base.InsertRow(startingRowIdent, directionFlag, item, null);
            // The base insert creates a cell list for the row; the item and then a blank row
            // header are appended to it, and GetParent later reads the first element of this list
            // as the item.
            ArrayList data = (ArrayList)RowCellAssoc[item];
            data.Add(item);
            data.Add(objHeader);
            base.HierarchyAssociation.Add(item, item.HierarchyLevel);

            // Only direct children are inserted, each after the previous one, with each child's
            // level recorded; grandchildren are not walked here.
            if (!item.IsCollapsed)
            {
                foreach (var subItem in item.Children)
                {
                    objHeader = new RowHeaderObject(string.Empty);
                    retVal = base.InsertRow(((object[])retVal.ContainedArea.RowIdentifiers)[0], directionFlag, subItem, null);
                    ArrayList childData = (ArrayList)RowCellAssoc[subItem];
                    childData.Add(subItem);
                    childData.Add(objHeader);
                    base.HierarchyAssociation.Add(subItem, subItem.HierarchyLevel);
                }

            }

            // Returns the area of the last row inserted so a caller such as UpdateView can
            // continue after it.
            return retVal;
        }
        #endregion number2_2

        #region number2_3
        // Hierarchical methods
        /// <summary> Returns the hierarchy level of a given row</summary>
        public override int GetHierarchyLevel(object rowIdentifier)
        {
            int retVal = 0;
            if (rowIdentifier != null)
            {
                // A null identifier counts as level 0; otherwise the level stored at insertion
                // time is unboxed.
                retVal = (int)base.HierarchyAssociation[rowIdentifier];
            }
            return retVal;
        }
        /// <summary> Returns the parent of a row</summary>
        public override object GetParent(object rowIdentifier)
        {
            if (rowIdentifier != null)
            {
                if (RowCellAssoc.Contains(rowIdentifier))
                {
                    // Each failed check on the way (unknown row, no list, first element not an
                    // item) ends in the null result below.
                    IList data = RowCellAssoc[rowIdentifier] as ArrayList;
                    if (data != null)
                    {
                        ModuleGranularGridItem item = data[0] as ModuleGranularGridItem;
                        if (item != null)
                        {
                            return item.Parent;
                        }
                    }

                }

            }

            return null;
        }
        public override bool HasChildRow(object rowIdent)
        {
            if (rowIdent == null)
            {
                throw new ArgumentNullException("rowIdent");
            }
            // Answers from the item's own HasChild flag, not from whether child rows are currently
            // in the grid.
            return ((ModuleGranularGridItem)rowIdent).HasChild;
        }
        /// <summary> Expands the given row</summary>
        public override int ExpandRow(object rowIdent)
        {
            if (rowIdent == null)
            {
                throw new ArgumentNullException("rowIdent");
            }
            IAreaData retVal = null;
            ModuleGranularGridItem item = (ModuleGranularGridItem)rowIdent;

            // The first child goes directly after the parent row and each further child after the
            // one before it, so the children keep their list order.
            foreach (var submodItem in item.Children)
            {
                if (retVal == null)
                {
                    retVal = base.InsertRow(rowIdent, true, submodItem, null);
                }
                else
                {
                    retVal = base.InsertRow(((object[])retVal.ContainedArea.RowIdentifiers)[0], true, submodItem, null);
                }
                ArrayList data = (ArrayList)RowCellAssoc[submodItem];
                RowHeaderObject objHeader = new RowHeaderObject("");
                data.Add(submodItem);
                data.Add(objHeader);
                // A child may already have a level entry from InsertRow or an earlier expand, so
                // the level is only added when it is absent.
                if (!HierarchyAssociation.Contains(submodItem))
                {
                    base.HierarchyAssociation.Add(submodItem, submodItem.HierarchyLevel);
                }
            }
            item.IsCollapsed = false;
            // Reports the number of child rows added, which is the Children count.
            return item.Children.Count;
        }
        /// <summary> Collapses the given row</summary>
        public override int CollapseRow(object rowIdent)
        {
            if (rowIdent == null)
            {
                throw new ArgumentNullException("rowIdent");
            }
            ModuleGranularGridItem item = (ModuleGranularGridItem)rowIdent;
            // Each child is flagged collapsed before the rows are deleted, so each child reports
            // collapsed through IsRowCollapsed the next time it appears.
            object[] rows = new object[item.Children.Count];
            for (int childIndex = 0; childIndex < item.Children.Count; childIndex++)
            {
                rows[childIndex] = item.Children[childIndex];
                if (rows[childIndex] is ModuleGranularGridItem)
                {
                    ((ModuleGranularGridItem)rows[childIndex]).IsCollapsed = true;
                }
            }
            DeleteRows(rows);
            // Returns the Children count as the number of rows removed.
            item.IsCollapsed = true;
            return item.Children.Count;
        }

        public override bool IsRowCollapsed(object rowIdent)
        {
            if (rowIdent == null)
            {
                throw new ArgumentNullException("rowIdent");
            }
            return ((ModuleGranularGridItem)rowIdent).IsCollapsed;
        }

        /// <summary>
        /// Expands all rows.
        /// </summary>
        public override void ExpandAllRows()
        {
            // Count is reread on each pass, so child rows that ExpandRow inserts after the current
            // index are visited as well and expanded if they report collapsed.
            for (int RowIdent = 0; RowIdent < RowIdentOrder.Count; RowIdent++)
            {
                if (IsRowCollapsed(RowIdentOrder[RowIdent]))
                {
                    this.ExpandRow(RowIdentOrder[RowIdent]);
                }
            }



        }
        /// <summary>
        /// Collapses all rows.
        /// </summary>
        public override void CollapseAllRows()
        {
            // Calls CollapseRow on each row in RowIdentOrder without first checking
            // IsRowCollapsed.
            for (int RowIdent = 0; RowIdent < RowIdentOrder.Count; RowIdent++)
            {
                CollapseRow(RowIdentOrder[RowIdent]);
            }

        }
        #endregion number2_3

        #region number2_4
        // Housekeeping overrides.
        /// <summary> Deletes all data associated with rows and releases memory held</summary>
        /// <remarks> Releases memory held</remarks>
        protected override void Dispose(bool disposing)
        {
            try
            {
                // The flag makes repeated Dispose calls do nothing here beyond passing the call on
                // to the base class.
                if (!m_IsDisposed)
                {
                    if (disposing)
                    {
                        // Items are disposed only on an explicit dispose; the list reference is
                        // dropped in both cases.
                        foreach (ModuleGranularGridItem item in DataSource)
                        {
                            item.Dispose(true);
                        }
                        m_DataSource.Clear();
                    }

                    m_DataSource = null;
                    m_IsDisposed = true;
                }
            }

            finally
            {
                // Runs even when disposing an item throws, so the base class still releases its
                // own state.
                base.Dispose(disposing);
            }
        }
        /// <summary> Creates and returns a new ObjectAttribute instance for a specified row and column</summary>
        public override ObjectAttribute ObjectAttributeFactory(object referredObject, string member)
        {
            // Only the access, update-time and update-mode columns of item rows get the item's own
            // adapter; the name and row-caption columns, and objects that are not items, fall
            // through to the base attribute.
            ModuleGranularGridItem item = referredObject as ModuleGranularGridItem;
            if (item != null)
            {
                if (member == s_ColSharedAccess)
                {
                    return new ObjectAttribute(referredObject, member)
                    {
                        PropertyAdapter = item.SharedIoAssignmentPropertyAdapter
                    };
                }

                if (member == s_ColUpdateTime)
                {
                    return new ObjectAttribute(referredObject, member)
                    {
                        PropertyAdapter = item.AdjustableUpdateTimeComboBox
                    };
                }

                if (member == s_ColUpdateMode)
                {
                    return new ObjectAttribute(referredObject, member)
                    {
                        PropertyAdapter = item.AdjustableUpdateModeComboBox
                    };
                }
            }
            return base.ObjectAttributeFactory(referredObject, member);
        }
        #endregion number2_4

        #endregion number2

    }
}
