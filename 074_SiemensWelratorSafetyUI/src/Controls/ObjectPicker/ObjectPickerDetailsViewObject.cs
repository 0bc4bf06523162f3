/*
 * Wraps an IFailsafeObjectPickerNode as one flat row of the object picker's details view grid. Of
 * all attribute requests, only "BlockIcon" yields a value, read from an icon adapter that is built
 * on first request and then cached. The property container is likewise created on the first
 * IPropertyContainer service request and then reused. Both cached objects are disposed in
 * OnDispose if they implement IDisposable.
 */
namespace Siemens.Welrator.Safety.UI.Controls.ObjectPicker
{
    using System;
    using Siemens.Automation.Basics;
    using Siemens.Automation.Basics.DataBinding;
    using Siemens.Automation.DomainServices;
    using Siemens.Automation.DomainServices.Services;
    using Siemens.Welrator.Safety.Interface;
    using Siemens.Welrator.Safety.UI.DataBinding;
    using Siemens.Welrator.Safety.UI.DomainGrid;

    /// <summary>
    /// Implements the items used by the details view of the object picker.
    /// </summary>
    /// <seealso cref="Siemens.Welrator.Safety.UI.DomainGrid.DomainGridObjectBase{T}" />
    internal class ObjectPickerDetailsViewObject : DomainGridObjectBase<IFailsafeObjectPickerNode>
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ObjectPickerDetailsViewObject"/> class.
        /// </summary>
        /// <param name="wrappedNode">The wrapped node.</param>
        /// <param name="context">The context.</param>
        public ObjectPickerDetailsViewObject(IFailsafeObjectPickerNode wrappedNode, IDomainGridContext context)
            : base(wrappedNode, context)
        {
        }

        #region DomainGridObjectBase Members

        /// <inheritdoc/>
        protected override object OnGetAttribute(string attributeId)
        {
            // Any attribute other than "BlockIcon" falls through to null.
            if (attributeId == "BlockIcon")
            {
                if (this.m_IconAdapter == null)
                {
                    // While m_IconAdapter is still null, every request tries to build it again.
                    this.InitializeIconAdapter();
                }

                // InitializeIconAdapter can leave the adapter null, so it is checked again. A
                // property value that is not an ImageResource also gives null through the "as"
                // cast.
                if (this.m_IconAdapter != null)
                {
                    return this.m_IconAdapter.PropertyValue as ImageResource;
                }
            }

            return null;
        }

        /// <inheritdoc/>
        protected override long OnGetAttributeState(string attributeId)
        {
            // Name gets state 0 and every other attribute gets -1.
            if (attributeId == nameof(IFailsafeObjectPickerNode.Name))
            {
                return 0L;
            }

            return -1L;
        }

        /// <inheritdoc/>
        protected override bool OnIsAttributeSupported(string attributeId)
        {
            // Every attribute id is reported as supported, even though OnGetAttribute returns null
            // for all ids except "BlockIcon".
            return true;
        }

        /// <inheritdoc/>
        protected override IDomainGridObjectCollection OnGetChildren(string policy)
        {
            // There are no child items
            return null;
        }

        /// <inheritdoc/>
        protected override object OnId
        {
            get
            {
                // The row id is the Id of the wrapped node's core object, so it depends on
                // CoreObject being set.
                return this.WrappedNode.CoreObject.Id;
            }
        }

        /// <inheritdoc/>
        protected override bool OnIsRoot
        {
            get
            {
                // Rows are neither root nor structured, and OnGetChildren returns null, so the
                // list is flat.
                return false;
            }
        }

        /// <inheritdoc/>
        protected override bool OnIsStructured
        {
            get
            {
                return false;
            }
        }
        #endregion

        #region IDisposable Members

        /// <inheritdoc/>
        protected override void OnDispose()
        {
            // Each cached object is disposed only if it implements IDisposable. The fields keep
            // their references afterwards.
            if (this.m_IconAdapter as IDisposable is { } icon)
            {
                icon.Dispose();
            }

            if (this.m_PropertyContainer as IDisposable is { } propertyContainer)
            {
                propertyContainer.Dispose();
            }
        }
        #endregion

        #region IServiceProvider Members
        /// <inheritdoc/>
        protected override object OnGetService(Type serviceType)
        {
            if (serviceType == typeof(IPropertyContainer))
            {
                // The container is built once from "Name", the wrapped node and true. The same
                // instance is returned on later requests and disposed in OnDispose.
                return this.m_PropertyContainer ?? (this.m_PropertyContainer = new ObjectPickerPropertyContainer("Name", this.WrappedNode, true));
            }

            return null;
        }

        #endregion

        /// <summary>
        /// Intializes the adapter for the property Icon.
        /// </summary>
        private void InitializeIconAdapter()
        {
            // The "None" node is given a NoneDBAdapter and never reads a core object.
            if (!this.WrappedNode.IsNoneRepresent)
            {
                // If the core object is not a service provider, or it offers no property
                // container, m_IconAdapter stays null.
                if (this.WrappedNode.CoreObject as IServiceProvider is IServiceProvider itemServiceProvider)
                {
                    // The node is not the internally added "None" node
                    if (itemServiceProvider.GetService(typeof(IPropertyContainer)) is IPropertyContainer propContainer)
                    {
                        // The icon comes from the "FinalIcon" property of the core object's own
                        // property container.
                        this.m_IconAdapter = propContainer["FinalIcon"];
                    }
                }
            }
            else
            {
                this.m_IconAdapter = new NoneDBAdapter();
            }
        }

        #region Private fields

        /// <summary>
        /// Caches the 'Icon' adapter of the object's container.
        /// </summary>
        private IPropertyAdapter m_IconAdapter;

        /// <summary>
        /// Caches the property container of the object.
        /// </summary>
        private IPropertyContainer m_PropertyContainer;
        #endregion
    }
}
