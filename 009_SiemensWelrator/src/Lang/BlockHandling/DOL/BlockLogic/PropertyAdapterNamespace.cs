/*
 * Exposes an object's namespace as a string property for property editing, validation and change
 * notification. Reading takes the namespace from the object's INamespaceEntity service, falling
 * back to an empty string. Writing goes either through the command processor or, in
 * SetValueWithoutCommand, straight to the entity, which then raises a visualization change.
 * ValidateValue runs the name-constraint validator and, under certain conditions, an ambiguity
 * check, and caches the last result per namespace/entity-name pair. Subscribing to PropertyChanged
 * also hooks the object's "Name" adapter, so that name changes are forwarded to this property's
 * listeners. NamespaceTypeConverter maps string and MultiLanguageString values to strings.
 */
using System;
using System.ComponentModel;
using System.Globalization;
using Siemens.Automation.Basics;
using Siemens.Automation.Basics.DataBinding;
using Siemens.Automation.CommonServices;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.BusinessLogic;
using Siemens.Welrator.Lang.Blocks.DOLExternal;
using Siemens.Welrator.Lang.NamedValueTypes.DOLExternal.Services;
using Siemens.Welrator.Lang.Platform.DOLExternal.Namespaces;
using Siemens.Welrator.Lang.Platform.DOLInternal.Namespaces.NameConstraint;
using Siemens.Welrator.Lang.Platform.DOLInternal;
using Siemens.Welrator.Lang.ProgUnit.DOLExternal;
using Siemens.Welrator.Lang.Symbols.DOLInternal.SemanticModel;
using Siemens.Welrator.Lang.SwTarget.DOLExternal;
using Siemens.Welrator.Lang.SwTarget.DOLExternal.SwTarget;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox.Extensions;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;
using Siemens.Automation.DomainServices.ProgUnit;
using Siemens.Welrator.Lang.SharedServices.FeatureToggles;
using Siemens.Welrator.Safety.Interfaces;
using Siemens.Automation.CommonServices.Interfaces.BL;

namespace Siemens.Welrator.Lang.BlockHandling.DOL.BlockLogic
{
    /// <summary>
    /// Acts as its own service provider for IPropertyAdapter and IPropertyValidateValue, and lets
    /// the host force read-only through IIecplPropertyAdapter.
    /// </summary>
    internal class PropertyAdapterNamespace : IPropertyAdapter, IServiceProvider, IPropertyValidateValue, IIecplPropertyAdapter
    {
        public string PropertyName { get; } = "PlcLanguages.BlockLogic.Block.SplNamespace";
        public Type PropertyType { get; } = typeof(string);
        public TypeConverter TypeConverter { get; } = new NamespaceTypeConverter();

        /// <summary>
        /// Each access asks the provider again, so the adapter always works on the object the
        /// provider currently holds, not one captured at construction.
        /// </summary>
        private IIECPLObject IecplObject => m_IecplObjectProvider.IecplObject;

        /// <summary>Tuple(NamespaceName, EntityName)</summary>
        //store last validation to eliminate unnecessary repeats
        private INameConstraintValidationResult m_LastValidationResult;
        /// <summary>
        /// Written together with m_LastValidationResult, and only by
        /// DoPropertyConstraintValidation; Item1 is the input that was validated.
        /// </summary>
        private Tuple<string, string> m_LastValidationValues;
        /// <summary>
        /// Reentrancy guard: it stays true while a Name change is being forwarded, so a nested Name
        /// change raised by a listener is dropped instead of forwarded again.
        /// </summary>
        private bool m_InvokedPropertyChanged;

        /// <summary>
        /// The provider, name-constraint factory and semantic-tree factory are required and throw
        /// ArgumentNullException when null; the other two may be null.
        /// </summary>
        public PropertyAdapterNamespace(IIecplObjectProvider iecplObjectProvider, INameConstraintFactory nameConstraintFactory, ISemanticTreeFactory semanticTreeFactory, ISplSwTarget splSwTarget, IDynamicReadOnlyState dynamicReadOnlyState)
        {
            m_IecplObjectProvider = iecplObjectProvider ?? throw new ArgumentNullException(nameof(iecplObjectProvider));
            m_NameConstraintFactory = nameConstraintFactory ?? throw new ArgumentNullException(nameof(nameConstraintFactory));
            m_SemanticTreeFactory = semanticTreeFactory ?? throw new ArgumentNullException(nameof(semanticTreeFactory));
            
            //can be null in iecpl environment
            m_DynamicReadOnlyState = dynamicReadOnlyState;
            // Not checked for null; when it is null, DoPropertyConstraintValidation skips the
            // ambiguity check.
            m_SplSwTarget = splSwTarget;
        }

