using System;
using System.Collections.Generic;
using Siemens.Automation.DomainServices;
using Siemens.Welrator.Safety.UI.DomainGrid;

namespace Siemens.Welrator.Safety.UI.Controls.ObjectPicker
{
    /// <summary>
    /// Represents the factory-class for the domain grid items.
    /// </summary>
    internal class ObjectPickerDetailsViewObjectFactory : DomainGridObjectFactoryBase
    {
        /// <summary>
        /// Prevents a default instance of the <see cref="ObjectPickerDetailsViewObjectFactory"/> class from being created.
        /// </summary>
        /// <remarks>
        /// The instance of this object within the DomainGridRegistry is automatically created by the FrameApplication.  
        /// </remarks>
        private ObjectPickerDetailsViewObjectFactory()
        {
        }

        /// <summary>
        /// Called after this object is attached to it's owner.
        /// </summary>
        /// <remarks>
        /// A derived class can override this method to implement custom specific attach actions.
        /// </remarks>
        protected override void OnPostAttach()
        {
        }

        /// <summary>
        /// Called before this object gets detached from it's owner.
        /// </summary>
        /// <remarks>
        /// <para>
        /// A derived class can override this method to implement custom specific detach actions.
        /// </para>
        /// </remarks>
        protected override void OnDetach()
        {
        }

        /// <summary>
        /// Called to retrieve the root items of the domain grid.
        /// </summary>
        /// <remarks>
        /// A domain specific derived class must implement this method.
        /// </remarks>
        /// <param name="context">The application context.</param>
        /// <returns>The root items of the domain grid.</returns>
        protected override IDomainGridObjectCollection OnGetRootItems(object context)
        {
            // The context must be the shared IDomainGridContext, since the details list reads the
            // tree selection from it and writes its own root nodes back into it.
            IDomainGridContext domainGridContext = context as IDomainGridContext;
            if (domainGridContext == null)
            {
                throw new InvalidOperationException("The context object is not of type IDomainGridContext!");
            }

            // With nothing selected in the tree the details list has no rows, so null is returned
            // instead of an empty collection.
            if (domainGridContext.TreeViewSelection == null)
            {
                return null;
            }

            var resultList = new List<ObjectPickerDetailsViewObject>();
            if (domainGridContext.TreeViewSelection.IsStructured)
            {
                // Only direct children of the selected folder are listed; subfolders are skipped
                // below, so nested blocks never appear here.
                IDomainGridObjectCollection children = domainGridContext.TreeViewSelection.GetChildren(string.Empty, (IDomainGridObjectCollectionContext) null);
                if (children != null)
                {
                    foreach (IDomainGridObject domainGridObject in (System.Collections.IEnumerable) children)
                    {
                        var pickerTreeViewObject = domainGridObject as ObjectPickerTreeViewObject;
                        // Children that are not ObjectPickerTreeViewObject instances are ignored
                        // rather than failing the whole list.
                        if (pickerTreeViewObject != null && !domainGridObject.IsStructured)
                        {
                            resultList.Add(new ObjectPickerDetailsViewObject(pickerTreeViewObject.WrappedNode, domainGridContext));
                        }
                    }
                }
            }
            else
            {
                // A selected leaf is shown on its own as the single row; this cast throws if the
                // selection is some other grid object type.
                resultList.Add(new ObjectPickerDetailsViewObject(((ObjectPickerTreeViewObject)domainGridContext.TreeViewSelection).WrappedNode, domainGridContext));
            }

            var domainGridObjectCollection = new DomainGridObjectCollectionBase<ObjectPickerDetailsViewObject>(resultList);
            // The context keeps the last built collection, so a later call replaces the rows from
            // the previous selection.
            domainGridContext.RootNodes = domainGridObjectCollection;

            return domainGridObjectCollection;
        }
    }
}
