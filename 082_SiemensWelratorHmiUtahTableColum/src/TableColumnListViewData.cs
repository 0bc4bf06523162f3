using System.Collections;
using System.ComponentModel;
using Siemens.Welrator.Hmi.Utah.Common.Base;
using Siemens.Welrator.Hmi.Utah.Common.UI.GridControl.DataBinding.UtahDependencies;

namespace Siemens.Welrator.Hmi.Utah.TableColumn
{
    /// <summary>
    /// This class can be used to bind <see cref="IHmiTableColumn"/> objects where
    /// the bind column display name, is an <see cref="IHmiText"/> object, to
    /// to the column of a <see cref="IGrid"/>.
    /// The column can be added to and removed from a <see cref="IHmiTableColumn"/>
    /// </summary>
    class TableColumnListViewData : HmiObjectViewData
    {
        #region members
        protected HmiObjectHandle parent = HmiObjectHandle.Empty;
        protected IHmiObjectHandleList tableColumns;
        System.ComponentModel.ITypeDescriptorContext typeDescr;
        IHmiObjects manager;
        int maxNumOfColumns = 8;
        #endregion members

        /// <summary>
        /// List of columns of the table.
        /// </summary>
        public IHmiObjectHandleList TableColumns
        {
            get { return tableColumns; }
        }

        /// <summary>
        /// Parent object handles
        /// </summary>
        public HmiObjectHandle Parent
        {
            get
            {
                return parent;
            }
            set
            {
                // Only a real change of parent touches the filters, so setting the same handle
                // again does nothing.
                if (parent != value)
                {
                    parent = value;
                    // The member selector holds at most one ParentFilter: it is reused and given
                    // the new handle rather than a second one being added next to it.
                    ParentFilter parentFilter = Collection.MemberSelector.GetFilter(typeof(ParentFilter).FullName) as ParentFilter;
                    if (parentFilter == null)
                    {
                        parentFilter = new ParentFilter(parent);
                        Collection.MemberSelector.AddFilter(parentFilter);
                    }
                    else
                    {
                        parentFilter.SetHandle(parent);
                    }
                }
            }
        }
        
        /// <summary>
        /// The maximum numbers of columns that can be created
        /// </summary>
        public int MaxNumOfColumns
        {
            get { return maxNumOfColumns; }
            set { maxNumOfColumns = value; }
        }

        /// <summary>
        /// Creates an instance
        /// </summary>
        /// <param name="manager">The manager instance</param>
        /// <param name="parent">The parent of this trend list</param>
        /// <param name="columns">Define what columns are used in this instance</param>
        /// <param name="tableColumnList">The list of IHmiTableColumns that belong to the tableview. This list will be 
        /// manipulated if the user associates (by drag and drop or cut and paste) a IHmiTableColumn
        /// to another (different) table. For performance reasons, the selection of table columns is made by
        /// and IHmiTableColumnCollection filter instead of creating an IHmiTableColumnCollection with only table columns
        /// of the current view. Therefore, IHmiTableColumn instances can be added/removed from the tableView by directly
        /// calling the Add/Remove methods of this class. </param>
        /// <param name="typeDescr">The descriptor of the HmiTrendList object that will be changed
        /// when TableColumn objects are added/removed from the TrendList</param>
        public TableColumnListViewData(IHmiObjects manager, HmiObjectHandle parent, HmiObjectColumn[] columns, 
            IHmiObjectHandleList tableColumnList, ITypeDescriptorContext typeDescr)
            : base(((IHmiObjectManagerCollections)((IHmiObjectManagerCollections)manager)).GetStaticCollection(null, ParentSelector.Create(parent, "SortIndex ASC"), false),
            columns)
        {
            this.typeDescr = typeDescr;
            // Keep the caller's list itself, not a copy: OnCreate adds new handles to it and
            // writes it back through typeDescr, so the filter built on it sees the same changes.
            tableColumns = tableColumnList;
            // Without a list the view shows every child of the parent, sorted by SortIndex, and
            // OnCreate never writes anything back.
            if (tableColumns != null)
                this.Collection.MemberSelector.AddFilter(new TableColumnFilter(tableColumns));

            this.manager = manager;
            this.parent = parent;
            // SourceProp shows the deleted state of the referenced archive or tag, so the column
            // has to refresh when any of these properties change.
            HmiObjectColumn hostProp = this.Columns["SourceProp"] as HmiObjectColumn;
            if (hostProp != null)
            {
                hostProp.ReferredPropertyNames = new string[] { "Archive.Deleted", "ArchiveEntry.DataLog", "Tag.Deleted" };
            }
        }


