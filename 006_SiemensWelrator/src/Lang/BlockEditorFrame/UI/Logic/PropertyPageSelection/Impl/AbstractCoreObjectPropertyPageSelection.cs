/*
 * Wraps a core object so it can act as a property-page selection, forwarding browsing, type
 * information, property lookup and service requests to that object. The constructor casts the core
 * object to IBrowsable and IServiceProvider and fetches its property container. Those references
 * are used for every later call. Property lookup by name goes through a lazily created
 * BlockNameFromLibraryHandler, which swaps in a read-only Name adapter when the block sits in a
 * library. GetService and GetBrowsableType hand back this wrapper instead of the core object, so
 * callers that reach it through those routes still get the Name substitution. Subclasses supply
 * Equals.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using Siemens.Automation.Basics;
using Siemens.Automation.Basics.Browsing;
using Siemens.Automation.Basics.DataBinding;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.PlcLanguages.BlockEditor.UI.Logic.ProjectTextEditor;
using Siemens.Welrator.PlcLanguages.Utilities;

namespace Siemens.Welrator.Lang.BlockEditorFrame.UI.Logic.PropertyPageSelection.Impl
{
    internal abstract class AbstractCoreObjectPropertyPageSelection : 
        IPropertyPageSelection, 
        IBrowsable, 
        IBrowsableTypeInfo, 
        IPropertyContainer, 
        IServiceProvider, 
        IEquatable<IPropertyPageSelection>,
        IProjectTextSelection
    {
        #region Fields

        /// <summary>
        /// The wrapped object, never null after construction. m_CoreBrowsable and
        /// m_CoreServiceProvider are casts of this same instance.
        /// </summary>
        protected readonly ICoreObject m_CoreObject;

        protected readonly IProvideProjectTexts m_ProjectTextsProvider;
        
        protected readonly IServiceProvider m_CoreServiceProvider;
        
        protected readonly IBrowsable m_CoreBrowsable;

        protected readonly IPropertyContainer m_CorePropertyContainer;

        /// <summary>
        /// Stays null until BlockNameFromLibrarySupport is first read.
        /// </summary>
        private IBlockNameFromLibraryHandler m_BlockNameFromLibraryHandler;

        #endregion

        #region Properties

        /// <summary>
        /// Created on first use. The handler calls the delegate and caches the environment and
        /// library check, so library status is decided once per selection.
        /// </summary>
        private IBlockNameFromLibraryHandler BlockNameFromLibrarySupport =>
            m_BlockNameFromLibraryHandler ?? (m_BlockNameFromLibraryHandler = new BlockNameFromLibraryHandler(() => m_CoreObject));

        #endregion

        #region Constructors

        protected AbstractCoreObjectPropertyPageSelection(ICoreObject coreObject, IProvideProjectTexts projectTextsProvider)
        {
            m_CoreObject = coreObject ?? throw new ArgumentNullException(nameof(coreObject));

            m_ProjectTextsProvider = projectTextsProvider ?? throw new ArgumentNullException(nameof(projectTextsProvider)); 
            
            // Direct casts throw InvalidCastException if coreObject does not implement IBrowsable
            // or IServiceProvider.
            m_CoreBrowsable = (IBrowsable)coreObject;
            
            m_CoreServiceProvider = (IServiceProvider)coreObject;

            m_CorePropertyContainer = m_CoreServiceProvider.GetService<IPropertyContainer>();
        }

        #endregion

        #region IBrowsable

        bool IBrowsable.IsLink => m_CoreBrowsable.IsLink;

        bool IBrowsable.IsDeleted => m_CoreBrowsable.IsDeleted;

        /// <summary>
        /// Returning this routes type-info calls through the IBrowsableTypeInfo members below,
        /// which delegate to the core object's own type info.
        /// </summary>
        IBrowsableTypeInfo IBrowsable.GetBrowsableType()
        {
            return this;
        }

        bool IBrowsable.SupportsMultiRelationQuery => m_CoreBrowsable.SupportsMultiRelationQuery;

        IBrowsableCollection IBrowsable.GetRelatedObjects(string[] relationNames,
            IBrowsingFilter filter,
            IBrowsingSorter sorter,
            string[] preloadAttributes,
            BrowsableCollectionBehavior collectionBehavior)
        {
            return m_CoreBrowsable.GetRelatedObjects(relationNames,
                filter,
                sorter,
                preloadAttributes,
                collectionBehavior);
        }
        #endregion // IBrowsable
        
        #region IBrowsableTypeInfo

        /// <summary>
        /// Each type-info member fetches the core object's type info again on every call, and
        /// nothing is cached.
        /// </summary>
        string IBrowsableTypeInfo.TypeName => m_CoreBrowsable.GetBrowsableType().TypeName;

        IBrowsableTypeInfo[] IBrowsableTypeInfo.GetBaseTypes()
        {
            return m_CoreBrowsable.GetBrowsableType().GetBaseTypes();
        }

        string IBrowsableTypeInfo.GetNameOfNameAttribute()
        {
            return m_CoreBrowsable.GetBrowsableType().GetNameOfNameAttribute();
        }

        MultiLanguageString IBrowsableTypeInfo.GetLocalizedTypeName(bool plural)
        {
            return m_CoreBrowsable.GetBrowsableType().GetLocalizedTypeName(plural);
        }

        MultiLanguageString IBrowsableTypeInfo.GetLocalizedAttributeName(string attributeName)
        {
            return m_CoreBrowsable.GetBrowsableType().GetLocalizedAttributeName(attributeName);
        }

        ImageResource IBrowsableTypeInfo.GetIcon()
        {
            return m_CoreBrowsable.GetBrowsableType().GetIcon();
        }

        #endregion // IBrowsableTypeInfo

        #region IPropertyContainer

        IPropertyAdapter IPropertyContainer.this[string name]
        {
            get
            {
                // Attention! IPropertyAdapter.ReadOnly == true is not enough because this property might be changed by the block compiler.
                // Wrap the corresponding IPropertyAdapter object into a IPropertyAdapter object that returns a constant value.
                if (BlockNameFromLibrarySupport.IsLibraryBlock() && name == BlockNameFromLibraryHandler.NamePropertyString)
                {
                    return BlockNameFromLibrarySupport.GetBlockNameFromLibraryReadOnlyPropertyAdapter();
                }
                
                // Every other name, and any name for a block outside a library, goes to the core
                // container unchanged.
                return m_CorePropertyContainer[name];
            }
        }

        IList<string> IPropertyContainer.Properties => m_CorePropertyContainer.Properties;

        /// <summary>
        /// Handlers are attached straight to the core container's event, so they receive whatever
        /// sender and arguments that container raises.
        /// </summary>
        event EventHandler IPropertyContainer.ObjectChanged
        {
            add => m_CorePropertyContainer.ObjectChanged += value;
            remove => m_CorePropertyContainer.ObjectChanged -= value;
        }

        #endregion // IPropertyContainer

        #region IServiceProvider

        /// <summary>
        /// Answering IBrowsable and IPropertyContainer with this makes callers that resolve those
        /// services through the selection see the library Name substitution. Any other type goes to
        /// the core object's own provider.
        /// </summary>
        object IServiceProvider.GetService(Type serviceType)
        {
            if (serviceType == typeof(IBrowsable))
            {
                return this;
            }
            else if (serviceType == typeof(IPropertyContainer))
            {
                return this;
            }
            else
            {
                return ((IServiceProvider)m_CoreObject).GetService(serviceType);
            }
        }
        
        #endregion // IServiceProvider

        #region IEquatable<IPropertyPageSelection>

        /// <summary>
        /// The cast to object calls the virtual Equals(object), so a subclass override decides
        /// equality. This class does not override Equals.
        /// </summary>
        bool IEquatable<IPropertyPageSelection>.Equals(IPropertyPageSelection other)
        {
            return this.Equals((object)other);
        }

        #endregion

        #region IProjectTextSelection

        IEnumerable<IBrowsable> IProjectTextSelection.GetProjectTextBrowsable()
        {
            return m_ProjectTextsProvider.GetProjectTextsBrowsables();
        }

        #endregion

        #region Object
        
        /// <summary>
        /// Combines the hashes by multiplying by 397 and XOR-ing in the next value, with 0 for a
        /// null. For example, hashes 1 then 2 give (1*397)^2 = 399. Overflow wraps in the default
        /// unchecked context.
        /// </summary>
        public override int GetHashCode()
        {
            var hashCode = m_CoreObject != null ? m_CoreObject.GetHashCode() : 0;
            hashCode = (hashCode*397) ^ (m_CoreServiceProvider != null ? m_CoreServiceProvider.GetHashCode() : 0);
            hashCode = (hashCode*397) ^ (m_CoreBrowsable != null ? m_CoreBrowsable.GetHashCode() : 0);
            hashCode = (hashCode*397) ^ (m_CorePropertyContainer != null ? m_CorePropertyContainer.GetHashCode() : 0);

            hashCode = (hashCode*397) ^ (m_ProjectTextsProvider != null ? m_ProjectTextsProvider.GetHashCode() : 0);

            return hashCode;
        }

        #endregion // Object
    }
}
