using System;
using System.Collections.Generic;
using Siemens.Automation.Basics.DataBinding;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.DomainServices;
using Siemens.Welrator.Safety.Core;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.InternalQuality.Annotations;
using Siemens.Welrator.Safety.UI.DomainGrid;

namespace Siemens.Welrator.Safety.UI.Controls.ObjectPicker
{
    /// <summary>
    /// Represents the factory-class for the domain grid items.
    /// </summary>
    internal class ObjectPickerTreeViewObjectFactory : DomainGridObjectFactoryBase, IFailsafeDomainGridObjectSelection
    {
        /// <summary>
        /// Reference the selected dcl from Resource Data View. For now the changes of Selection will be only notified by CurrentCellChanged event.
        /// This solution without Sequence number or something else is not suitable for a sync Provider. Here we could easy monitoring the SelectionChanged
        /// of the view for example, but the currentCellChanged Event is right now one which is possible.
        /// The idea is to sync this selected provider with the original object picker selection. In this case there should notyfied a selectionchanged event in
        /// the provider class.
        /// </summary>
        private ObjectPickerTreeViewObject m_SelectedObject;

        /// <summary>
        /// Prevents a default instance of the <see cref="ObjectPickerTreeViewObjectFactory"/> class from being created.
        /// </summary>
        /// <remarks>
        /// The instance of this object within the DomainGridRegistry is automatically created by the FrameApplication.  
        /// </remarks>
        private ObjectPickerTreeViewObjectFactory()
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
            // Root nodes are expanded only on the first build; a rebuild finds RootNodes already
            // set and leaves the user's expansion state alone.
            bool expandRootNodes = true;
            IDomainGridContext internalContext = context as IDomainGridContext;
            if (internalContext == null)
            {
                throw new InvalidOperationException("The context object is not of type ObjectPickerTreeViewContext!");
            }

            if (internalContext.RootNodes != null)
            {
                expandRootNodes = false;
            }

            List<ObjectPickerTreeViewObject> rootNodesList = new List<ObjectPickerTreeViewObject>();

            // Add 'None'-Node?
            if (internalContext.IncludeNoneNode)
            {
                // The none entry, when requested, is always added first, ahead of the blocks
                // folder.
                ObjectPickerTreeViewObject noneObject = new ObjectPickerTreeViewObject(FailsafeObjectPicker.CreateNoneNode(internalContext.ControllerTarget), internalContext, null);
                rootNodesList.Add(noneObject);
            }
          
            // Add the 'Failsafe Blocks'-Node
            ObjectPickerTreeViewObject failsafeObject = new ObjectPickerTreeViewObject(FailsafeObjectPicker.Create(internalContext.WorkingContext, internalContext.ControllerTarget, Resolve<IFailsafeObjectFactory>(),
                internalContext.FilteredObjects, internalContext.ShowEmptyFolder), internalContext, null);
            rootNodesList.Add(failsafeObject);

            DomainGridObjectCollectionBase<ObjectPickerTreeViewObject> domainGridObjectCollection = new DomainGridObjectCollectionBase<ObjectPickerTreeViewObject>(rootNodesList);
            // RootNodes is stored before ExpandRootNode is called, which may need the stored
            // collection.
            internalContext.RootNodes = domainGridObjectCollection;
            if (expandRootNodes)
            {
                internalContext.ExpandRootNode();
            }

            return domainGridObjectCollection;
        }

        #region Implementation of IFailsafeDomainGridObjectSelection

        /// <summary>
        /// Gets the selected object.
        /// </summary>
        /// <value>The selected object.</value>
        ICoreObject IFailsafeDomainGridObjectSelection.SelectedObject
        {
            get
            {
                // Null until a row has been made current; otherwise the core object of the last
                // current row, which for the none entry may itself be null.
                return m_SelectedObject?.WrappedNode.CoreObject;
            }
        }

        /// <summary>
        /// Updates the current cell.
        /// </summary>
        /// <param name="curGridRow">The cur grid row.</param>
        [UsedImplicitly]
        public void UpdateCurrentCell(object curGridRow)
        {
            // String rows are ignored and keep the previous selection.
            if (curGridRow is string)
            {
                return;
            }
            var gridObject = curGridRow as ObjectPickerTreeViewObject;
            if (gridObject == null)
            {
                // Any other row type is treated as a wiring error and throws instead of clearing
                // the selection.
                throw new InvalidOperationException("The current grid object is not of type ObjectPickerTreeViewObject!");
            }

            m_SelectedObject = gridObject;
        }

        /// <summary>
        /// Called for a mouse double click event.
        /// </summary>
        /// <param name="gridObject">The domain grid object within the grid.</param>
        [UsedImplicitly]
        public void OnMouseDoubleClick(IDomainGridObject gridObject)
        {
            var objectPickerTreeViewObject = gridObject as ObjectPickerTreeViewObject;
            if (objectPickerTreeViewObject == null)
            {
                throw new InvalidOperationException("The current grid object is not of type ObjectPickerTreeViewObject!");
            }

            // Double clicking a folder only navigates; only a leaf, the none entry included,
            // closes the editor and confirms the choice.
            if (!objectPickerTreeViewObject.WrappedNode.IsFolder && objectPickerTreeViewObject.DomainGridContext != null)
            {
                objectPickerTreeViewObject.DomainGridContext.FailsafeUITypeEditor.CloseEditor();
            }
        }
        #endregion
    }
}
