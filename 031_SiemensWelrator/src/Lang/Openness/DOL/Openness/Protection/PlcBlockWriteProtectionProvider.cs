/*
 * Presents one block as a browsable service object that exposes its write-protection state as two
 * read-only external properties. The loader creates it with a parent and a working context.
 * OnGetService returns the object itself for the browsing, working-context and property-container
 * interfaces and takes the common object ID support from the block's core object. The indexer
 * hands out a cached adapter for each known property name. Each adapter evaluates its delegate on
 * every read, so the values follow the block's current write-protection state instead of a
 * snapshot taken at creation.
 */
using System;
using System.ComponentModel;
using Siemens.Automation.Basics;
using Siemens.Automation.Basics.Browsing;
using Siemens.Automation.Basics.DataBinding;
using Siemens.Automation.CommonServices.CommonObjectIdService.Provider;
using Siemens.Automation.ObjectFrame.BusinessLogic;
using Siemens.Welrator.Lang.BlockLogic.Openness;
using Siemens.Welrator.PlcLanguages.BlockLogic;

namespace Siemens.Welrator.Lang.Openness.DOL.Openness.Protection
{
    internal class PlcBlockWriteProtectionProvider : ServiceBase, IBlockProtectionProvider, IExternalPropertyContainer
    {
        #region Member variables

        /// <summary>
        /// Never null, which the constructor enforces, and both adapters read the state through it.
        /// </summary>
        private readonly IBlockInternal m_Block;
        /// <summary>
        /// Both adapter fields stay null until the matching property below is first requested, and
        /// the created adapter is reused afterwards.
        /// </summary>
        private PropertyAdapter m_IsDefinedPropertyAdapter;
        private PropertyAdapter m_IsProtectedPropertyAdapter;

        #endregion // Member variables

        #region Class "PropertyAdapter"

        /// <summary>
        /// Property adapter with a fixed shape: a boolean, read-only, non-browsable value produced
        /// by a delegate, with writes and change subscriptions ignored.
        /// </summary>
        private class PropertyAdapter : IPropertyAdapter, System.IServiceProvider
        {
            #region Const

            public const string IsDefinedPropertyAdapterName = "Siemens.Simatic.Lang.Openness.WriteProtection.IsDefined";
            public const string IsProtectedPropertyAdapterName = "Siemens.Simatic.Lang.Openness.WriteProtection.IsProtected";

            #endregion // Const

            #region Constructor

            /// <summary>
            /// All three arguments are mandatory, and a null argument throws ArgumentNullException.
            /// </summary>
            public PropertyAdapter(Func<object> getValue, string propertyName, object owner)
            {
                GetValue = getValue ?? throw new ArgumentNullException(nameof(getValue));
                PropertyName = propertyName ?? throw new ArgumentNullException(nameof(propertyName));
                PropertyOwner = owner ?? throw new ArgumentNullException(nameof(owner));
            }

            #endregion // Constructor

            #region IPropertyAdapter members

            /// <inheritdoc />
            public object GetService(Type serviceType) => null;

            /// <inheritdoc />
            public string PropertyName { get; }

            public object PropertyOwner { get; }

            /// <inheritdoc />
            public Type PropertyType => typeof(bool);

            /// <summary>
            /// Each read invokes the delegate again, and an assignment is silently discarded, in
            /// line with ReadOnly.
            /// </summary>
            public object PropertyValue { get => GetValue.Invoke(); set { } }

            public TypeConverter TypeConverter => null;

            public object TypeEditor => null;

            public void SetValueWithoutCommand(object value) { }

            #endregion // IPropertyAdapter members

            #region IUIPropertyAdapter members and events

            public bool ReadOnly => true;

            public bool Browsable => false;

            public bool Enable => true;

            /// <summary>
            /// Adding and removing handlers does nothing, so no change event is ever raised and
            /// consumers must read PropertyValue again to see a new state.
            /// </summary>
            public event EventHandler<PropertyAdapterUpdateEventArgs> PropertyChanged { add { } remove { } }

            #endregion // IUIPropertyAdapter members

            #region Private member functions

            private Func<object> GetValue { get; }

            #endregion // Private member functions
        } // Class PlcBlockWriteProtectionProvider.PropertyAdapter

        #endregion // Class "PropertyAdapter"

        #region Constructor

        /// <summary>
        /// Parent and working context go to ServiceBase, and a null block throws.
        /// </summary>
        internal PlcBlockWriteProtectionProvider(IBrowsable parent, IWorkingContext workingContext, IBlockInternal block)
            : base(parent, workingContext)
        {
            m_Block = block ?? throw new ArgumentNullException(nameof(block));
        }

        #endregion // Constructor

        #region ServiceBase overrides

        /// <inheritdoc />
        public override string TypeName => "Siemens.Simatic.Lang.Openness.Protection.PlcBlockWriteProtectionProvider";

        /// <inheritdoc />
        protected override String ParentRelationName => String.Empty;

        /// <inheritdoc />
        public override String ResolverDlcId => "Siemens.Simatic.Lang.Openness.Protection.PlcBlockWriteProtectionProviderLoader";

        /// <inheritdoc />
        protected override Object OnGetService(Type serviceType)
        {
            // Only these four service types are answered, and any other type yields null.
            if (serviceType == typeof(IBrowsable))
                return this;

            if (serviceType == typeof(IWorkingContextProvider))
                return this;

            // The provider reports the same common object ID support as its block. Block must be
            // an IBusinessLogicObject, because the direct cast throws InvalidCastException
            // otherwise.
            if (serviceType == typeof(ICommonObjectIdSupport))
                return ((IBusinessLogicObject)Block).CoreObject.GetCoreService(typeof(ICommonObjectIdSupport));

            if (serviceType == typeof(IExternalPropertyContainer))
                return this;

            return null;
        }
        #endregion // ServiceBase overrides

        #region IBlockProtectionProvider implementation

        /// <inheritdoc />
        public IBlock Block => m_Block;

        #endregion // IBlockProtectionProvider implementation

        #region Private member functions

        /// <summary>
        /// The delegate yields a boxed bool read from the block's current write-protection state at
        /// the moment PropertyValue is read. IsProtectedPropertyAdapter below follows the same
        /// scheme for WriteProtected.
        /// </summary>
        private IPropertyAdapter IsDefinedPropertyAdapter =>
            m_IsDefinedPropertyAdapter ?? (m_IsDefinedPropertyAdapter = new PropertyAdapter(
                        () => m_Block?.CurrentWriteProtectionState.WriteProtectionPasswordDefined,
                        PropertyAdapter.IsDefinedPropertyAdapterName, this));

        private IPropertyAdapter IsProtectedPropertyAdapter =>
            m_IsProtectedPropertyAdapter ?? (m_IsProtectedPropertyAdapter = new PropertyAdapter(
                        () => m_Block?.CurrentWriteProtectionState.WriteProtected,
                        PropertyAdapter.IsProtectedPropertyAdapterName, this));

        #endregion // Private member functions

        #region IExternalPropertyContainer members

        /// <summary>
        /// Only the two adapter name constants are recognized, compared exactly. Any other name,
        /// including null, returns null.
        /// </summary>
        public IPropertyAdapter this[String name]
        {
            get
            {
                switch (name)
                {
                    case PropertyAdapter.IsDefinedPropertyAdapterName: return IsDefinedPropertyAdapter;
                    case PropertyAdapter.IsProtectedPropertyAdapterName: return IsProtectedPropertyAdapter;
                    default: return null;
                }
            }
        }
        #endregion // IExternalPropertyContainer members
    }
}
