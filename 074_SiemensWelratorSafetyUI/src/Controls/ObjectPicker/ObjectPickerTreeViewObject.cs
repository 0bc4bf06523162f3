using System;
using System.Collections.Generic;
using Siemens.Automation.Basics;
using Siemens.Automation.Basics.DataBinding;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.BusinessLogic;
using Siemens.Automation.ObjectFrame.DataModel;
using Siemens.Automation.DomainServices;
using Siemens.Welrator.Safety.Core;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.UI.DataBinding;
using Siemens.Welrator.Safety.UI.DomainGrid;

namespace Siemens.Welrator.Safety.UI.Controls.ObjectPicker
{
    /// <summary>
    /// A grid item for the FailSafe ObjectPicker grid.
    /// </summary>
    internal class ObjectPickerTreeViewObject : DomainGridObjectBase<IFailsafeObjectPickerNode>
    {
        /// <summary>
        /// The property adapter for the block icon.
        /// </summary>
        private IPropertyAdapter m_IconAdapter;

        /// <summary>
        /// The property container.
        /// </summary>
        private IPropertyContainer m_PropertyContainer;

        /// <summary>
        /// Initializes a new instance of the <see cref="ObjectPickerTreeViewObject" /> class.
        /// </summary>
        /// <param name="wrappedNode">The wrapped node.</param>
        /// <param name="context">The domain grid context.</param>
        /// <param name="parent">The parent.</param>
        public ObjectPickerTreeViewObject(IFailsafeObjectPickerNode wrappedNode, IDomainGridContext context, ObjectPickerTreeViewObject parent)
            : base(wrappedNode, context, parent)
        {
        }

        /// <summary>
        /// Called to receive the value of an attribute.
        /// </summary>
        /// <param name="attributeId">The attribute id.</param>
        /// <returns>The attribute value.</returns>
        /// <remarks>
        /// Supported attribute ids: BlockIcon
        /// </remarks>        
        protected override object OnGetAttribute(string attributeId)
        {
            // BlockIcon is the only attribute with a value; every other id, including Description,
            // yields null here and is served by the property container instead.
            if (attributeId == "BlockIcon")
            {
                // The adapter is created lazily on first request, so nodes that are never drawn do
                // not look up their icon.
                if (m_IconAdapter == null)
                {
                    InitializeIconAdapter();
                }

                // Initialization can leave the adapter null when the core object offers no
                // property container; the icon is then null.
                if (m_IconAdapter != null)
                {
                    return m_IconAdapter.PropertyValue as ImageResource;
                }
            }
            return null;
        }

        /// <summary>
        /// Called to retrieve the current state of an attribute.
        /// </summary>
        /// <param name="attributeId">The attribute id.</param>
        /// <returns>The attribute state.</returns>
        /// <remarks>
        /// <para>
        /// The state consists of zero or more values of the <see cref="AttributeStateMask"/> enum flags. 
        /// </para>
        /// </remarks>
        protected override long OnGetAttributeState(string attributeId)
        {
            switch (attributeId)
            {
                // Description reports an empty state mask, while every other attribute reports -1,
                // which sets all flag bits.
                case "Description":
                    return 0;

                default:
                    return -1;

            }          
        }

        /// <summary>
        /// Called to retrieve the children.
        /// </summary>
        /// <param name="policy">A subclass of objects can override this method
        /// to receive the policy string to compute the child objects.</param>
        /// <returns>
        /// The child objects.
        /// </returns>
        protected override IDomainGridObjectCollection OnGetChildren(string policy)
        {
            // Children are built once and cached; later changes to WrappedNode.Children are not
            // reflected until this object is recreated.
            if (Children == null)
            {
                IEnumerable<IFailsafeObjectPickerNode> wrappedNodes = WrappedNode.Children;
                var children = new List<ObjectPickerTreeViewObject>();
                foreach (var item in wrappedNodes)
                {
                    // Each child gets this object as parent and shares the same grid context, so
                    // the whole tree works against one context.
                    children.Add(new ObjectPickerTreeViewObject(item, DomainGridContext, this));
                }
                Children = new DomainGridObjectCollectionBase<ObjectPickerTreeViewObject>(children, this);
            }

            return Children;
        }


        /// <summary>
        /// Called to retrieve the id of this instance.
        /// </summary>
        /// <value>The id of this item.</value>
        /// <remarks>
        /// <para>
        /// It is recommended to return a memory and performance saving value instead of a <see cref="String" /> (e. g. its corresponding instance of ICoreObject).
        /// </para>
        /// </remarks>
        protected override object OnId
        {
            // The id comes from the wrapped core object, so this throws if a node has no
            // CoreObject.
            get { return WrappedNode.CoreObject.Id; }
        }

        /// <summary>
        /// Called to determine of a attribute is supported.
        /// </summary>
        /// <param name="attributeId">The attribute id.</param>
        /// <returns><c>true</c> if the attribute is supported; otherwise <c>false</c>.</returns>
        protected override bool OnIsAttributeSupported(string attributeId)
        {
            // Every attribute id is reported as supported; unknown ones simply return null from
            // OnGetAttribute.
            return true;
        }


        /// <summary>
        /// Gets a value indicating whether this instance is structured.
        /// </summary>
        /// <value><c>true</c> if this instance is structured; otherwise, <c>false</c>.</value>
        protected override bool OnIsStructured
        {
            get { return WrappedNode.IsFolder; }
        }

        /// <summary>
        /// Gets the requested service or <see langword="null"/> if the service is not supported.
        /// </summary>
        /// <param name="serviceType">Type of the service that should be provided</param>
        /// <returns>An instance of the requested service or <see langword="null"/></returns>
        protected override object OnGetService(Type serviceType)
        {
            if (serviceType == typeof(IPropertyContainer))
            {
                // The container is created once per object and exposes only Description, with the
                // final argument false; it is released in OnDispose.
                return m_PropertyContainer ?? (m_PropertyContainer = new ObjectPickerPropertyContainer("Description", WrappedNode, false));
            }

            return null;
        }

        #region Overrides of DomainGridObjectBase<IFailsafeObjectPickerNode>

        /// <summary>
        /// Called to dispose managed resources of this instance.
        /// </summary>
        protected override void OnDispose()
        {
            // Both the icon adapter and the container are disposed only if they implement
            // IDisposable, since either may be null or a plain adapter.
            var iconAdapterDisposable = m_IconAdapter as IDisposable;
            if (iconAdapterDisposable != null)
            {
                iconAdapterDisposable.Dispose();
            }

            var propertyContainerDisposable = m_PropertyContainer as IDisposable;
            if (propertyContainerDisposable != null)
            {
                propertyContainerDisposable.Dispose();
            }
        }


        #endregion

        /// <summary>
        /// Initializes the icon adapter.
        /// </summary>
        private void InitializeIconAdapter()
        {
            // The none entry has no core object to ask for an icon, so it gets a dedicated adapter
            // instead.
            if (!WrappedNode.IsNoneRepresent)
            {
                var serviceProvider = WrappedNode.CoreObject as IServiceProvider;
                if (serviceProvider == null)
                {
                    return;
                }

                var propertyContainer = serviceProvider.GetService(typeof(IPropertyContainer)) as IPropertyContainer;
                if (propertyContainer != null)
                {
                    // Folders use the Icon property and leaves use FinalIcon.
                    m_IconAdapter = WrappedNode.IsFolder ? propertyContainer["Icon"] : propertyContainer["FinalIcon"];
                }
            }
            else
            {
                m_IconAdapter = new NoneDBAdapter();
            }
        }
    }
}
