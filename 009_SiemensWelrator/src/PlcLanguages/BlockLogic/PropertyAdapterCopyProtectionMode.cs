using static Siemens.Automation.ObjectFrame.Extensions.CoreObjectExtensions;
using System;
using System.ComponentModel;
using System.Collections.Generic;
using Siemens.Automation.Basics.DataBinding;
using Siemens.Automation.Basics;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.CommonServices;
using Siemens.Automation.Basics.CommandHelper;
using Siemens.Welrator.Lang.Model.Blocks;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox.Extensions;
using Siemens.Welrator.Lang.Resources.Impl;
namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
    /// <summary>
    /// Property-grid adapter for the copy-protection binding mode: none, memory card (UuidIdent),
    /// or CPU serial. The drop-down list is built from the features of the target PLC. The class is
    /// its own TypeConverter between BindingMode and localized strings.
    /// </summary>
    internal sealed class PropertyAdapterCopyProtectionMode : PropertyAdapterCommonBase, IPropertyAdapterExtend, IIecplPropertyAdapter
    {
        /// <summary>
        /// Indicates whether the property is read-only.
        /// </summary>
        private bool m_ReadOnly;
        /// <summary>
        /// Reference to the currently selected CoreObject.
        /// </summary>
        private readonly ICoreObject m_CoreObject;
        /// <summary>
        /// Name of the adapted property.
        /// </summary>
        private readonly string m_AttributeName;
        /// <summary>
        /// Value collection of the property adapter.
        /// </summary>
        private readonly TypeConverter.StandardValuesCollection m_ValueCollection;

        /// <summary>
        /// Gets the adapted Block CoreObject.
        /// </summary>
        private ICoreObject CoreObject
        {
            get { return this.m_CoreObject; }
        }

        /// <summary>
        /// Gets the IECPL object of which the properties are modified, 
        /// Checks if the CoorObject is modifyable (not released etc).
        /// </summary>
        private IIECPLObject IECPLObject
        {
            get { return m_CoreObject.GetIECPLObject(); }
        }

        /// <summary>
        /// Reference to the access prefix
        /// </summary>
        private string m_AccessPrefix;
        /// <summary>
        /// Strings of copy protection mode.
        /// </summary>
        private readonly MultiLanguageString[] m_CopyProtectionStrings;

        /// <summary>
        /// Gets the working context of the compilation unit.
        /// </summary>
        private IWorkingContext WorkingContext
        {
            get { return m_CoreObject.GetWorkingContext(); }
        }

        /// <summary>
        /// <c>true</c> - if PLC supports dynamic binding with password for copy protection.
        /// <c>false</c> - otherwise.
        /// </summary>
        private readonly bool m_IsDynamicBindingSupported;

        /// <summary>
        /// <c>true</c> - if PLC supports binding of projects on Memory card.
        /// <c>false</c> - otherwise.
        /// </summary>
        private readonly bool m_IsBindingToSDCardSupported;

        /// <summary>
        /// <c>true</c> - if PLC supports binding of projects.
        /// <c>false</c> - otherwise.
        /// </summary>
        private readonly bool m_IsBindingSupported;

        /// <summary>
        /// Constructor of the class
        /// </summary>
        /// <param name="coreObject">Underlying CoreObject.</param>
        /// <param name="attributeName">Name of the adapted property.</param>
        /// <param name="readOnly">Indicates whether the property is read-only.</param>
        public PropertyAdapterCopyProtectionMode(ICoreObject coreObject, string attributeName, bool readOnly)
        {
            m_CoreObject = coreObject;
            m_AttributeName = attributeName;
            m_ReadOnly = readOnly;
            m_AccessPrefix = "PlcLanguages.BlockLogic.Block";

            // The array is indexed by the BindingMode value, so it assumes NoBinding, UuidIdent,
            // and CpuSerial are 0, 1, and 2. A new or renumbered enum member would go out of range
            // here.
            m_CopyProtectionStrings = new MultiLanguageString[3];
            m_CopyProtectionStrings[(int)BindingMode.NoBinding] = new MultiLanguageString("CopyProtectionNoBinding", "Siemens.Welrator.Lang.BlockLogic", "Siemens.Welrator.PlcLanguages.BlockLogic.MenuService");
            m_CopyProtectionStrings[(int)BindingMode.UuidIdent] = new MultiLanguageString("CopyProtectionMCBinding", "Siemens.Welrator.Lang.BlockLogic", "Siemens.Welrator.PlcLanguages.BlockLogic.MenuService");
            m_CopyProtectionStrings[(int)BindingMode.CpuSerial] = new MultiLanguageString("CopyProtectionCPUBinding", "Siemens.Welrator.Lang.BlockLogic", "Siemens.Welrator.PlcLanguages.BlockLogic.MenuService");

            // The feature flags default to false when the feature set has an error or is missing.
            // This hides the memory-card option and disables an unbound block in Enable.
            IFeatureSetProvider featureSetProviderTyped = IECPLObject.PLC.FeatureSetProvider;
            if (featureSetProviderTyped.GetFeatureSetError() == FeatureSetError.None)
            {
                IInternalFeatureSet featureSet = featureSetProviderTyped.GetFeatureSet<IInternalFeatureSet>();
                if (featureSet != null)
                {
                    m_IsDynamicBindingSupported = featureSet.IsDynamicBindingWithPasswordSupported() || featureSet.IsDynamicBindingSupported();
                    m_IsBindingToSDCardSupported = featureSet.IsBindingToSDCardSupported();
                    m_IsBindingSupported = featureSet.IsBindingSupported();
                }
            }

            // The drop-down list is fixed at construction. It depends on the flags above, so it
            // has to be built after they are read.
            List<MultiLanguageString> possibleBindingModes = this.GetPossibleBindingModes();

            m_ValueCollection = new TypeConverter.StandardValuesCollection(possibleBindingModes.ToArray());
        }

        /// <summary>
        ///   <para>This event occurs when property values change and an internal adapter pattern is used.</para>
        /// </summary>
        public event EventHandler<PropertyAdapterUpdateEventArgs> PropertyChanged;

        /// <summary>
        /// Set the Value without the use of command.
        /// Used for internal property changes (status changes on core objects) triggerd by Edit Commands (where commands would conflict).
        /// </summary>
        /// <param name="value">The new value assigned to the property.</param>
        public void SetValueWithoutCommand(Object value)
        {
            ((IPropertyDirectAccess)IECPLObject).SetValueWithoutCommand(m_AttributeName, value);
        }

        /// <summary>
        ///   <para>Gets a value indicating whether the property is read-only.</para>
        /// </summary>
        /// <returns>
        ///   <c>true</c> if the property is read-only; otherwise <c>false</c>.
        /// </returns>
        public bool ReadOnly
        {
            get
            {
                bool cachedReadonly = m_ReadOnly | !(this.IECPLObject as IBlock).ArePropertiesModifyable;

                if (!cachedReadonly)
                {
                    // Online objects are read-only for this adapter only. The assignment adapter
                    // does not check this.
                    if (this.CoreObject.Context.IsReadOnly || this.CoreObject.IsOnlineObject())
                        return true;

                    if (this.CoreObject.IsInsideLibaryEnvironment())
                        return true;
                }

                return cachedReadonly;
            }
        }

        /// <summary>
        /// Gets an instance of a type that when used as a type editor displays a control to edit the property value.
        /// </summary>
        public object TypeEditor
        {
            get { return TypeDescriptor.GetEditor(typeof(MultiLanguageString), typeof(System.Drawing.Design.UITypeEditor)); }
        }

        /// <summary>
        /// Gets or sets the Value.
        /// This property calls internaly the Command Processor which is revertable.
        /// </summary>
        public Object PropertyValue
        {
            get
            {
                // Blocks that are not code blocks always report NoBinding.
                CodeBlockBase codeBlockBase = IECPLObject as CodeBlockBase;

                if (codeBlockBase == null)
                    return BindingMode.NoBinding;

                return (codeBlockBase).GeneralBindingData.CopyProtectionMode;                
            }
            set
            {
                // There is no read-only check before the command is run, unlike the assignment
                // adapter.
                this.WorkingContext.GetCommonService<ICommandProcessor>().ExecuteSetPropertyCommand(this, value, new ICoreObject[] { m_CoreObject });
            }
        }


        /// <summary>
        ///   <para>Gets the component's type converter.</para>
        /// </summary>
        /// <returns>
        ///   <para>A System.ComponentModel.TypeConverter that represents the type converter </para>
        ///   <para>for this object.</para>
        /// </returns>
        public TypeConverter TypeConverter
        {
            get { return this; }
        }

        /// <summary>
        /// Gets the object containing the property.
        /// </summary>
        public object PropertyOwner
        {
            get { return m_CoreObject; }
        }

        /// <summary>
        /// Gets value type of the property.
        /// </summary>
        /// <value>The type of the value.</value>
        public Type PropertyType
        {
            get { return typeof(BindingMode); }
        }

        public bool Browsable
        {
            get
            {
                return true;
            }
        }

        /// <summary>
        /// Gets the name of the property.
        /// </summary>
        /// <value>The name of the property.</value>
        public string PropertyName
        {
            get { return m_AttributeName; }
        }

        public bool Enable
        {
            get
            {
                // #676226 - SPL Code block style evaluation, and specifically enable the copyprotection property.
                IGeneralDataBlockSourceData genericSource = this.m_CoreObject.TryGetAttributeSet<IGeneralDataBlockSourceData>();
                if (genericSource is object && genericSource.Type is DatablockType.SPLCodeBlock)
                    return false;

                if (IECPLObject.IsSystem) //system objects should always be readonly
                    return false;

                if (IECPLObject.IsLockedInstanceOfLibraryUserType)
                    return false;

                if (IECPLObject.IsKnowHowProtected && !((IECPLObject as IBlockInternal).CurrentProtectionState as IIecplObjectProtection).IsUnlocked)
                    return false;

                // On a PLC without binding support, the property stays enabled only while a
                // binding is already stored. This lets the user still reset it to NoBinding. A
                // mode of 0 (NoBinding) or a non-Plus block means disabled.
                if (!m_IsBindingSupported)
                {
                    if (((this.IECPLObject as IPlusCodeBlockInternal)?.GeneralBindingData.CopyProtectionMode ?? 0) == 0)
                        return false;
                }

                return !ReadOnly;
            }
        }


        /// <summary>
        /// Gets the service object of the specified type.
        /// </summary>
        /// <param name="serviceType">An object that specifies the type of service object to get.</param>
        /// <returns>A service object of type <c>serviceType</c>.</returns>
        public object GetService(Type serviceType)
        {
            if (serviceType == typeof(IPropertyAdapter))
            {
                return this;
            }
            else if (serviceType == typeof(IPropertyValidateValue))
            {
                return this;
            }
            return null;
        }


        public bool ValidateValue(Object inputValue, ITypeDescriptorContext typeContext, System.Globalization.CultureInfo cultureInfo, IErrorInfo errorInfo)
        {
            // First the error is been reseted
            SetErrorInfo(errorInfo,ErrorState.NoError);

            // Library blocks are never validated, because they have no concrete target controller.
            if (IECPLObject.CoreObject.IsInsideLibaryEnvironment())
            {
                return true;
            }

            // The inputValue from the grid can be a MultiLanguageString, a String, or a stored
            // BindingMode. ConvertFrom normalizes all of them. If the value is anything else, this
            // cast throws.
            BindingMode bindingMode = (BindingMode)ConvertFrom(inputValue);
            IGeneralBindingData generalBindingData = CoreObject.GetAttributeSet<IGeneralBindingData>();
            
            // Checks only run when both the stored mode and the new mode are bound. Switching from
            // NoBinding to a bound mode is therefore not checked on edit, but it is checked on
            // compile, where stored and new are the same value.
            if (generalBindingData.CopyProtectionMode != BindingMode.NoBinding && bindingMode != BindingMode.NoBinding)
            {
                if (IECPLObject.PLC.IsPlusPLC)
                {
                    if(!m_IsDynamicBindingSupported && generalBindingData.CopyProtectionAssignment == AssignSerialNumber.Automatic)
                    {
                        SetErrorInfo(errorInfo, "BL_ERROR_BINDING_AUTO");
                    }

                    if (!m_IsBindingToSDCardSupported && bindingMode == BindingMode.UuidIdent)
                    {
                        SetErrorInfo(errorInfo, "BL_ERROR_BINDING_TO_MC_NOT_SUPPORTED");
                    }

                    if(!m_IsBindingSupported)
                    {
                        SetErrorInfo(errorInfo, "BL_ERROR_BINDING_NOT_SUPPORTED");
                    }
                }
            }

             return true;
        }

        public void SetReadOnly(bool readOnly)
        {
            if (m_ReadOnly != readOnly)
            {
                m_ReadOnly = readOnly;
                if (this.PropertyChanged != null) //Fire the event for all the propertyproxies
                    this.PropertyChanged.Invoke(this, PropertyAdapterCommon.VisualizationChangedUpdateArgs);
            }
        }

        public void FirePropertyChangedEvent(PropertyAdapterUpdateEventArgs eventArgs = null)
        {
            if (this.PropertyChanged == null)
                return;

            this.PropertyChanged(this, eventArgs ?? PropertyAdapterCommon.VisualizationChangedUpdateArgs);
        }

        private MultiLanguageString m_Caption;
        public MultiLanguageString Caption
        {
            get 
            {
                if (m_Caption == null)
                {
                    switch (m_AttributeName)
                    {
                        case ("CopyProtectionMode"):
                            {
                                m_Caption = new MultiLanguageString("CopyProtection", typeof(_Resource.PropertiesNames));
                                break;
                            }
                        default:
                            {
                                m_Caption = new MultiLanguageString(string.Empty);
                                break;
                            }
                    }
                }
                return m_Caption;
            }

        }
        /// <summary>
        /// Gets Called to determine if the given access prefix is valid (used for serialization).
        /// </summary>
        /// <param name="accessPrefix">The access prefix to check (for guaranteed backward compatibility).</param>
        /// <returns>True if the acess prefix is valid, false otherwise.</returns>
        public bool IsAccessValid(string accessPrefix)
        {
            return true; //all names are accepted for the serialisation
        }

        /// <summary>
        /// Gets or sets the access prefix used for serialization.
        /// </summary>
        public string AccessPrefix
        {
            get { return m_AccessPrefix; }
            set { m_AccessPrefix = value; }
        }

        /// <summary>
        /// Verification of property adapter for compilation.
        /// </summary>
        /// <param name="feedbackContext">Feedback context for feedback cells.</param>
        /// <returns>True if there was no error; otherwise false.</returns>
        public bool ValidateOnCompile(IFeedbackContext feedbackContext, out IMessageCell messageCell)
        {
            messageCell = null;

            LocalErrorInfo errorInfo = new LocalErrorInfo();
            // PropertyValue already returns a BindingMode, which ConvertFrom passes through
            // unchanged. This means compile checks use the stored mode on both sides of the
            // comparison in ValidateValue.
            this.ValidateValue(this.PropertyValue, null, null, errorInfo);

            if (errorInfo.ErrorState == ErrorState.Error)
            {
                if (feedbackContext != null)
                {
                    // Map to the adapted property
                    MessageCellParameters messageCellParameters = new MessageCellParameters(null, this.Caption, base.MultiLanguageErrorInfo ?? (MultiLanguageString)errorInfo.ErrorDescription);

                    // Add the feedback message
                    messageCell = feedbackContext.Log("FeedbackBlocklogic",
                                                      "BL_VALIDATION_ERROR",
                                                      DisplayStrategy.List,
                                                      messageCellParameters);
                }
                return false;
            }
            return true;
        }


        #region TypeConverter improvements for ordering of the enumeration
       
        public override bool GetStandardValuesSupported(ITypeDescriptorContext context)
        {
           
            if (m_ValueCollection == null || m_ValueCollection.Count == 0)
                return false;
            else
                return true;
        }

        public override TypeConverter.StandardValuesCollection GetStandardValues(ITypeDescriptorContext context)
        {
            return m_ValueCollection;
        }

        public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType)
        {
            bool result = false;
            if (destinationType == typeof(MultiLanguageString))
            {
                result = true;
            }
            else if (destinationType == typeof(String))
            {
                result = true;
            }
            return result;
        }

        public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
        {
            bool result = false;
            if (sourceType == typeof(MultiLanguageString))
            {
                result = true;
            }
            else if (sourceType == typeof(String))
            {
                result = true;
            }
            return result;
        }

        public override object ConvertTo(ITypeDescriptorContext context, System.Globalization.CultureInfo culture, object value, Type destinationType)
        {
            // The unboxing cast throws when value is null or is not a BindingMode. For a target
            // that is neither String nor MultiLanguageString, the enum itself is returned
            // unconverted.
            BindingMode copyProtectionModeValue = ((BindingMode)value);
            object returnValue = copyProtectionModeValue;
            if (destinationType == typeof(MultiLanguageString))
            {
                if (BindingMode.UuidIdent == copyProtectionModeValue)
                {
                    returnValue = m_CopyProtectionStrings[(int)BindingMode.UuidIdent];
                }
                else if (BindingMode.CpuSerial == copyProtectionModeValue)
                {
                    returnValue = m_CopyProtectionStrings[(int)BindingMode.CpuSerial];
                }
                else
                {
                    // Any value outside the three known modes is shown as the "no binding" text.
                    returnValue = m_CopyProtectionStrings[(int)BindingMode.NoBinding];
                }
            }
            else if (destinationType == typeof(String))
            {
                returnValue = copyProtectionModeValue.ToString();
            }
            return returnValue;
        }

        public override object ConvertFrom(ITypeDescriptorContext context, System.Globalization.CultureInfo culture, object value)
        {
            object result = value;
            // MultiLanguageString is compared through ToString(), with no explicit culture.
            // Unknown text maps to NoBinding, not to an error.
            if (value is MultiLanguageString)
            {
                String stringValue = value.ToString();
                if (m_CopyProtectionStrings[(int)BindingMode.UuidIdent].ToString() == stringValue)
                {
                    result = BindingMode.UuidIdent;
                }
                else if (m_CopyProtectionStrings[(int)BindingMode.CpuSerial].ToString() == stringValue)
                {
                    result = BindingMode.CpuSerial;
                }
                else
                {
                    result = BindingMode.NoBinding;
                }
            }
            else if (value is String)
            {
                BindingMode convertResult;
                // An unparsable string passes through unchanged as a string. The cast in
                // ValidateValue would then throw. Numeric strings parse even if they are not
                // defined members of the enum.
                if (Enum.TryParse(value.ToString(), out convertResult))
                {
                    result = convertResult;
                }
            }
            // A value of any other type is returned as it is, so that a BindingMode passes
            // through.
            return result;
        }
        /// <summary>
        /// Gets the language strings of the supported binding modes based on the product features of the selected device.
        /// </summary>
        private List<MultiLanguageString> GetPossibleBindingModes()
        {
            // NoBinding and CpuSerial are always offered. The memory-card option appears only when
            // the PLC supports it. The order here sets the order in the drop-down list.
            List<MultiLanguageString> possibleBindingModes = new List<MultiLanguageString> { 
                m_CopyProtectionStrings[(int)BindingMode.NoBinding] };

            if (this.m_IsBindingToSDCardSupported)
            {
                possibleBindingModes.Add(m_CopyProtectionStrings[(int)BindingMode.UuidIdent]);
            }

            possibleBindingModes.Add(m_CopyProtectionStrings[(int)BindingMode.CpuSerial]);

            return possibleBindingModes;
        }

        #endregion
    }
}