        private readonly INameConstraintFactory m_NameConstraintFactory;
        private readonly ISemanticTreeFactory m_SemanticTreeFactory;
        private readonly ISplSwTarget m_SplSwTarget;
        private readonly IDynamicReadOnlyState m_DynamicReadOnlyState;
        /// <summary>
        /// Changed only through IIecplPropertyAdapter.SetReadOnly; when true it forces ReadOnly to
        /// true regardless of the object's state.
        /// </summary>
        private bool m_IecplReadOnly;

        private IClassifier m_Classifier;

        /// <summary>
        /// The classifier is looked up from the object's working context on first use and then
        /// cached; a null lookup result is retried on the next access.
        /// </summary>
        private IClassifier FailSafeClassifier
        {
            get
            {
                if ( m_Classifier == null )
                {
                    m_Classifier = ((IWorkingContextServiceFacade)WorkingContextExtensionFacade.Instance).GetCommonService<IClassifier>( IecplObject.GetWorkingContext() );
                }
                return m_Classifier;
            }
        }

        public bool Browsable => true;

        /// <summary>
        /// Uses the same unit check that DetermineReadOnlyState applies, so outside a non-default
        /// unit the property is both disabled and read-only.
        /// </summary>
        public bool Enable => IsUnitEnvironment();

        public event EventHandler<PropertyAdapterUpdateEventArgs> PropertyChanged
        {
            add
            {
                // Only the first subscriber hooks the Name adapter. If no adapter is found, names
                // are never forwarded until every handler has been removed and one is added again.
                if ( PropertyChangedPrivate == null )
                {
                    m_NamePropertyAdapter = IecplObject.TryGetPropertyAdapter( "Name" );
                    if ( m_NamePropertyAdapter != null )
                    {
                        m_NamePropertyAdapter.PropertyChanged += HandleNamePropertyChanged;
                    }
                }
                PropertyChangedPrivate += value;
            }
            remove
            {
                PropertyChangedPrivate -= value;
                // When the last handler is removed, the Name subscription is detached so that the
                // Name adapter no longer holds a reference to this adapter.
                if ( PropertyChangedPrivate == null && m_NamePropertyAdapter != null )
                {
                    m_NamePropertyAdapter.PropertyChanged -= HandleNamePropertyChanged;
                    m_NamePropertyAdapter = null;
                }
            }
        }

        private IPropertyAdapter m_NamePropertyAdapter;
        private readonly IIecplObjectProvider m_IecplObjectProvider;

        private event EventHandler<PropertyAdapterUpdateEventArgs> PropertyChangedPrivate;

        private void HandleNamePropertyChanged( object sender, PropertyAdapterUpdateEventArgs e )
        {
            // Without the flag, a listener that changes the name while handling the event would
            // cause recursive forwarding.
            if ( !m_InvokedPropertyChanged )
            {
                m_InvokedPropertyChanged = true;
                PropertyChangedPrivate?.Invoke( this, e );
                m_InvokedPropertyChanged = false;
            }
        }

        public object PropertyOwner => IecplObject;

        public object PropertyValue
        {
            get
            {
                // Unlike the write and validation paths, which throw through GetNamespaceEntity, a
                // missing entity here yields an empty string.
                var namespaceEntity = IecplObject.GetService<INamespaceEntity>();
                if ( namespaceEntity != null )
                {
                    return namespaceEntity.Namespace;
                }
                else
                {
                    return string.Empty;
                }
            }
            set
            {
                // The write is routed through the command processor with this adapter and the
                // single core object as target, rather than writing to the entity directly.
                IecplObject.CoreObject.GetCommonService<ICommandProcessor>().ExecuteSetPropertyCommand( this, value, new ICoreObject[] { IecplObject.CoreObject } );
            }
        }

