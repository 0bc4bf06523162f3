/*
 * Backs a boolean-typed property entry that has no value for a code block's copy protection
 * password button: its value is always null and writes are ignored, so what matters is Enable and
 * ReadOnly, which decide whether the button can be used. Both read state from the block object,
 * which is resolved from the core object on every access, and from two sibling adapters for copy
 * protection mode and assignment that are looked up lazily. When the first PropertyChanged
 * subscriber arrives, the adapter hooks those siblings so that a change to either re-raises
 * PropertyChanged here, letting listeners re-query Enable. The hooks are dropped again when the
 * last subscriber leaves.
 */
using System;
using System.ComponentModel;
using System.Drawing.Design;
using Siemens.Automation.Basics;
using Siemens.Automation.Basics.DataBinding;
using Siemens.Automation.CommonServices;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Lang.BlockHandling.Impl;
using Siemens.Welrator.Lang.Model.Blocks;
using Siemens.Welrator.Lang.Model.Plc;
using Siemens.Welrator.Lang.Model.Plc.Attributes;
using Siemens.Welrator.Lang.Openness.Internal;
using Siemens.Welrator.Lang.Types.Interfaces;
using Siemens.Welrator.Lang.Types.Interfaces.TypeConversion;
using Siemens.Welrator.PlcLanguages.Resources;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;

namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
    internal sealed class PropertyAdapterCopyProtectionPasswordButton : IPropertyAdapterExtend, IPropertyAdapter, IServiceProvider
    {
        /// <summary>
        /// Core object the adapter belongs to; every block lookup and sibling adapter lookup starts
        /// from it.
        /// </summary>
        private ICoreObject m_CoreObject;
        private string m_PropertyName;
        private bool m_ReadOnly;
        private string m_AccessPrefix;
        /// <summary>
        /// Backing delegate for PropertyChanged; the length of its invocation list decides when the
        /// sibling adapters are hooked or unhooked.
        /// </summary>
        private EventHandler<PropertyAdapterUpdateEventArgs> m_PropertyChanged;
        /// <summary>
        /// Caches for the sibling adapters; they stay null until a lookup first succeeds.
        /// </summary>
        private IPropertyAdapter m_CopyProtectionModePropertyAdapter;
        private IPropertyAdapter m_CopyProtectionAssignmentPropertyAdapter;

        internal PropertyAdapterCopyProtectionPasswordButton(
          ICoreObject coreObject,
          bool readOnly)
        {
            m_CoreObject = coreObject;
            m_PropertyName = "CopyProtectionPasswordButton";
            m_ReadOnly = readOnly;
            m_AccessPrefix = "PlcLanguages.BlockLogic.PlusCodeBlock";
        }

        /// <summary>
        /// Resolved anew on each access rather than cached, so it always reflects the current block
        /// object of m_CoreObject.
        /// </summary>
        private IIECPLObject IECPLObject => IecplUtilities.GetIECPLObject(m_CoreObject);

        /// <summary>
        /// The ?? assignment caches only a non-null result; if TryGetPropertyAdapter returns null,
        /// the lookup is repeated on the next access.
        /// </summary>
        private IPropertyAdapter CopyProtectionModePropertyAdapter => m_CopyProtectionModePropertyAdapter ?? (m_CopyProtectionModePropertyAdapter = m_CoreObject.TryGetPropertyAdapter("PlcLanguages.BlockLogic.Block.CopyProtectionMode"));

        private IPropertyAdapter CopyProtectionAssignmentPropertyAdapter => m_CopyProtectionAssignmentPropertyAdapter ?? (m_CopyProtectionAssignmentPropertyAdapter = m_CoreObject.TryGetPropertyAdapter("PlcLanguages.BlockLogic.Block.CopyProtectionAssignment"));

        public bool Browsable => true;

        /// <summary>
        /// Checks run in order and the first match wins. Example: a know-how protected block with a
        /// copy protection password already defined returns !m_ReadOnly without any MAC check,
        /// while an unprotected block with no MAC returns false.
        /// </summary>
        public bool Enable
        {
            get
            {
                if (IECPLObject.IsSystem)
                    return false;
                if (IECPLObject.IsLockedInstanceOfLibraryUserType)
                    return false;
                // A mode of BindingMode_None disables the button; a missing mode adapter does not.
                if (CopyProtectionModePropertyAdapter != null && (BindingMode)CopyProtectionModePropertyAdapter.PropertyValue == BindingMode.BindingMode_None)
                    return false;
                // An assignment value of 2 also disables it; the unboxing cast assumes the value
                // is an int.
                if (CopyProtectionAssignmentPropertyAdapter != null && (int)CopyProtectionAssignmentPropertyAdapter.PropertyValue == 2)
                    return false;
                Siemens.Welrator.PlcLanguages.BlockLogic.IBlock iecplObject = (Siemens.Welrator.PlcLanguages.BlockLogic.IBlock)IECPLObject;
                bool flag;
                // For a protected block without a password, the button is reachable only after the
                // block is unlocked, and it then still needs a MAC.
                if (IECPLObject.IsKnowHowProtected)
                {
                    if (!ManageCopyProtectionBase.IsCopyProtectionPasswordDefined((IBlock)iecplObject))
                    {
                        if (!((IIecplObjectProtection)iecplObject.CurrentProtectionState).IsUnlocked)
                            return false;
                        flag = ManageCopyProtectionBase.HasMAC((IBlock)IECPLObject);
                    }
                    else
                        return !m_ReadOnly;
                }
                else
                    flag = ManageCopyProtectionBase.HasMAC((IBlock)iecplObject);
                if (!flag)
                    return false;
                return !m_ReadOnly;
            }
        }

        public string PropertyName => m_PropertyName;

        public object PropertyOwner => m_CoreObject;

        public Type PropertyType => typeof(bool);

        /// <summary>
        /// No value is stored: reads give null and writes are discarded, matching
        /// SetValueWithoutCommand, which does nothing.
        /// </summary>
        public object PropertyValue
        {
            get => (object)null;
            set
            {
            }
        }

        public bool ReadOnly
        {
            get
            {
                // Starts from the constructor flag or the block's own modifiability. It then also
                // forces read-only in a read-only context, in either system library environment,
                // or whenever Enable is false, so a disabled button is never writable.
                bool readOnly = m_ReadOnly | !((IBlockBase)(IBlock)IECPLObject).ArePropertiesModifyable;
                if (!readOnly && (m_CoreObject.Context.IsReadOnly || m_CoreObject.Context.EnvironmentType == EnvironmentType.SystemLibrary || m_CoreObject.Context.EnvironmentType == EnvironmentType.EmbeddedSystemLibrary || !Enable))
                    readOnly = true;
                return readOnly;
            }
        }

        public TypeConverter TypeConverter => TypeDescriptor.GetConverter(PropertyType);

        public object TypeEditor => (object)null;

        /// <summary>
        /// Only the first subscriber hooks the siblings (list length 1 after adding), so repeated
        /// subscriptions never attach the sibling handlers twice.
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
                // Unhooks the siblings when the handler about to be removed is the only one left.
                // A fresh delegate to the same method and target compares equal, so -= finds the
                // earlier subscription.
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

        /// <summary>
        /// Answers IPropertyAdapter and IPropertyAdapterExtend with this instance and any other
        /// type with null; a null type throws.
        /// </summary>
        public object GetService(Type serviceType)
        {
            if ((Type)null == serviceType)
                throw new ArgumentNullException(nameof(serviceType), "The parameter 'serviceType' can not be null!");
            if (serviceType == typeof(IPropertyAdapter))
                return (object)this;
            return serviceType == typeof(IPropertyAdapterExtend) ? (object)this : (object)null;
        }

        public MultiLanguageString Caption => new MultiLanguageString("");

        public string AccessPrefix
        {
            get => m_AccessPrefix;
            set => m_AccessPrefix = value;
        }

        /// <summary>
        /// Raises the event to current subscribers. With no argument it sends
        /// VisualizationChangedUpdateArgs, the same args the sibling handlers use.
        /// </summary>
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
            // Requires an exact match with the stored prefix using string.CompareTo, which
            // compares by the current culture; a null or empty prefix throws first.
            return m_AccessPrefix.CompareTo(accessPrefix) == 0;
        }

        /// <summary>
        /// Always reports success and gives no message, once the null check passes.
        /// </summary>
        public bool ValidateOnCompile(IFeedbackContext feedbackContext, out IMessageCell message)
        {
            if (feedbackContext == null)
                throw new ArgumentNullException(nameof(feedbackContext), "The parameter 'feedbackContext' can not be null!");
            message = (IMessageCell)null;
            return true;
        }

        /// <summary>
        /// Both sibling handlers ignore the incoming args and forward a visualization change, so
        /// listeners re-read Enable and ReadOnly.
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
