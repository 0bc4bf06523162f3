/*
 * Wraps another property page selection and forwards browsing, type info, property access and
 * change events to it, so subclasses can override single virtual members and keep the rest. The
 * wrapper reports itself as its own type info and as the IBrowsable and IPropertyContainer
 * service, while other services and project text lookup go to the wrapped object. Equality and
 * hashing follow the wrapped object.
 */
using System;
using System.Collections.Generic;

using Siemens.Automation.Basics;
using Siemens.Automation.Basics.Browsing;
using Siemens.Automation.Basics.DataBinding;



namespace Siemens.Welrator.Lang.BlockEditorFrame.UI.Logic.PropertyPageSelection.Decorators
{
    public abstract class PropertyPageSelectionDecorator : IPropertyPageSelection
    {
        /// <summary>
        /// Stored by the constructor without a null check; every forwarded member dereferences it.
        /// </summary>
        private readonly IPropertyPageSelection m_DecoratedPropertyPageSelection;

        protected PropertyPageSelectionDecorator(IPropertyPageSelection decoratedPropertyPageSelection)
        {
            m_DecoratedPropertyPageSelection = decoratedPropertyPageSelection;
        }


        #region IBrowsable
        public virtual bool IsLink { get { return m_DecoratedPropertyPageSelection.IsLink; } }
        public virtual bool IsDeleted { get { return m_DecoratedPropertyPageSelection.IsDeleted; } }
        /// <summary>
        /// Returns the decorator, not the wrapped type info, so TypeName, icon and localized names
        /// come from the virtual members below and reflect any override.
        /// </summary>
        public IBrowsableTypeInfo GetBrowsableType()
        {
            return this;
        }
        public virtual bool SupportsMultiRelationQuery { get { return m_DecoratedPropertyPageSelection.SupportsMultiRelationQuery; } }
        public virtual IBrowsableCollection GetRelatedObjects(string[] relationNames, IBrowsingFilter filter, IBrowsingSorter sorter, string[] preloadAttributes, BrowsableCollectionBehavior collectionBehavior)
        {
            return m_DecoratedPropertyPageSelection.GetRelatedObjects(relationNames, filter, sorter, preloadAttributes, collectionBehavior);
        }
        #endregion


        #region IBrowsableTypeInfo
        public virtual string TypeName { get { return m_DecoratedPropertyPageSelection.TypeName; } }
        public virtual IBrowsableTypeInfo[] GetBaseTypes() { return m_DecoratedPropertyPageSelection.GetBaseTypes(); }
        public virtual string GetNameOfNameAttribute() { return m_DecoratedPropertyPageSelection.GetNameOfNameAttribute(); }
        public virtual MultiLanguageString GetLocalizedTypeName(bool plural) { return m_DecoratedPropertyPageSelection.GetLocalizedTypeName(plural); }
        public virtual MultiLanguageString GetLocalizedAttributeName(string attributeName) { return m_DecoratedPropertyPageSelection.GetLocalizedAttributeName(attributeName); }
        public virtual ImageResource GetIcon() { return m_DecoratedPropertyPageSelection.GetIcon(); }
        #endregion


        #region IPropertyContainer
        public virtual IPropertyAdapter this[string name] { get { return m_DecoratedPropertyPageSelection[name]; } }
        public virtual IList<string> Properties { get { return m_DecoratedPropertyPageSelection.Properties; } }
        /// <summary>
        /// Handlers live on the wrapped selection, which raises the event; the decorator keeps no
        /// handler list of its own.
        /// </summary>
        public virtual event EventHandler ObjectChanged
        {
            add { m_DecoratedPropertyPageSelection.ObjectChanged += value; }
            remove { m_DecoratedPropertyPageSelection.ObjectChanged -= value; }
        }
        #endregion

        #region IServiceProvider
        /// <summary>
        /// Answering IBrowsable and IPropertyContainer with this keeps callers on the decorator's
        /// overrides; any other service type is looked up on the wrapped object.
        /// </summary>
        object IServiceProvider.GetService(Type serviceType)
        {
            if (serviceType == typeof(IBrowsable))
            {
                return this;
            }
            if (serviceType == typeof(IPropertyContainer))
            {
                return this;
            }
            return ((IServiceProvider)m_DecoratedPropertyPageSelection).GetService(serviceType);
        }
        #endregion

        #region IEquatable
        /// <summary>
        /// Only another decorator can be equal, and its subclass is not compared. Example:
        /// decorators A and B both around S are equal, but A.Equals(S) is false even though S is
        /// what A wraps.
        /// </summary>
        public virtual bool Equals(IPropertyPageSelection other)
        {
            var otherDecorator = other as PropertyPageSelectionDecorator;
            return (otherDecorator != null) && (otherDecorator.m_DecoratedPropertyPageSelection.Equals(m_DecoratedPropertyPageSelection));
        }
        #endregion

        #region IProjectTextSelection
        /// <summary>
        /// Explicit and not virtual, so subclasses cannot change the project text lookup.
        /// </summary>
        IEnumerable<IBrowsable> IProjectTextSelection.GetProjectTextBrowsable()
        {
            return ((IProjectTextSelection)m_DecoratedPropertyPageSelection).GetProjectTextBrowsable();
        }
        #endregion

        /// <summary>
        /// Consistent with Equals, since equal decorators wrap equal selections.
        /// </summary>
        public override int GetHashCode()
        {
            return m_DecoratedPropertyPageSelection.GetHashCode();
        }

        /// <summary>
        /// Objects that are not selections become null and give false.
        /// </summary>
        public override bool Equals(object obj)
        {
            return Equals(obj as IPropertyPageSelection);
        }
    }
}
