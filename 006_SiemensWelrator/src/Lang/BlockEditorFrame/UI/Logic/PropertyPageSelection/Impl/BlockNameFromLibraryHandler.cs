using System;
using System.ComponentModel;
using Siemens.Automation.Basics;
using Siemens.Automation.Basics.DataBinding;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Extensions;
using Siemens.Welrator.Lang.BlockEditorFrame.UI.Logic.PropertyPageSelection.Impl;
using Siemens.Welrator.Lang.Model.Libraries;

namespace Siemens.Welrator.Lang.BlockEditorFrame.UI.Logic.PropertyPageSelection.Impl
{
    /// <summary>
    /// Decides, once per handler, whether the block's environment is a library copy. If so, it
    /// supplies a read-only Name adapter that shows the name of the block that owns the copy.
    /// </summary>
    public class BlockNameFromLibraryHandler : IBlockNameFromLibraryHandler
    {
        /// <summary>
        /// Gets the attribute path to the name: ICoreAttributes.Name
        /// </summary>
        public static readonly string NamePropertyString = typeof(ICoreAttributes).FullName + ".Name";

        /// <summary>
        /// Delegate for the function which gets the CoreObject via which the environment for the block editor can be retrieved
        /// </summary>
        private readonly Func<ICoreObject> m_CoreObjectProvider;

        /// <summary>
        /// Lazy property which holds the replacement IPropertyAdapter object which is used inside a library
        /// </summary>
        private IPropertyAdapter m_BlockNameFromLibraryReadOnlyPropertyAdapter;

        /// <summary>
        /// Lazy property which holds the replacement IPropertyContainer object which is used inside a library
        /// </summary>
        private IPropertyContainer m_LibraryPropertyContainerWrapper;

        /// <summary>
        /// These fields cache the environment lookup and the library check for the lifetime of the
        /// handler.
        /// </summary>
        private bool m_EnvironmentEvaluated;
        private bool? m_IsLibraryBlock;
        private ICoreObject m_Environment;

        /// <summary>
        /// Initializes a new instance of the <see cref="BlockNameFromLibraryHandler"/> class
        /// </summary>
        /// <param name="coreObjectProvider"> Delegate for the function which gets the CoreObject through which the environment for the block editor can be retrieved </param>
        public BlockNameFromLibraryHandler(Func<ICoreObject> coreObjectProvider)
        {
            if (coreObjectProvider == null)
            {
                throw new ArgumentNullException(nameof(coreObjectProvider));
            }

            m_CoreObjectProvider = coreObjectProvider;
        }

        /// <summary>
        /// Checks if the passed <see cref="CoreObject"/> is part of a library (it's name must be ignored in a <see cref="PropertyGrid"/>)
        /// </summary>
        /// <returns> true if the passed <see cref="CoreObject"/> is part of a library </returns>
        public bool IsLibraryBlock()
        {
            if (!m_IsLibraryBlock.HasValue)
            {
                var environment = GetEnvironment();
                // A missing environment counts as not a library block. The result is cached, so a
                // later change of environment is not seen.
                m_IsLibraryBlock = environment != null && environment.IsTypeOf(typeof(CodeBlockDataByCopyVersionObject));
            }

            return m_IsLibraryBlock.Value;
        }

        /// <summary>
        /// Creates a new <see cref="IPropertyAdapter"/> for the Name property of the environment which always returns the name of the block that contains the copy and thus ignores the Name property of the environment/library.
        /// </summary>
        /// <returns> An <see cref="IPropertyAdapter"/> for the Name property of the environment </returns>
        public IPropertyAdapter GetBlockNameFromLibraryReadOnlyPropertyAdapter()
        {
            if (!IsLibraryBlock())
            {
                // Callers must check IsLibraryBlock() first. This guard also ensures
                // GetEnvironment() is non-null below, which the adapter constructor requires.
                throw new InvalidOperationException("This method is only valid if the passed block is a library element. Please check via IsLibraryBlock() before accessing this method!");
            }

            if (m_BlockNameFromLibraryReadOnlyPropertyAdapter == null)
            {
                // Built once and reused, bound to the environment that was current when it was
                // created.
                m_BlockNameFromLibraryReadOnlyPropertyAdapter = new BlockNameFromLibraryReadOnlyPropertyAdapter(NamePropertyString, GetEnvironment());
            }

            return m_BlockNameFromLibraryReadOnlyPropertyAdapter;
        }

        /// <summary>
        /// Creates a new <see cref="IPropertyContainer"/> object which is used for the <see cref="PropertyGrid"/> inside the library and wraps the environment container and provides the <see cref="IPropertyAdapter"/> for the Name property. 
        /// </summary>
        /// <param name="internalContainer"><see cref="IPropertyContainer"/> of the underlying <see cref="CodeBlockDataByCopyVersionObject"/> object</param>
        /// <returns> Wrapping <see cref="IPropertyContainer"/> which provides the properties used by the <see cref="PropertyGrid"/> inside the library </returns>
        public IPropertyContainer GetBlockNameFromLibraryReadOnlyPropertyContainer(IPropertyContainer internalContainer)
        {
            if (!IsLibraryBlock())
            {
                throw new InvalidOperationException("This method is only valid if the passed block is a library element. Please check via IsLibraryBlock() before accessing this method!");
            }
            
            if (m_LibraryPropertyContainerWrapper == null)
            {
                // Only the first container passed in is wrapped. Later calls return the cached
                // wrapper and ignore their argument.
                m_LibraryPropertyContainerWrapper = new LibraryPropertyContainerWrapper(internalContainer,
                                                                                        () => GetBlockNameFromLibraryReadOnlyPropertyAdapter());
            }

            return m_LibraryPropertyContainerWrapper;
        }

