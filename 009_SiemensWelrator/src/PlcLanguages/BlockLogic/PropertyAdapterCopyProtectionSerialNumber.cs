/*
 * Exposes a block's copy protection serial number as an editable string property. Reads come from
 * the CopyProtectionSerialNumber field of the core object's IGeneralBindingData attribute set,
 * edits go through the working context's ICommandProcessor, and SetValueWithoutCommand writes the
 * named attribute directly. ValidateValue accepts only strings of at most 16 characters, and
 * Enable and ReadOnly combine data block type, system and library-lock state, know-how protection,
 * a read-only flag and the copy protection mode and assignment values. Each subscription fetches
 * the two sibling adapters from the property container and forwards their changes as
 * PropertyChanged. The type converter overrides pass values through unchanged.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing.Design;
using System.Globalization;
using Siemens.Automation.Basics;
using Siemens.Automation.Basics.DataBinding;
using Siemens.Automation.CommonServices;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Extensions;
using Siemens.Automation.ObjectFrame.Extensions.Meta;
using Siemens.Welrator.Lang.BlockHandling.Impl;
using Siemens.Welrator.Lang.Model.Blocks;
using Siemens.Welrator.Lang.Model.Plc.AttributeBindingDataTypes;
using Siemens.Welrator.Lang.Model.Plc.Attributes;
using Siemens.Welrator.Lang.Types.Interfaces;
using Siemens.Welrator.Lang.Types.Interfaces.TypeConversion;
using Siemens.Welrator.PlcLanguages.Resources;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox.Extensions;

namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
    internal sealed class PropertyAdapterCopyProtectionSerialNumber : 
      PropertyAdapterCommonBase,
      IPropertyAdapterExtend,
      IPropertyAdapter,
      IServiceProvider,
      IPropertyValidateValue,
      IIecplPropertyAdapter
    {
        /// <summary>
        /// Set by the constructor and by SetReadOnly; feeds both ReadOnly and Enable.
        /// </summary>
        private bool m_ReadOnly;
        private ICoreObject m_CoreObject;
        /// <summary>
        /// Used as PropertyName and as the attribute key for direct writes.
        /// </summary>
        private string m_AttributeName;
        private string m_AccessPrefix;
        /// <summary>
        /// Filled on each add from the property container; remove uses these fields to detach the
        /// handlers.
        /// </summary>
        private IPropertyAdapter m_CopyProtectionAssignment;
        private IPropertyAdapter m_CopyProtectionMode;
        private EventHandler<PropertyAdapterUpdateEventArgs> m_PropertyChangedEvent;

        private ICoreObject CoreObject => m_CoreObject;

        private IIECPLObject IECPLObject => IecplUtilities.GetIECPLObject(m_CoreObject);

        private IWorkingContext WorkingContext => CoreObject.GetWorkingContext();

        public PropertyAdapterCopyProtectionSerialNumber(
          ICoreObject coreObject,
          string attributeName,
          bool readOnly)
        {
            m_CoreObject = coreObject;
            m_AttributeName = attributeName;
            m_ReadOnly = readOnly;
            // Stored only for the AccessPrefix property; IsAccessValid does not consult it.
            m_AccessPrefix = "PlcLanguages.BlockLogic.Block";
        }

        public event EventHandler<PropertyAdapterUpdateEventArgs> PropertyChanged
        {
            add
            {
                if (value == null)
                    return;
                // Skips a handler already in the invocation list, because delegates to the same
                // method and target compare equal, so each handler is raised once per change.
                if (m_PropertyChangedEvent == null || Array.IndexOf<Delegate>(m_PropertyChangedEvent.GetInvocationList(), (Delegate)value) < 0)
                    m_PropertyChangedEvent += value;
                // This sibling lookup and subscription runs on every add call, including when the
                // handler was already present, and overwrites the previous sibling references.
                IPropertyContainer service = CoreObject.GetService<IPropertyContainer>();
                m_CopyProtectionMode = service["PlcLanguages.BlockLogic.Block.CopyProtectionMode"];
                if (m_CopyProtectionMode != null)
                    m_CopyProtectionMode.PropertyChanged += new EventHandler<PropertyAdapterUpdateEventArgs>(CopyProtectionModePropertyChanged);
                m_CopyProtectionAssignment = service["PlcLanguages.BlockLogic.Block.CopyProtectionAssignment"];
                if (m_CopyProtectionAssignment == null)
                    return;
                m_CopyProtectionAssignment.PropertyChanged += new EventHandler<PropertyAdapterUpdateEventArgs>(CopyProtectionAssignmentPropertyChanged);
            }
            remove
            {
                // Each remove call detaches this adapter's handlers from the stored siblings,
                // however many subscribers remain.
                if (m_PropertyChangedEvent != null)
                    m_PropertyChangedEvent -= value;
                if (m_CopyProtectionMode != null)
                    m_CopyProtectionMode.PropertyChanged -= new EventHandler<PropertyAdapterUpdateEventArgs>(CopyProtectionModePropertyChanged);
                if (m_CopyProtectionAssignment == null)
                    return;
                m_CopyProtectionAssignment.PropertyChanged -= new EventHandler<PropertyAdapterUpdateEventArgs>(CopyProtectionAssignmentPropertyChanged);
            }
        }

        /// <summary>
        /// Writes the value under m_AttributeName straight through IPropertyDirectAccess, without
        /// the command processor that the PropertyValue setter uses.
        /// </summary>
        public void SetValueWithoutCommand(object value) => ((IPropertyDirectAccess)IECPLObject).SetValueWithoutCommand(m_AttributeName, value);

        public bool ReadOnly
        {
            get
            {
                // Read-only when flagged or when the block forbids property changes. It is also
                // read-only when the context is read-only, when the object lies inside a library
                // environment, or when Enable is false.
                bool readOnly = m_ReadOnly | !((IBlockBase)(IBlock)IECPLObject).ArePropertiesModifyable;
                if (!readOnly && (CoreObject.Context.IsReadOnly || IecplUtilities.IsInsideLibaryEnvironment(CoreObject) || !Enable))
                    readOnly = true;
                return readOnly;
            }
        }

        /// <summary>
        /// Returns the editor registered for MultiLanguageString, although PropertyType is string.
        /// </summary>
        public object TypeEditor => TypeDescriptor.GetEditor(typeof(MultiLanguageString), typeof(UITypeEditor));

        public object PropertyValue
        {
            // Gives null when no block object resolves; otherwise it reads the serial number from
            // the binding data attribute set.
            get => IECPLObject == null ? (object)null : CoreObject.GetAttributeSet<IGeneralBindingData>().CopyProtectionSerialNumber;
            // Routes the new value through ExecuteSetPropertyCommand with this adapter and a
            // one-item list holding the core object.
            set => ((IWorkingContextServiceFacade)WorkingContextExtensionFacade.Instance).GetCommonService<ICommandProcessor>(WorkingContext).ExecuteSetPropertyCommand((IPropertyAdapter)this, value, (IList)new ICoreObject[] { m_CoreObject });
        }

        public TypeConverter TypeConverter => TypeDescriptor.GetConverter(PropertyType);

        public object PropertyOwner => CoreObject;

        public Type PropertyType => typeof(string);

        public bool Browsable => true;

        public string PropertyName => m_AttributeName;

        private void CopyProtectionModePropertyChanged(
          object sender,
          PropertyAdapterUpdateEventArgs e)
        {
            FirePropertyChangedEvent();
        }

        private void CopyProtectionAssignmentPropertyChanged(
          object sender,
          PropertyAdapterUpdateEventArgs e)
        {
            FirePropertyChangedEvent();
        }

        /// <summary>
        /// Checks run in order and the first match wins. A TRENDSBLOCK data block, a system block,
        /// a locked library type instance, a protected block still locked, a mode of
        /// BindingMode_None or an assignment value of 1 each disable it; otherwise the result is
        /// !m_ReadOnly.
        /// </summary>
        public bool Enable
        {
            get
            {
                IGeneralDataBlockSourceData attributeSet = CoreObject.TryGetAttributeSet<IGeneralDataBlockSourceData>();
                if (attributeSet != null && attributeSet.Type == DatablockType.TRENDSBLOCK)
                    return false;
                if (IECPLObject.IsSystem)
                    return false;
                if (IECPLObject.IsLockedInstanceOfLibraryUserType)
                    return false;
                Siemens.Welrator.PlcLanguages.BlockLogic.IBlock iecplObject = (Siemens.Welrator.PlcLanguages.BlockLogic.IBlock)IECPLObject;
                if (IECPLObject.IsKnowHowProtected && !((IIecplObjectProtection)iecplObject.CurrentProtectionState).IsUnlocked)
                    return false;
                // Here the siblings are read fresh from the property container rather than from
                // the fields, so Enable works even before anyone subscribes.
                IPropertyContainer service = CoreObject.GetService<IPropertyContainer>();
                IPropertyAdapter propertyAdapter1 = service["PlcLanguages.BlockLogic.Block.CopyProtectionMode"];
                if (propertyAdapter1 != null && (BindingMode)propertyAdapter1.PropertyValue == BindingMode.BindingMode_None)
                    return false;
                IPropertyAdapter propertyAdapter2 = service["PlcLanguages.BlockLogic.Block.CopyProtectionAssignment"];
                if (propertyAdapter2 != null && 1 == (int)propertyAdapter2.PropertyValue)
                    return false;
                return !m_ReadOnly;
            }
        }

        /// <summary>
        /// Answers IPropertyAdapter and IPropertyValidateValue with this instance. Any other type,
        /// including null, yields null because both typeof comparisons fail.
        /// </summary>
        public object GetService(Type serviceType)
        {
            if (serviceType == typeof(IPropertyAdapter))
                return (object)this;
            return serviceType == typeof(IPropertyValidateValue) ? (object)this : (object)null;
        }

        public bool ValidateValue(
          object inputValue,
          ITypeDescriptorContext typeContext,
          CultureInfo cultureInfo,
          IErrorInfo errorInfo)
        {
            // null does not match the pattern and counts as a type mismatch. Example: a
            // 16-character string passes, a 17-character one gives BL_STRING_TOO_LONG, and an
            // empty string passes.
            if (inputValue is string s)
            {
                if (s.Length > 16)
                {
                    SetErrorInfo(errorInfo, "BL_STRING_TOO_LONG");
                    return false;
                }
                SetErrorInfo(errorInfo);
            }
            else
            {
                SetErrorInfo(errorInfo, ErrorState.TypeMismatch);
                return false;
            }
            return true;
        }

        /// <summary>
        /// Raises a visualization change only when the flag actually changes and someone is
        /// listening, since the flag alters both ReadOnly and Enable.
        /// </summary>
        public void SetReadOnly(bool readOnly)
        {
            if (m_ReadOnly == readOnly)
                return;
            m_ReadOnly = readOnly;
            if (m_PropertyChangedEvent == null)
                return;
            m_PropertyChangedEvent((object)this, PropertyAdapterCommon.VisualizationChangedUpdateArgs);
        }

        public void FirePropertyChangedEvent(PropertyAdapterUpdateEventArgs eventArgs = null)
        {
            if (m_PropertyChangedEvent == null)
                return;
            m_PropertyChangedEvent((object)this, eventArgs ?? PropertyAdapterCommon.VisualizationChangedUpdateArgs);
        }

        public MultiLanguageString Caption => new MultiLanguageString("");

        /// <summary>
        /// Accepts every prefix, including null or empty.
        /// </summary>
        public bool IsAccessValid(string accessPrefix) => true;

        public string AccessPrefix
        {
            get => m_AccessPrefix;
            set => m_AccessPrefix = value;
        }

        /// <summary>
        /// Always succeeds with no message.
        /// </summary>
        public bool ValidateOnCompile(IFeedbackContext feedbackContext, out IMessageCell messageCell)
        {
            messageCell = (IMessageCell)null;
            return true;
        }

        /// <summary>
        /// Reports no standard values, and GetStandardValues likewise returns null.
        /// </summary>
        public override bool GetStandardValuesSupported(ITypeDescriptorContext context) => false;

        public override TypeConverter.StandardValuesCollection GetStandardValues(
          ITypeDescriptorContext context)
        {
            return (TypeConverter.StandardValuesCollection)null;
        }

        /// <summary>
        /// Claims every conversion is possible, and the Convert overrides return the value
        /// unchanged. The TypeConverter property still returns the default string converter, not
        /// this instance.
        /// </summary>
        public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType) => true;

        public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType) => true;

        public override object ConvertTo(
          ITypeDescriptorContext context,
          CultureInfo culture,
          object value,
          Type destinationType)
        {
            return value;
        }

        public override object ConvertFrom(
          ITypeDescriptorContext context,
          CultureInfo culture,
          object value)
        {
            return value;
        }
    }
}
