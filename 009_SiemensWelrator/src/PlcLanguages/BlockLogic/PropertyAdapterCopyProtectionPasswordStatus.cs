/*
 * Supplies a read-only string property that shows whether a copy protection password is defined
 * for a code block. It picks one of three localized menu strings from the block's protection
 * state, MAC presence and password state. Enable uses the same system, library-lock,
 * protection-unlock, mode and assignment checks as the password button, but ignores MAC presence
 * and the read-only flag. ValidateValue turns the status into a validation error when the entry is
 * enabled but no password exists. It looks up the mode and assignment sibling adapters lazily and,
 * while it has subscribers, re-raises their changes as its own PropertyChanged.
 */
using System;
using System.ComponentModel;
using System.Globalization;
using Siemens.Automation.Basics;
using Siemens.Automation.Basics.DataBinding;
using Siemens.Automation.CommonServices;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Lang.BlockHandling.Impl;
using Siemens.Welrator.Lang.BlockHandling.Internal;
using Siemens.Welrator.Lang.Model.Blocks;
using Siemens.Welrator.PlcLanguages.Resources;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;

namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
    internal class PropertyAdapterCopyProtectionPasswordStatus : 
      PropertyAdapterCommonBase,
      IPropertyAdapterExtend,
      IPropertyAdapter,
      IServiceProvider,
      IPropertyValidateValue
    {
        private ICoreObject m_CoreObject;
        private string m_PropertyName;
        private bool m_ReadOnly;
        private string m_AccessPrefix;
        private EventHandler<PropertyAdapterUpdateEventArgs> m_PropertyChanged;
        private IPropertyAdapter m_CopyProtectionModePropertyAdapter;
        private IPropertyAdapter m_CopyProtectionAssignmentPropertyAdapter;

        internal PropertyAdapterCopyProtectionPasswordStatus(ICoreObject coreObject)
        {
            m_CoreObject = coreObject;
            m_PropertyName = "CopyProtectionPasswordStatus";
            // m_ReadOnly has no other writer, so ReadOnly is always true for this adapter.
            m_ReadOnly = true;
            m_AccessPrefix = "PlcLanguages.BlockLogic.PlusCodeBlock";
        }

        protected ICoreObject CoreObject => m_CoreObject;

        /// <summary>
        /// Resolved anew on every access. PropertyValue, Enable and ValidateValue cast the result
        /// to block types, so an object of another type makes those casts throw
        /// InvalidCastException.
        /// </summary>
        protected IIECPLObject IECPLObject => IecplUtilities.GetIECPLObject(m_CoreObject);

        protected IWorkingContext WorkingContext => m_CoreObject.GetWorkingContext();

        /// <summary>
        /// Caches the sibling adapter only once a lookup returns non-null; a null result is retried
        /// on the next access.
        /// </summary>
        protected IPropertyAdapter CopyProtectionModePropertyAdapter
        {
            get
            {
                if (m_CopyProtectionModePropertyAdapter == null)
                    m_CopyProtectionModePropertyAdapter = m_CoreObject.TryGetPropertyAdapter("PlcLanguages.BlockLogic.Block.CopyProtectionMode");
                return m_CopyProtectionModePropertyAdapter;
            }
        }

        protected IPropertyAdapter CopyProtectionAssignmentPropertyAdapter
        {
            get
            {
                if (m_CopyProtectionAssignmentPropertyAdapter == null)
                    m_CopyProtectionAssignmentPropertyAdapter = m_CoreObject.TryGetPropertyAdapter("PlcLanguages.BlockLogic.Block.CopyProtectionAssignment");
                return m_CopyProtectionAssignmentPropertyAdapter;
            }
        }

        public bool Browsable => true;

        /// <summary>
        /// Returns false for system blocks, locked library type instances, protected blocks that
        /// are still locked, a mode of BindingMode_None or an assignment value of 2. Otherwise it
        /// returns true, and a missing sibling adapter counts as no objection.
        /// </summary>
        public bool Enable
        {
            get
            {
                if (IECPLObject.IsSystem)
                    return false;
                if (IECPLObject.IsLockedInstanceOfLibraryUserType)
                    return false;
                if (IECPLObject.IsKnowHowProtected && !((IIecplObjectProtection)((Siemens.Welrator.PlcLanguages.BlockLogic.IBlock)IECPLObject).CurrentProtectionState).IsUnlocked)
                    return false;
                if (CopyProtectionModePropertyAdapter != null && (BindingMode)CopyProtectionModePropertyAdapter.PropertyValue == BindingMode.BindingMode_None)
                    return false;
                return CopyProtectionAssignmentPropertyAdapter == null || (int)CopyProtectionAssignmentPropertyAdapter.PropertyValue != 2;
            }
        }

        public string PropertyName => m_PropertyName;

        public object PropertyOwner => m_CoreObject;

        public Type PropertyType => typeof(string);

        public object PropertyValue
        {
            get
            {
                Siemens.Welrator.PlcLanguages.BlockLogic.IBlock iecplObject = (Siemens.Welrator.PlcLanguages.BlockLogic.IBlock)IECPLObject;
                // flag is true for unprotected blocks; for know-how protected blocks it is true
                // only when the block is unlocked.
                bool flag = true;
                if (IECPLObject.IsKnowHowProtected)
                    flag = ((IIecplObjectProtection)iecplObject.CurrentProtectionState).IsUnlocked;
                // A locked protected block, or a block with a MAC, shows defined or not defined
                // depending on the password; an accessible block without a MAC gets the no-MAC
                // text. Example: an unprotected block with no MAC yields
                // CopyProtectionPasswordNotDefinedHasNoMACResX even if a password is set.
                string str = !flag || ManageCopyProtectionBase.HasMAC((IBlock)iecplObject) ? (!ManageCopyProtectionBase.IsCopyProtectionPasswordDefined((IBlock)iecplObject) ? PropertyAdapterCommon.GetMenuString("CopyProtectionPasswordNotDefinedResX") : PropertyAdapterCommon.GetMenuString("CopyProtectionPasswordDefinedResX")) : PropertyAdapterCommon.GetMenuString("CopyProtectionPasswordNotDefinedHasNoMACResX");
                return (object)str;
            }
            // Writes are ignored; the text is derived, never stored.
            set
            {
            }
        }

        public bool ReadOnly => m_ReadOnly;

        public TypeConverter TypeConverter => TypeDescriptor.GetConverter(PropertyType);

        public object TypeEditor => (object)null;

        /// <summary>
        /// The first subscriber attaches handlers to both siblings; later subscribers only join the
        /// invocation list.
        /// </summary>
        public event EventHandler<PropertyAdapterUpdateEventArgs> PropertyChanged
        {
            add
            {
                if (value == null)
                    return;
                m_PropertyChanged += value;
                if (m_PropertyChanged.GetInvocationList().Length != 1)
                    return;
                if (CopyProtectionModePropertyAdapter != null)
                    CopyProtectionModePropertyAdapter.PropertyChanged += new EventHandler<PropertyAdapterUpdateEventArgs>(CopyProtectionModePropertyChanged);
                if (CopyProtectionAssignmentPropertyAdapter == null)
                    return;
                CopyProtectionAssignmentPropertyAdapter.PropertyChanged += new EventHandler<PropertyAdapterUpdateEventArgs>(CopyProtectionAssignmentPropertyChanged);
            }
            remove
            {
                if (m_PropertyChanged == null)
                    return;
                // When the handler being removed is the last one, the sibling handlers are
                // detached first. Matching works because delegates to the same method and target
                // compare equal.
                if (m_PropertyChanged.GetInvocationList().Length == 1)
                {
                    if (CopyProtectionModePropertyAdapter != null)
                        CopyProtectionModePropertyAdapter.PropertyChanged -= new EventHandler<PropertyAdapterUpdateEventArgs>(CopyProtectionModePropertyChanged);
                    if (CopyProtectionAssignmentPropertyAdapter != null)
                        CopyProtectionAssignmentPropertyAdapter.PropertyChanged -= new EventHandler<PropertyAdapterUpdateEventArgs>(CopyProtectionAssignmentPropertyChanged);
                }
                m_PropertyChanged -= value;
            }
        }

        public void SetValueWithoutCommand(object value)
        {
        }

        public object GetService(Type serviceType)
        {
            if ((Type)null == serviceType)
                throw new ArgumentNullException(nameof(serviceType), "The parameter 'serviceType' can not be null!");
            if (serviceType == typeof(IPropertyAdapter))
                return (object)this;
            // Returns this instance for IPropertyAdapter, IPropertyAdapterExtend and
            // IPropertyValidateValue, and null for any other type.
            return serviceType == typeof(IPropertyAdapterExtend) ? (object)this : (serviceType == typeof(IPropertyValidateValue) ? (object)this : (object)null);
        }

        public MultiLanguageString Caption => new MultiLanguageString(string.Empty);

        public string AccessPrefix
        {
            get => m_AccessPrefix;
            set => m_AccessPrefix = value;
        }

        public void FirePropertyChangedEvent(PropertyAdapterUpdateEventArgs eventArgs = null)
        {
            if (m_PropertyChanged == null)
                return;
            m_PropertyChanged((object)this, eventArgs ?? PropertyAdapterCommon.VisualizationChangedUpdateArgs);
        }

        public bool IsAccessValid(string accessPrefix)
        {
            if (string.IsNullOrEmpty(accessPrefix))
                throw new ArgumentNullException(nameof(accessPrefix), "The parameter 'accessPrefix' can not be null or empty!");
            // Uses ordinal equality with the stored prefix, after rejecting null or empty input.
            return m_AccessPrefix == accessPrefix;
        }

        /// <summary>
        /// Always valid with no message once feedbackContext is non-null.
        /// </summary>
        public bool ValidateOnCompile(IFeedbackContext feedbackContext, out IMessageCell message)
        {
            if (feedbackContext == null)
                throw new ArgumentNullException(nameof(feedbackContext), "The parameter 'accessPrefix' can not be null!");
            message = (IMessageCell)null;
            return true;
        }

        /// <summary>
        /// The result depends only on the block's state, not on the input value. It is valid when
        /// the entry is disabled or a password is defined; otherwise
        /// BL_COPYPROTECTION_NO_PASSWORD_DEFINED is reported. The cast through Block requires the
        /// object to be that concrete type.
        /// </summary>
        public bool ValidateValue(
          object inputValue,
          ITypeDescriptorContext typeContext,
          CultureInfo cultureInfo,
          IErrorInfo errorInfo)
        {
            // The keyless SetErrorInfo call runs before every decision; only the failing path then
            // sets a message key.
            SetErrorInfo(errorInfo);
            int num = ManageCopyProtectionBase.IsCopyProtectionPasswordDefined((Siemens.Welrator.PlcLanguages.BlockLogic.IBlock)(Siemens.Welrator.PlcLanguages.BlockLogic.Block)IECPLObject) ? 1 : 0;
            if (!Enable || num != 0)
                return true;
            SetErrorInfo(errorInfo, "BL_COPYPROTECTION_NO_PASSWORD_DEFINED");
            return false;
        }

        /// <summary>
        /// Forwards sibling changes as a visualization change, so the status text and Enable are
        /// re-read.
        /// </summary>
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
    }
}