        /// <summary>
        /// False once the count of this parent's columns in the list reaches MaxNumOfColumns. With
        /// the default of 8, seven columns still allow one more and eight allow none. Without a
        /// manager nothing is counted and creation is always allowed.
        /// </summary>
        bool CanCreateNewObjects
        {
            get
            {
                bool canCreate = true;
                if (this.manager != null)
                {
                    // A fresh selector is built on every call, so the filters added below never
                    // build up on the view's own selector.
                    MemberSelector byParent = ParentSelector.Create(this.parent, null);
                    if (tableColumns != null)
                    {
                        byParent.AddFilter(new TableColumnFilter(tableColumns));
                        // Items left out by ExcludeFilter do not count toward the limit.
                        byParent.AddFilter(new ExcludeFilter(true, true, true));
                    }

                    int currentColumnNumber = manager.GetObjectCount(byParent);

                    if (currentColumnNumber >= MaxNumOfColumns)
                        canCreate = false;
                }
                return canCreate;
            }
        }

        /// <summary>
        /// This method is called by the <see cref="IGrid"/> when the user
        /// wants to create a new object of the specified type.
        /// The creation does not happen in PASTE mode but in NEW mode.
        /// In PASTE mode the Data is set through the IHmiTableColumnCollection instance itself.
        /// </summary>
        /// <param name="args">Parameter for the creation process.</param>
        protected override void OnCreate(HmiObjectViewDataCreateEventArgs args)
        {
            // When the limit is reached the request is dropped without any message, and
            // args.NewObject stays unset.
            if (!CanCreateNewObjects)
                return;

            if (args != null && this.manager != null)
            {
                // When the starting row converts to an object that exposes its properties, the new
                // column is made from that object's name and "Properties" dictionary; otherwise a
                // default column is made under the parent.
                IHmiObject inputObject = ConvertToIHmiObject(args.StartingRowId);
                if (inputObject is IPropertyAccess)
                {
                    IDictionary prop = ((IPropertyAccess)inputObject)["Properties"] as IDictionary;
                    args.NewObject = this.manager.CreateHmiObject(parent, inputObject.Name, prop);
                }
                else
                {
                    args.NewObject = this.manager.CreateHmiObject(parent);
                }

                if (tableColumns != null)
                {
                    // The handle goes into the list first and the list is then written back
                    // through the property descriptor, so the owning object registers the change.
                    // Leaving out SetValue adds the column to the list without the owner being
                    // updated.
                    tableColumns.Add(args.NewObject.Handle);
                    typeDescr.PropertyDescriptor.SetValue(typeDescr.Instance, tableColumns);
                }
                base.OnCreate(args);
            }
        }
    }

    /// <summary>
    /// Selects objects by matching their handle (Handle.Id) against the given list.
    /// </summary>
    class TableColumnFilter : HmiObjectHandleFilter
    {
        public TableColumnFilter(IHmiObjectHandleList list)
            : base(list)
        {
        }

        /// <summary>
        /// Gets a deep copy of the current filter
        /// </summary>
        /// <returns>deep copy of the current filter</returns>
        public override object Clone()
        {
            // The new filter shares the same handle list, so later changes to that list show in
            // both filters.
            return new TableColumnFilter(this.Handles);
        }

        protected override HmiObjectHandle GetHandle(IHmiObject hmiObject)
        {
            if (hmiObject == null)
                return HmiObjectHandle.Empty;
            return hmiObject.Handle;
        }
        protected override string PropertyName
        {
            get { return "Handle.Id"; }
        }
    }
}