        /// <summary>
        /// Returns null when the provider yields null or the object has no ICoreAttributes set.
        /// </summary>
        private ICoreObject GetEnvironment()
        {
            if (!m_EnvironmentEvaluated)
            {
                var coreObject = m_CoreObjectProvider();
                if (coreObject != null)
                {
                    m_Environment = coreObject.GetAttributeSet<ICoreAttributes>()?.Environment;
                }

                m_EnvironmentEvaluated = true;
            }
            
            return m_Environment;
        }

        /// <summary>
        /// Replaces only the Name property with the read-only adapter. All other properties, the
        /// property list and change events go to the wrapped container.
        /// </summary>
        private class LibraryPropertyContainerWrapper : IPropertyContainer
        {
            private readonly IPropertyContainer m_InternalPropertyContainer;
            private readonly Func<IPropertyAdapter> m_NameReplacementAdapterProvider;
            
            internal LibraryPropertyContainerWrapper(IPropertyContainer internalContainer, Func<IPropertyAdapter> nameReplacementAdapterProvider)
            {
                m_InternalPropertyContainer = internalContainer;
                m_NameReplacementAdapterProvider = nameReplacementAdapterProvider;
            }

            public IPropertyAdapter this[string name]
            {
                get
                {
                    // An exact, case-sensitive match against the full attribute path is the only
                    // name that gets replaced.
                    return name == NamePropertyString
                               ? m_NameReplacementAdapterProvider()
                               : m_InternalPropertyContainer[ name ];
                }
            }

            public System.Collections.Generic.IList<string> Properties => m_InternalPropertyContainer.Properties;

            public event EventHandler ObjectChanged
            {
                add => m_InternalPropertyContainer.ObjectChanged += value;
                remove => m_InternalPropertyContainer.ObjectChanged -= value;
            }
        }

        /// <summary>
        /// Read-only, disabled string property whose value is always read live from the
        /// environment's parent.
        /// </summary>
        private class BlockNameFromLibraryReadOnlyPropertyAdapter : IPropertyAdapter, IServiceProvider
        {
            private readonly ICoreObject m_EnvironmentCoreObject;
            private readonly string m_PropertyName;

            public BlockNameFromLibraryReadOnlyPropertyAdapter(string propertyName, ICoreObject environmentCoreObject)
            {
                if (propertyName == null)
                {
                    throw new ArgumentNullException(nameof(propertyName));
                }

                if (environmentCoreObject == null)
                {
                    throw new ArgumentNullException(nameof(environmentCoreObject));
                }

                m_PropertyName = propertyName;
                m_EnvironmentCoreObject = environmentCoreObject;
            }

            bool IPropertyAdapter.Browsable => true;

            bool IPropertyAdapter.Enable => false;

            string IPropertyAdapter.PropertyName => m_PropertyName;

            object IPropertyAdapter.PropertyOwner => null;

            Type IPropertyAdapter.PropertyType => typeof(string);

            TypeConverter IPropertyAdapter.TypeConverter => null;

            bool IPropertyAdapter.ReadOnly => true;

            object IPropertyAdapter.TypeEditor => null;

            object IPropertyAdapter.PropertyValue
            {
                get
                {
                    // The value is the Name of the environment's parent, the block that contains
                    // the copy, not the environment's own Name.
                    var environment = m_EnvironmentCoreObject.GetParent(); 
                            
                    if (environment == null)
                    {
                        // A missing parent, or a parent without core attributes, shows as no value
                        // instead of throwing.
                        return null;
                    }

                    var attributeSet = environment.GetAttributeSet<ICoreAttributes>();

                    return attributeSet?.Name;
                }
                set
                {
                    throw new InvalidOperationException("The property " + m_PropertyName + " is read-only and must not be modified!");
                }
            }

            /// <summary>
            /// The value never raises change events, so handlers are dropped.
            /// </summary>
            event EventHandler<PropertyAdapterUpdateEventArgs> IPropertyAdapter.PropertyChanged
            {
                add
                {
                    // not supported
                }
                remove
                {
                    // not supported
                }
            }

            object IServiceProvider.GetService(Type serviceType)
            {
                // Only IPropertyAdapter resolves; every other service type gives null.
                return serviceType == typeof(IPropertyAdapter) ? this : null;
            }

            void IPropertyAdapter.SetValueWithoutCommand(object value)
            {
                throw new InvalidOperationException("The property " + m_PropertyName + " is read-only and must not be modified!");
            }
        }
    }
}