        public bool ReadOnly => DetermineReadOnlyState();
        public object TypeEditor { get; }

        public object GetService(System.Type serviceType)
        {
            // Any other service type yields null, including IIecplPropertyAdapter, even though the
            // class implements it.
            if (serviceType == typeof(IPropertyAdapter) || serviceType == typeof(IPropertyValidateValue))
            {
                return this;
            }

            return null;
        }

        public void SetValueWithoutCommand(object value)
        {
            // Null also fails here, because `as` turns null into null, so both null and non-string
            // values throw InvalidOperationException.
            var stringValue = value as string;

            if (stringValue == null)
            {
                throw new InvalidOperationException("Expected string value");
            }

            GetNamespaceEntity().SetNamespace(stringValue);
            // The visualization-changed args go straight to this adapter's listeners; they do not
            // pass through HandleNamePropertyChanged.
            PropertyChangedPrivate?.Invoke( this, PropertyAdapterExtensions.VisualizationChangedUpdateArgs);
        }

        public bool ValidateValue(object inputValue, ITypeDescriptorContext typeContext, CultureInfo cultureInfo, IErrorInfo errorInfo)
        {
            if (errorInfo == null)
            {
                throw new ArgumentNullException( nameof( errorInfo) );
            }

            // Null is allowed through as a null input string; a non-string returns false and
            // leaves errorInfo untouched.
            if ((inputValue != null) && !(inputValue is string))
            {
                return false;
            }

            var inputString = (string)inputValue;

            // Online blocks and objects whose ObjectState is not supported are rejected before any
            // constraint check, and errorInfo is left as it was.
            bool notInvalidatedBefore = IecplObject.ObjectState.IsSupported;
            if ((IecplObject is IOnlineBlock) || (!notInvalidatedBefore))
            {
                return false;
            }

            // constraint validation
            INameConstraintValidationResult constraintValidationResult = this.DoPropertyConstraintValidation(inputString);

            // The error state comes from the result's ErrorEnum, so any state other than Error,
            // such as a warning, still makes the method return true.
            this.SetErrorInfo(errorInfo, constraintValidationResult.ErrorEnum.ToErrorState(), constraintValidationResult.ErrorDescription);

            return errorInfo.ErrorState != ErrorState.Error;
        }

        private bool DetermineReadOnlyState()
        {
            // The null check comes first so that, through short-circuiting, IsUnitEnvironment and
            // the later members are never reached with a null object.
            if (IecplObject == null || IecplObject.IsReadOnly || !IsUnitEnvironment() || m_IecplReadOnly)
            {
                return true;
            }

            // The additional context, library and classifier checks apply only to UDTs; other
            // kinds go straight to the dynamic read-only state.
            if (this.IecplObject.Kind == BlockKind.Udt)
            {
                if (this.IecplObject.CoreObject.Context.IsReadOnly)
                {
                    return true;
                }
                if (this.IecplObject.CoreObject.IsInsideLibaryEnvironment())
                {
                    return true;
                }
                // Know-how protection or system status makes a UDT read-only only when it also
                // carries library info.
                if (this.IecplObject.IsKnowHowProtected || this.IecplObject.IsSystem)
                {
                    if (IecplObject.PlcLibraryInfo != null)
                    {
                        return true;
                    }
                }

                // fail-safe objects may have a read-only block name
                if (FailSafeClassifier.HasDomainProperty(this.IecplObject.CoreObject, "IsBlockNameReadOnly") == ClassifierResult.Success &&
                    (bool)FailSafeClassifier.GetDomainPropertyValue(this.IecplObject.CoreObject, "IsBlockNameReadOnly"))
                {
                    return true;
                }
            }

            // A missing dynamic read-only state, as allowed by the constructor, counts as
            // editable.
            return m_DynamicReadOnlyState != null && m_DynamicReadOnlyState.IsReadOnly;
        }

