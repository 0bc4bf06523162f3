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
    /// Property-grid adapter for the serial-number assignment of copy protection, exposed as an
    /// Int32 holding an AssignSerialNumber value. The same class serves two attributes:
    /// "CopyProtectionAssignment" and "CopyProtectionAssignmentText". For the text one, it converts
    /// the value to localized "automatic"/"manual" strings. The class is its own TypeConverter, so
    /// all conversions come through the overrides below.
    /// </summary>
    internal sealed class PropertyAdapterCopyProtectionAssignment : PropertyAdapterCommonBase, IPropertyAdapterExtend, IIecplPropertyAdapter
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
        /// Refference to the copy protection mode property
        /// </summary>
        private readonly PropertyAdapterCopyProtectionMode m_CopyProtectionMode;

        /// <summary>
        /// Event handler signaling changed properties.
        /// </summary>
        private EventHandler<PropertyAdapterUpdateEventArgs> m_PropertyChangedEvent;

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
        /// Constructor of the class
        /// </summary>
        /// <param name="coreObject">Underlying CoreObject.</param>
        /// <param name="attributeName">Name of the adapted property.</param>
        /// <param name="readOnly">Indicates whether the property is read-only.</param>
        public PropertyAdapterCopyProtectionAssignment(ICoreObject coreObject, string attributeName, bool readOnly)
        {
            m_CoreObject = coreObject;
            m_AttributeName = attributeName;
            m_ReadOnly = readOnly;
            m_AccessPrefix = "PlcLanguages.BlockLogic.Block";
            // This may be null when the block has no mode adapter registered. The PropertyChanged
            // accessors then skip hooking it.
            m_CopyProtectionMode = coreObject.TryGetPropertyAdapter("PlcLanguages.BlockLogic.Block.CopyProtectionMode") as PropertyAdapterCopyProtectionMode;

            // Dynamic-binding support is read once, at construction. If the feature set reports an
            // error or is missing, the flag stays false, and ValidateValue rejects Automatic
            // assignment while a binding mode is active.
            IFeatureSetProvider featureSetProviderTyped = IECPLObject.PLC.FeatureSetProvider;
            if (featureSetProviderTyped.GetFeatureSetError() == FeatureSetError.None)
            {
                IInternalFeatureSet featureSet = featureSetProviderTyped.GetFeatureSet<IInternalFeatureSet>();
                if (featureSet != null)
                {
                    m_IsDynamicBindingSupported = featureSet.IsDynamicBindingWithPasswordSupported() || featureSet.IsDynamicBindingSupported();
                }
            }
        }

        /// <summary>
        ///   <para>This event occurs when property values change and an internal adapter pattern is used.</para>
        /// </summary>
        public event EventHandler<PropertyAdapterUpdateEventArgs> PropertyChanged
        {
            // The mode adapter is hooked only when the first subscriber arrives. This way each
            // mode change is forwarded once, no matter how many handlers are attached. A null
            // handler is ignored so that it cannot trigger the hookup.
            add
            {
                if (value != null)
                {
                    m_PropertyChangedEvent += value;
                    if (m_PropertyChangedEvent.GetInvocationList().Length == 1 && m_CopyProtectionMode != null)
                    {
                        m_CopyProtectionMode.PropertyChanged += CopyProtectionModePropertyChanged;
                    }
                }
            }
            // The unhook happens before the last handler is removed, because the count of 1 is
            // checked first. Removing a handler that was never added while exactly one other is
            // attached still unhooks the mode adapter.
            remove
            {
                if (m_PropertyChangedEvent != null)
                {
                    if (m_PropertyChangedEvent.GetInvocationList().Length == 1 && m_CopyProtectionMode != null)
                    {
                        m_CopyProtectionMode.PropertyChanged -= CopyProtectionModePropertyChanged;
                    }
                    m_PropertyChangedEvent -= value;
                }
            }
        }

        /// <summary>
        /// Set the Value without the use of command.
        /// Used for internal property changes (status changes on core objects) triggerd by Edit Commands (where commands would conflict).
        /// </summary>
        /// <param name="value">The new value assigned to the property.</param>
        public void SetValueWithoutCommand(Object value)
        {
            // The read-only check runs before the cast. Callers get an exception instead of a
            // silent write, the same as with the command-based setter.
            if (this.ReadOnly)
                throw new NotImplementedException("CopyProtectionAssignmentText PropertyValue Set is not supported");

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
                // The text variant ignores block modifiability, context, and library state. Only
                // the flag passed at construction or through SetReadOnly decides whether it is
                // read-only.
                if(m_AttributeName == "CopyProtectionAssignmentText")
                    return m_ReadOnly;
                // The "as IBlock" cast throws NullReferenceException when the object is not a
                // block. The later context and library checks only run when the cached result is
                // still writable.
                bool cachedReadonly = m_ReadOnly | !(this.IECPLObject as IBlock).ArePropertiesModifyable;

                if (!cachedReadonly)
                {
                    if (this.CoreObject.Context.IsReadOnly)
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
                // Reads return null when no IECPL object is resolved. Writes have no such guard.
                if (this.IECPLObject == null)
                    return null;

                IGeneralBindingData generalBindingData = this.CoreObject.GetAttributeSet<IGeneralBindingData>();

                // The stored AssignSerialNumber goes through ConvertFrom, which maps any enum
                // value other than Manual to Automatic. The grid therefore only ever sees one of
                // those two Int32 values.
                return ConvertFrom(generalBindingData.CopyProtectionAssignment);
            }
            set
            {
                if (this.ReadOnly)
                    throw new NotImplementedException("CopyProtectionAssignmentText PropertyValue Set is not supported");

                // Writes go through the command processor, so the change can be undone.
                // ValidateValue is not called here, so validation has to happen before this point.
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
            // This must match what PropertyValue returns. The getter yields Int32, not the
            // AssignSerialNumber enum.
            get { return typeof(Int32); }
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
            get
            {
                return m_AttributeName;
            }
        }

        /// <summary>
        /// When the binding mode changes, this re-raises a visualization update. Enable depends on
        /// the mode, so the grid needs to refresh this row.
        /// </summary>
        private void CopyProtectionModePropertyChanged(object sender, PropertyAdapterUpdateEventArgs e)
        {
            FirePropertyChangedEvent();
        }

        public bool Enable
        {
            get
            {
                // #676226 - SPL Code block style evaluation, and specifically enable the copyprotection property.
                IGeneralDataBlockSourceData genericSource = this.m_CoreObject.TryGetAttributeSet<IGeneralDataBlockSourceData>();
                // The order of the checks matters: SPL code blocks, system objects, locked library
                // instances, and locked know-how-protected blocks are disabled before the binding
                // mode is even looked at.
                if (genericSource is object && genericSource.Type is DatablockType.SPLCodeBlock)
                    return false;

                if (IECPLObject.IsSystem) //system objects should always be readonly
                    return false;

                if (IECPLObject.IsLockedInstanceOfLibraryUserType)
                    return false;

                // This assumes that a know-how-protected object implements IBlockInternal and
                // exposes an IIecplObjectProtection state. If it doesn't, a NullReferenceException
                // is thrown here.
                if (IECPLObject.IsKnowHowProtected && !((IECPLObject as IBlockInternal).CurrentProtectionState as IIecplObjectProtection).IsUnlocked)
                    return false;

                IPropertyAdapter copyProtectionAdapter = this.m_CoreObject.TryGetPropertyAdapter("PlcLanguages.BlockLogic.Block.CopyProtectionMode");

                if (copyProtectionAdapter != null)
                {
                    // The assignment is editable only while some binding mode is chosen. With
                    // NoBinding, a serial-number assignment has no effect. Note that m_ReadOnly is
                    // not consulted on this path.
                    if ((BindingMode)copyProtectionAdapter.PropertyValue == BindingMode.NoBinding)
                    {
                        return false;
                    }
                    else
                    {
                        return true;
                    }
                }
                else
                    return !this.m_ReadOnly; // #676226: There's no need to return TRUE even if the block is a DB; copyprotection property handled above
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

        /// <summary>
        /// This only restricts Automatic, and only on Plus PLCs outside a library with an active
        /// binding mode. Manual and every other case pass. The unboxing cast throws if inputValue
        /// is not a boxed Int32.
        /// </summary>
        public bool ValidateValue(Object inputValue, ITypeDescriptorContext typeContext, System.Globalization.CultureInfo cultureInfo, IErrorInfo errorInfo)
        {
			// First the error is been reseted
            SetErrorInfo(errorInfo, ErrorState.NoError);

            // The error info is reset first, so a stale error from an earlier call can't leak into
            // ValidateOnCompile.
            if ((Int32)inputValue == (Int32)AssignSerialNumber.Automatic)
            {
                if (IECPLObject.PLC.IsPlusPLC)
                {
                    if (IecplUtilities.IsInsideLibaryEnvironment(IECPLObject.CoreObject))
                        return true;

                    if (((IPlusCodeBlockInternal)IECPLObject).GeneralBindingData.CopyProtectionMode != BindingMode.NoBinding)
                    {
                        if (!m_IsDynamicBindingSupported)
                        {
                            SetErrorInfo(errorInfo, "BL_ERROR_BINDING_AUTO");
                            return false;
                        }

                        // Automatic assignment with password-based dynamic binding needs a
                        // password. The error is only raised if the stored assignment is already
                        // Automatic. When the user is switching from Manual to Automatic,
                        // validation still passes even without a password.
                        if (ManageCopyProtectionBase.IsDynamicBindingWithPasswordSupported(IECPLObject) &&
                            !ManageCopyProtectionBase.IsCopyProtectionPasswordDefined((IBlock)IECPLObject))
                        {
                            if (((IPlusCodeBlockInternal)IECPLObject).GeneralBindingData.CopyProtectionAssignment == AssignSerialNumber.Automatic)
                            {
                                SetErrorInfo(errorInfo, "BL_COPYPROTECTION_EMPTY_PASSWORD");
                                return false;
                            }
                        }
                    }
                }
            }

            return true;
        }

        /// <summary>
        /// Listeners are only notified on an actual change, so repeated calls with the same value
        /// don't cause redraws.
        /// </summary>
        public void SetReadOnly(bool readOnly)
        {
            if (m_ReadOnly != readOnly)
            {
                this.m_ReadOnly = readOnly;
                if (this.m_PropertyChangedEvent != null)
                    this.m_PropertyChangedEvent(this, PropertyAdapterCommon.VisualizationChangedUpdateArgs);
            }
        }

        /// <summary>
        /// A null argument falls back to a visualization-only update.
        /// </summary>
        public void FirePropertyChangedEvent(PropertyAdapterUpdateEventArgs eventArgs = null)
        {
            if (m_PropertyChangedEvent == null)
                return;

            m_PropertyChangedEvent(this, eventArgs ?? PropertyAdapterCommon.VisualizationChangedUpdateArgs);
        }

        private MultiLanguageString m_Caption;

        public MultiLanguageString Caption
        {
            get 
            {
                // The caption is built once and cached. Both attribute names share the same
                // resource key, so both rows show the same caption.
                if (m_Caption == null)
                {
                    switch (m_AttributeName)
                    {
                        case ("CopyProtectionAssignment"):
                            {
                                m_Caption = new MultiLanguageString("CopyProtection", typeof(_Resource.PropertiesNames));
                                break;
                            }
                        case ("CopyProtectionAssignmentText"):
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
            // This validates the currently stored value, not a pending edit. When ValidateValue
            // fails, the block does not compile.
            this.ValidateValue(this.PropertyValue, null, null, errorInfo);

            if (errorInfo.ErrorState == ErrorState.Error)
            {
                if (feedbackContext != null)
                {
                    // The base class error text takes precedence over the one ValidateValue set,
                    // if it is present. No message cell is produced without a feedback context,
                    // but false is still returned.
                    MessageCellParameters messageCellParameters = new MessageCellParameters(null, this.Caption, base.MultiLanguageErrorInfo ?? (MultiLanguageString)errorInfo.ErrorDescription);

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
            // delegate to the internally used type converter
            return TypeDescriptor.GetConverter(typeof(Int32)).GetStandardValuesSupported(context);
        }

        public override TypeConverter.StandardValuesCollection GetStandardValues(ITypeDescriptorContext context)
        {
            // delegate to the internally used type converter
            return TypeDescriptor.GetConverter(typeof(Int32)).GetStandardValues(context);
        }

        public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType)
        {
            // Only the text variant can produce a MultiLanguageString. The numeric variant falls
            // back to the standard Int32 converter.
            if (m_AttributeName == "CopyProtectionAssignmentText" && destinationType == typeof(MultiLanguageString))
            {
                return true;
            }
            // delegate to the internally used type converter
            return TypeDescriptor.GetConverter(typeof(Int32)).CanConvertTo(context, destinationType);
        }

        /// <summary>
        /// MultiLanguageString is accepted for both attribute names. ConvertFrom maps it without
        /// checking which attribute this adapter serves.
        /// </summary>
        public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
        {
            //Ensures that string gets converted correctly (first MLString, then enum).
            if (sourceType == typeof(MultiLanguageString))
            {
                return true;
            }

            // delegate to the internally used type converter
            return TypeDescriptor.GetConverter(typeof(Int32)).CanConvertFrom(context, sourceType);
        }

        public override object ConvertTo(ITypeDescriptorContext context, System.Globalization.CultureInfo culture, object value, Type destinationType)
        {
            if (m_AttributeName == "CopyProtectionAssignmentText")
            {
                if (value == null)
                {
                    return null;
                }

                // Any Int32 that is not Manual is displayed as the "automatic" text. For example,
                // 5 would show as automatic, not as "5".
                if (value is Int32)
                {
                    if ((AssignSerialNumber)value == AssignSerialNumber.Manual)
                    {
                        if (destinationType == typeof(String))
                        {
                            return c_TextManual.ToString(System.Globalization.CultureInfo.CurrentUICulture);
                        }
                        else if (destinationType == typeof(MultiLanguageString))
                        {
                            return c_TextManual;
                        }
                    }
                    else
                    {
                        if (destinationType == typeof(String))
                        {
                            return c_TextAutomatic.ToString(System.Globalization.CultureInfo.CurrentUICulture);
                        }
                        else if (destinationType == typeof(MultiLanguageString))
                        {

                            return c_TextAutomatic;
                        }
                    }
                }

                // This is reached for non-Int32 values, or for an Int32 target that is neither
                // String nor MultiLanguageString. In the latter case it yields the raw number as
                // text.
                if (destinationType == typeof(String))
                {
                    return value.ToString();
                }
                else if (destinationType == typeof(MultiLanguageString))
                {
                    return new MultiLanguageString(value.ToString());
                }
            }

            // delegate to the internally used type converter
            return TypeDescriptor.GetConverter(typeof(Int32)).ConvertTo(context, culture, value, destinationType);
        }

        /// <summary>
        /// Null throws here, unlike ConvertTo. PropertyValue calls this with the stored value, so
        /// that value must never be null.
        /// </summary>
        public override object ConvertFrom(ITypeDescriptorContext context, System.Globalization.CultureInfo culture, object value)
        {
            if (value == null)
            {
                // throw the exception
                throw new ArgumentNullException("value");
            }

            if (value is AssignSerialNumber)
            {
                if (value.ToString() == AssignSerialNumber.Manual.ToString())
                    return (Int32)AssignSerialNumber.Manual;
                else
                    return (Int32)AssignSerialNumber.Automatic;
            }
            else if (value is MultiLanguageString)
            {
                // The comparison uses the current UI culture text. Any text that is not exactly
                // the localized "manual", including empty text or text in another language,
                // becomes Automatic.
                if (((MultiLanguageString)value).ToString(System.Globalization.CultureInfo.CurrentUICulture) == c_TextManual.ToString(System.Globalization.CultureInfo.CurrentUICulture))
                {
                    return (Int32)AssignSerialNumber.Manual;
                }
                else
                {
                    return (Int32)AssignSerialNumber.Automatic;
                }
            }

            // delegate to the internally used type converter
            return TypeDescriptor.GetConverter(typeof(Int32)).ConvertFrom(context, culture, value);
        }
        #endregion

        #region "Multilanguage strings (still not translated)"
        /// <summary>
        /// Each instance has its own copy of these fields, even though the names read as constants.
        /// ConvertTo returns these instances directly.
        /// </summary>
        private MultiLanguageString c_TextAutomatic = new MultiLanguageString("RenumberingAutomatic", typeof(_Resource.PropertiesNames));
        private MultiLanguageString c_TextManual = new MultiLanguageString("RenumberingManual", typeof(_Resource.PropertiesNames));
        #endregion    
    }
}
