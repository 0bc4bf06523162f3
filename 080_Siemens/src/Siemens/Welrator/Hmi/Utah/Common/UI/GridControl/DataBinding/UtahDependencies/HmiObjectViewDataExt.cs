namespace Siemens.Welrator.Hmi.Utah.Common.UI.GridControl.DataBinding.UtahDependencies
{
    /// <summary>
    /// Grid view data that adds expand and collapse on top of HmiObjectViewData. Each operation
    /// takes effect only when the collection implements IHmiObjectHierarchyExt. Otherwise it is a
    /// no-op or returns 0 or false.
    /// </summary>
    public class HmiObjectViewDataExt : HmiObjectViewData, IViewDataExt
    {
        public HmiObjectViewDataExt(Base.IHmiObjectCollection collection, HmiObjectColumn[] columns, HmiObjectRowHeaderColumn rowHeaderColumn, bool loadChildren)
            : base(collection, columns, rowHeaderColumn, loadChildren)
        {
            // Hierarchical collections are told not to add sub-collections on their own. Child
            // rows then appear only through the explicit expand and collapse calls below.
            if (Collection is Base.IHmiObjectHierarchyExt)
            {
                ((Base.IHmiObjectHierarchyExt)Collection).AddSubCollections = false;
            }
        }

        /// <summary>
        /// The shorter constructors default rowHeaderColumn and columns to null, and loadChildren
        /// to true.
        /// </summary>
        public HmiObjectViewDataExt(Base.IHmiObjectCollection collection, HmiObjectColumn[] columns, HmiObjectRowHeaderColumn rowHeaderColumn) : this(collection, columns, rowHeaderColumn, true)
        {
        }
        public HmiObjectViewDataExt(Base.IHmiObjectCollection collection, HmiObjectColumn[] columns) : this(collection, columns, null, true)
        {
        }
        public HmiObjectViewDataExt(Base.IHmiObjectCollection collection) : this(collection, null, null, true)
        {
        }

        public void CollapseAllRows()
        {
            if (Collection is Base.IHmiObjectHierarchyExt)
            {
                ((Base.IHmiObjectHierarchyExt)Collection).CollapseAllRows();
            }
        }

        public void ExpandAllRows()
        {
            if (Collection is Base.IHmiObjectHierarchyExt)
            {
                ((Base.IHmiObjectHierarchyExt)Collection).ExpandAllRows();
            }
        }

        public int CollapseRow(object rowIdent)
        {
            Base.IHmiObjectHierarchyExt hierarchy = Collection as Base.IHmiObjectHierarchyExt;
            // Returns 0 when the collection is not hierarchical. A rowIdent that is not an
            // IHmiObject is passed on as null.
            return hierarchy?.CollapseRow(rowIdent as Base.IHmiObject) ?? 0;
        }

        public int ExpandRow(object rowIdent)
        {
            Base.IHmiObjectHierarchyExt hierarchy = Collection as Base.IHmiObjectHierarchyExt;
            return hierarchy?.ExpandRow(rowIdent as Base.IHmiObject) ?? 0;
        }

        /// <summary>
        /// check if rowIdent has row children
        /// </summary>
        /// <param name="rowIdent">row ident</param>
        /// <returns>true, if row identifie is expandable</returns>
        public virtual bool HasChildRow(object rowIdent)
        {
            // A flat collection never reports child rows.
            if (!(Collection is Base.IHmiObjectHierarchy hierarchy))
            {
                return false;
            }

            // Children count only while the hierarchy is switched on, and only for rows that carry
            // IHmiBaseInfo.
            if (hierarchy.UseHierarchy)
            {
                if (rowIdent is Base.IHmiBaseInfo baseInfo)
                {
                    return baseInfo.HasChildren(Collection.HmiType);
                }
            }

            return false;
        }

        /// <summary>
        /// check if rowIdent is expanded
        /// </summary>
        /// <param name="rowIdent">row ident</param>
        /// <returns>true, if row identifie is expanded</returns>
        public bool IsRowExpanded(object rowIdent)
        {
            // Expanded means a child collection is present. A row with no children therefore
            // always reports collapsed.
            return HasChildCollection(rowIdent);
        }

        /// <summary>
        /// check if rowIdent is collapsed
        /// </summary>
        /// <param name="rowIdent">row ident</param>
        /// <returns>true, if row identifie is collapsed</returns>
        public bool IsRowCollapsed(object rowIdent)
        {
            return !HasChildCollection(rowIdent);
        }

        /// <summary>
        /// check if rowIdent has a child collection
        /// </summary>
        /// <param name="rowIdent">row ident</param>
        /// <returns>true, if child collection is valid and not empty</returns>
        private bool HasChildCollection(object rowIdent)
        {
            // False for non-hierarchical collections, so IsRowCollapsed is then always true.
            return Collection is Base.IHmiObjectHierarchyExt && ((Base.IHmiObjectHierarchyExt)Collection).HasChildCollection(rowIdent as Base.IHmiObject);
        }
    }
}