        private bool IsUnitEnvironment()
        {
            // A missing UnitCodeElement or Unit gives null, which is not equal to false, so the
            // result is true only when a unit exists and is not the default one.
            return IecplObject.UnitCodeElement?.Unit?.IsDefaultUnit == false;
        }

        void IIecplPropertyAdapter.SetReadOnly(bool readOnly)
        {
            // Notifies listeners only on an actual change, so repeated calls with the same value
            // raise no event.
            if (m_IecplReadOnly != readOnly)
            {
                m_IecplReadOnly = readOnly;
                PropertyChangedPrivate?.Invoke(this, PropertyAdapterCommon.VisualizationChangedUpdateArgs);
            }
        }

        private INameConstraintValidationResult DoPropertyConstraintValidation(string inputString)
        {
            var namespaceEntity = GetNamespaceEntity();

            INameConstraintValidationResult constraintResult;

            // caching of last execution
            if (namespaceEntity.Namespace == inputString && namespaceEntity.Namespace == m_LastValidationValues?.Item1
                && namespaceEntity.EntityName == m_LastValidationValues?.Item2 && m_LastValidationResult != null)
            {
                constraintResult = m_LastValidationResult;
            }
            else
            {
                // A new validator instance is created for every validation that misses the cache.
                var nameConstraintValidator = m_NameConstraintFactory.CreateValidatorInstance();
                constraintResult = nameConstraintValidator.ValidateNamespace(inputString, namespaceEntity.EntityName,
                    IecplObject.GetService<IUniquenessValidator>());

                // The ambiguity check runs only after the basic check passes, with both names
                // non-empty, a target present and the feature flag on; its result replaces the
                // first one.
                if (constraintResult.Failure == NameConstraintFailure.None &&
                    !string.IsNullOrEmpty(namespaceEntity.EntityName) &&
                    !string.IsNullOrEmpty(inputString) &&
                    m_SplSwTarget != null &&
                    FeatureNamespaces.ShowAmbiguityInUi)
                {
                    //Ambiguity only relevant when not normalized to default
                    constraintResult = nameConstraintValidator.ValidateFullyQualifiedNameForAmbiguity(
                        inputString, namespaceEntity.EntityName,
                        m_SemanticTreeFactory.CreateSemanticTree((ISwTarget)m_SplSwTarget, false));
                }

                // Failing results are cached as well, so re-validating the unchanged stored value
                // returns the same error without running the validator again.
                m_LastValidationResult = constraintResult;
                m_LastValidationValues = new Tuple<string, string>(inputString, namespaceEntity.EntityName);
            }

            return constraintResult;
        }

        /// <summary>
        /// When no description is passed, ErrorDescription is set to null, which clears any earlier
        /// text.
        /// </summary>
        private void SetErrorInfo(IErrorInfo errInfo, ErrorState errState, string errorDescription = null)
        {
            errInfo.ErrorState = errState;
            errInfo.ErrorDescription = errorDescription;
        }

        private INamespaceEntity GetNamespaceEntity()
        {
            // ValidateValue and SetValueWithoutCommand reach this check, so both throw for objects
            // without a namespace entity, while the PropertyValue getter returns an empty string
            // instead.
            var namespaceEntity = IecplObject.GetService<INamespaceEntity>();
            if (namespaceEntity == null)
            {
                throw new InvalidOperationException(
                    "Trying to set namespace at entity but cannot retrieve INamespaceEntity implementation");
            }

            return namespaceEntity;
        }
    }

    /// <summary>
    /// Accepts string and MultiLanguageString in both directions, and every conversion is just
    /// ToString, with the culture ignored.
    /// </summary>
    internal class NamespaceTypeConverter : TypeConverter
    {
        public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType)
        {
            return (destinationType == typeof(string) || destinationType == typeof(MultiLanguageString));
        }

        public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
        {
            return (sourceType == typeof(string) || sourceType == typeof(MultiLanguageString));
        }

        /// <summary>
        /// destinationType is not consulted, so the result is a string, or null for null input,
        /// even when MultiLanguageString is requested.
        /// </summary>
        public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
        {
            if (value == null)
            {
                return null;
            }
            return value.ToString();
        }

        public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
        {
            if (value == null)
            {
                return null;
            }
            return value.ToString();
        }
    }
}
