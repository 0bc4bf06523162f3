/*
 * Decides whether a property should be editable by checking the shared-device assignment of its
 * object and of an optional dependent object. ReadOnly and Enable both derive from IsEnabled.
 * IsEnabled either requires SharedIoAssignment None on both objects, or, for a PISD-capable device
 * with assigned connectors, requires the integrated access to be assigned. Enable additionally
 * stays true while the wrapped adapter's current value fails validation. Adding the first
 * PropertyChanged handler attaches weak change listeners to both objects, and removing the last
 * handler detaches them. The listeners forward only changes to a few watched attributes. A
 * listener drops itself once the adapter is collected or the object's type changes.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using Siemens.Automation.Basics.DataBinding;
using Siemens.Automation.Basics.DataBinding.PropertyAttributes;
using Siemens.Automation.CommonServices.Localization;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.HwConfiguration.Basics.Basics.Actions;
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.Basics.Basics.Globalization;
using Siemens.Welrator.HwConfiguration.Basics.BusinessLogic.Commands;
using Siemens.Welrator.HwConfiguration.Basics.Meta;
using Siemens.Welrator.HwConfiguration.Basics.Model;
using Siemens.Welrator.HwConfiguration.Basics.Services;
using Siemens.Welrator.HwConfiguration.Basics.Utilities;
using Siemens.Welrator.HwConfiguration.BusinessLogic.Commands.Interface;
using Siemens.Welrator.HwConfiguration.BusinessLogic.Commands.Module;
using Siemens.Welrator.HwConfiguration.BusinessLogic.Constants.AttributeValues;
using Siemens.Welrator.HwConfiguration.PNFunctions.Common;
using Siemens.Welrator.HwConfiguration.PNFunctions.PortProperties;
using Siemens.Automation.Basics;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.IODevice.SharedDevice
{
    /// <summary>
    /// Original PropertyAdapter becomes read only if the shared device access of the object is not assigned.
    /// </summary>
    internal sealed class SharedDisabledPropertyAdapter : IPropertyAdapter, IServiceProvider, IServiceExtender
    {
        private IConfigBase m_CurrentObject;
        private ICoreObject m_DependentObject;
        /// <summary>
        /// Listener on the current object; it is created when the first PropertyChanged handler is
        /// added and cleared when the last one is removed.
        /// </summary>
        private WeakObjectChangedHandler m_WeakHandler;
        /// <summary>
        /// Listener on the dependent object; it stays null when no dependent object was given.
        /// </summary>
        private WeakObjectChangedHandler m_WeakHandlerDependent;
        private EventHandler<PropertyAdapterUpdateEventArgs> m_PropertyChanged;
        /// <summary>
        /// The wrapped adapter; only its value is read, for validation in Enable, and none of its
        /// other members are forwarded.
        /// </summary>
        private IPropertyAdapter m_PrimaryPropertyAdapter;
        /// <summary>
        /// Taken from the wrapped adapter at construction; it stays null when no adapter is given
        /// or the adapter offers no such service.
        /// </summary>
        private IPropertyValidateValue m_ValidationService;
        /// <summary>
        /// Computed on the first IsEnabled call and cached for the lifetime of this adapter.
        /// </summary>
        private readonly Lazy<bool> m_IsPisdCapableIoDevice;

        /// <summary>
        /// A null core object becomes a null config object, which the other constructor rejects
        /// with ArgumentNullException.
        /// </summary>
        public SharedDisabledPropertyAdapter(ICoreObject currentObject, IPropertyAdapter propertyAdapter,
                                               ICoreObject dependentObject = null)
            : this(currentObject?.GetConfigObject(), propertyAdapter, dependentObject)
        {
        }

        public SharedDisabledPropertyAdapter(IConfigBase currentObject, IPropertyAdapter propertyAdapter,
                                             ICoreObject dependentObject = null )
        {
            if (currentObject == null) throw new ArgumentNullException(nameof(currentObject));

            m_PrimaryPropertyAdapter = propertyAdapter;
            m_CurrentObject = currentObject;
            m_IsPisdCapableIoDevice = new Lazy<bool>(CalcIsPisdCapableIoDevice);
            m_DependentObject = dependentObject;
            // The cast means a wrapped adapter that does not implement IServiceProvider throws
            // InvalidCastException here.
            if (propertyAdapter != null)
            {
                m_ValidationService =
                ((IServiceProvider)propertyAdapter).GetService(typeof(IPropertyValidateValue)) as IPropertyValidateValue;
            }
        }

        #region IPropertyAdapter Members

        public bool Browsable
        {
            get 
            { 
                return true; 
            }
        }

        public bool Enable
        {
            get 
            {
                // Collects the validation details; an ErrorLevel state in it counts as a failure
                // even when ValidateValue returns true.
                IErrorInfo errorInfo = new Automation.UI.Controls.RolloutInfo();
                  if (m_ValidationService != null)
                  {
                      if (!m_ValidationService.ValidateValue(m_PrimaryPropertyAdapter.PropertyValue, new PETypeDescriptorContext(null, m_PrimaryPropertyAdapter), System.Globalization.CultureInfo.CurrentCulture, errorInfo)
                          || errorInfo.ErrorState == ErrorState.ErrorLevel)
                      {
                          // An invalid current value keeps the field enabled whatever the shared
                          // assignment is.
                          return true;
                      }
                  }

                return IsEnabled();
            }
        }

        public event EventHandler<PropertyAdapterUpdateEventArgs> PropertyChanged
        {
            add
            {
                // The first subscriber triggers creation of the object listeners.
                if (m_PropertyChanged == null)
                {
                    SetupObjectChanged();
                }
                m_PropertyChanged += value;
            }
            remove
            {
                // Listeners are detached only on the transition from some handlers to none;
                // removing a handler when none exist changes nothing.
                bool hasHandlers = m_PropertyChanged != null;
                m_PropertyChanged -= value;

                if (hasHandlers && m_PropertyChanged == null)
                {
                    if (m_WeakHandler != null)
                    {
                        m_WeakHandler.UnregisterEventHandlers();
                        m_WeakHandler = null;
                    }
                    if (m_WeakHandlerDependent != null)
                    {
                        m_WeakHandlerDependent.UnregisterEventHandlers();
                        m_WeakHandlerDependent = null;
                    }
                }
            }
        }

        /// <summary>
        /// This adapter carries no value of its own: name, owner, type and value are empty or null,
        /// and writes are ignored.
        /// </summary>
        public string PropertyName
        {
            get 
            { 
                return string.Empty; 
            }
        }

        public object PropertyOwner
        {
            get 
            {
                return null; 
            }
        }

        public Type PropertyType
        {
            get 
            {
                return null; 
            }
        }

        public object PropertyValue
        {
            get 
            {
                return null; 
            }
            set
            {
            }
        }

        public bool ReadOnly
        {
            get 
            { 
                // Uses IsEnabled directly; the validation check made in Enable does not apply
                // here.
                return !IsEnabled(); 
            }
        }

        public void SetValueWithoutCommand(object value)
        {
        }

        public TypeConverter TypeConverter
        {
            get 
            { 
                return null; 
            }
        }

        public object TypeEditor
        {
            get 
            { 
                return null; 
            }
        }

        #endregion

        #region IServiceProvider Members

        public object GetService(Type serviceType)
        {
            // Only a request for this concrete type is answered, so a caller holding the adapter
            // as an IServiceProvider can get it back as SharedDisabledPropertyAdapter.
            if (serviceType == typeof(SharedDisabledPropertyAdapter))
            {
                return this;
            }
            return null;
        }

        #endregion

        #region IServiceExtender Members

        /// <summary>
        /// SEe IServiceExtender
        /// </summary>
        public object GetExtendedService(Type serviceType, object service)
        {
                // hook into propertycontaineritems ro now the actual value 
                if (serviceType == typeof(IIndexedItemPropertyContainer))
                {
                    // Assumes the incoming service is an IPropertyContainer; the wrapper is built
                    // for the current object's core object.
                    var baseContainer = (IPropertyContainer) service;
                    return new SharedDisabledPropertyWrapper(m_CurrentObject.CoreObject, baseContainer);
                }
            
            return null;
        }

        #endregion

        #region Private methods

        /// <summary>
        /// Invoked by the weak listeners; without subscribers there is nothing to notify.
        /// </summary>
        private void OnObjectChanged(object sender, ConfigObjectEventArgs e)
        {
            if (m_PropertyChanged != null)
            {                
                // Reports the change with reason ReasonAll and an info-level rollout with empty
                // text.
                PropertyAdapterUpdateEventArgs eventArgs = new PropertyAdapterUpdateEventArgs(
                    new Automation.UI.Controls.RolloutInfo("", ErrorState.InfoLevel),
                    PropertyChangedReason.ReasonAll, 
                    true,
                    true);

                m_PropertyChanged(this, eventArgs);
            }
        }

        private void SetupObjectChanged()
        { 
            if (m_CurrentObject == null)
            {
                return;
            }
            // An existing listener is unregistered before it is replaced, so the config object
            // does not keep calling a superseded handler.
            if (m_WeakHandler != null)
            {
                m_WeakHandler.UnregisterEventHandlers();
            }
            m_WeakHandler = new WeakObjectChangedHandler(m_CurrentObject, this);

            if (m_DependentObject != null)
            {
                if (m_WeakHandlerDependent != null)
                {
                    m_WeakHandlerDependent.UnregisterEventHandlers();
                }
                m_WeakHandlerDependent = new WeakObjectChangedHandler(m_DependentObject, this);
            }
        }

        /// <summary>
        /// Two paths. A device that is not PISD-capable, or one with no assigned connectors, is
        /// enabled only when the object and any dependent both have SharedIoAssignment None.
        /// Otherwise both must pass the per-object integrated check. Example: for a PISD-capable
        /// device with one connector, an assigned current object and an unassigned dependent give
        /// false.
        /// </summary>
        private bool IsEnabled()
        {
            //Check for PISD-Case, an I-Device is referenced at C-Interface by SharedIoAssignment attribute
            if (!m_IsPisdCapableIoDevice.Value
                || ProjectIntegratedSharedDeviceService.GetAssignedConnectors(m_CurrentObject).Count < 1)
            {
                return SharedDeviceUtility.GetSharedAccess(m_CurrentObject.CoreObject) ==
                       SharedIoAssignment.None && ((m_DependentObject == null) ||
                                                   SharedDeviceUtility.GetSharedAccess(m_DependentObject) ==
                                                   SharedIoAssignment.None);
            }

            bool isEnabled = false;

            // With no dependent object, the current object's result alone decides.
            if (IsEnabled(m_CurrentObject.CoreObject))
            {
                if (m_DependentObject != null)
                {
                    if (IsEnabled(m_DependentObject))
                    {
                        isEnabled = true;
                    }

                    return isEnabled;
                }

                isEnabled = true;
            }
            return isEnabled;
        }

        /// <summary>
        /// Enabled when the integrated access is assigned, or when it is unknown for a module that
        /// has no submodules.
        /// </summary>
        private bool IsEnabled(ICoreObject coreObject)
        {
            SharedAccessResult accessisAssigned =
                SharedDeviceUtility.GetAccessIntegrated(coreObject);

            if (accessisAssigned.IsAssigned)
            {
                return true;
            }
            //Check also for unknown accesses of modules
            if (accessisAssigned.IsUnknown && DeviceItemType.IsModule(coreObject) && !PnNavigationUtility.GetSubmodules(coreObject, false).Any())
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Caches the PISD capable state of the device to improve performance.
        /// NOTE: This only works as long as the device cannot switch to a non I-Device.
        /// </summary>
        private bool CalcIsPisdCapableIoDevice()
        {
            var pnDevice = m_CurrentObject.CoreObject;

            // A deleted or deleting object counts as not PISD-capable, and because of the Lazy
            // cache that answer is kept afterwards.
            if (pnDevice.IsDeleted || pnDevice.IsDeleting)
                return false;

            return ProjectIntegratedSharedDeviceService.BelongsToPisdCapableIoDevice(pnDevice);
        }

        #endregion

        #region WeakObjectChangedHandler

        /// <summary>
        /// Refers to the adapter only through a WeakReference. Its subscription on the config
        /// object therefore keeps the handler alive but not the adapter.
        /// </summary>
        private class WeakObjectChangedHandler
        {
            private WeakReference m_WeakReference;
            /// <summary>
            /// Type recorded at registration; a later mismatch is treated as an exchanged device.
            /// </summary>
            private IConfigObjectTypeInfo m_ConfigObjectType;
            private IConfigObject m_ConfigObject;

            /// <summary>
            /// Only changes to these attributes are forwarded. Other attributes, and event args
            /// that are not ObjectChangedEventArgs, give null or a miss in Contains and are
            /// ignored.
            /// </summary>
            private static readonly HashSet<string> s_AttributesToWatch = new HashSet<string>()
                    {
                        "SharedIoAssignment",
                        "IsReadOnly",
                        "IsPersistentReadOnly",
                        "BrowsingParameters"
                    };

            public WeakObjectChangedHandler(ICoreObject coreObject, SharedDisabledPropertyAdapter pBase) 
                : this(coreObject.GetConfigObject(), pBase)
            { 
            }

            public WeakObjectChangedHandler(IConfigBase configBase, SharedDisabledPropertyAdapter pBase)
            {
                m_WeakReference = new WeakReference(pBase);
                m_ConfigObjectType = configBase.ConfigObjectType;
                RegisterEventHandlers(configBase);
            }

            public void UnregisterEventHandlers()
            {
                // Detaches from the config object stored at registration.
                m_ConfigObject.Events.ObjectChanged -= OnObjectChanged;
            }

            private void OnObjectChanged(object sender, ConfigObjectEventArgs e)
            {
                if (!s_AttributesToWatch.Contains((e as ObjectChangedEventArgs)?.Attribute)) return;

                try
                {
                    var pBase = m_WeakReference.Target as SharedDisabledPropertyAdapter;
                    if (pBase != null)
                    {
                        // Forwards only while the adapter is alive and the object's type is
                        // unchanged; in every other case the handler removes itself.
                        if (!IsDeviceExchanged((IConfigBase)m_ConfigObject))
                        {
                            pBase.OnObjectChanged(sender, e);
                            return;
                        }
                    }

                    UnregisterEventHandlers();
                }
                catch (InvalidOperationException)
                {
                    UnregisterEventHandlers();
                }
            }

            private void RegisterEventHandlers(IConfigBase configBase)
            {
                // Stores the object so UnregisterEventHandlers later detaches from the same
                // instance it subscribed to.
                m_ConfigObject = (IConfigObject)configBase;
                configBase.Events.ObjectChanged += OnObjectChanged;
            }

            private bool IsDeviceExchanged(IConfigBase device)
            {
                // Object.Equals also copes with a null type on either side.
                return !Equals(m_ConfigObjectType, device.ConfigObjectType);
            }
        }      
        #endregion
    }
}
