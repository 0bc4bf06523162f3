using Siemens.Automation.Basics.DataBinding;
using Siemens.Automation.Basics.Util;
using Siemens.Automation.CommonServices;
using Siemens.Automation.CommonServices.AccessControl;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.BusinessLogic;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.Safety.Common.Helper;
using Siemens.Welrator.Safety.Core;
using Siemens.Welrator.Safety.CpuProvider;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.ConsistencyCheckService;
using Siemens.Welrator.Safety.Interface.FOM;
using System;
using System.Collections;
using System.ComponentModel;
using System.Globalization;

namespace Siemens.Welrator.Safety.UI.DataBinding
{
    /// <summary>
    /// Adapter-Base for safety controls
    /// </summary>
    internal abstract class BaseAdapter : IPropertyAdapter, IServiceProvider, IDisposable, IPropertyValidateValue
    {
        #region members

        #region private

        /// <summary>
        /// Base-Adapter for property
        /// </summary>
        private IPropertyAdapter m_BaseAdapter;

        #endregion

        #region protected member

        /// <summary>
        /// Access to the overall signature event of the consistency check service.
        /// </summary>
        private IOverallSignatureEvent OverallSignatureEvent { get; set; }

        /// <summary>
        /// The CPU for which the overall signature event is registered.
        /// </summary>
        private IFCpu EventRegisteredCpu { get; set; }

        /// <summary>
        /// Access to signature grid logic.
        /// </summary>
        private ISignatureGridLogic SignatureGridLogic { get; set; }

        /// <summary>
        /// A provider for event callbacks when a CPU goes online.
        /// </summary>
        protected readonly Func<ICoreObject, IOnlineEventProvider> m_OnlineEventProvider;

        /// <summary>
        /// Access to online state changed provider (e.g. for HF4 capability).
        /// </summary>
        protected IHfCapableOnlineStateChangeProvider OnlineStateChangedProvider { get; }

        #endregion

        #endregion

        #region propterties

        #region protected abstract

        /// <summary>
        /// Get the property name from derived
        /// </summary>
        protected abstract string PropertyName { get; }

        /// <summary>
        /// Get the property type from derived
        /// </summary>
        protected abstract System.Type PropertyType { get; }

        /// <summary>
        /// Get/set the property value from derived
        /// </summary>
        protected abstract object PropertyValue { get; set; }

        /// <summary>
        /// Checks if the property could be only readed or could be also written from derived
        /// </summary>
        protected abstract bool ReadOnly { get; }

        #endregion

        #region protected virtual

        /// <summary>
        /// Gets whether the property should be browsable in the property dialog from derived
        /// </summary>
        protected virtual bool Browsable => true;

        /// <summary>
        /// Gets whether a property can be enaled in the property dialog from derived
        /// </summary>
        protected virtual bool Enable => true;

        /// <summary>
        /// Gets the type converter to use in the property dialog from derived
        /// </summary>
        protected virtual TypeConverter TypeConverter => null;

        /// <summary>
        /// Gets the property owner from derived
        /// </summary>
        protected virtual object PropertyOwner => this;

        /// <summary>
        /// Gets the type editor from derived
        /// </summary>
        protected virtual object TypeEditor => null;

        #endregion

        #endregion

        #region constructions

        /// <summary>
        /// Initializes a new instance of the <see cref="BaseAdapter"/> class.
        /// </summary>
        protected BaseAdapter(Func<ICoreObject, IOnlineEventProvider> onlineEventProvider,
            IHfCapableOnlineStateChangeProvider hfCapableOnlineStateChangeProvider,
            IFailsafeOnlineService failsafeOnlineService)
        {
            // The provider may be null here and in the two-argument constructor; Changed treats a
            // non-null provider as a reason to refresh while offline.
            m_OnlineEventProvider = onlineEventProvider;
            OnlineStateChangedProvider = hfCapableOnlineStateChangeProvider ??
                                         throw new ArgumentNullException(nameof(hfCapableOnlineStateChangeProvider));
            // The HF-capable provider and the failsafe online service are both required by this
            // constructor; a null for either fails construction at once.
            FailsafeOnlineService = failsafeOnlineService ?? throw new ArgumentNullException(nameof(failsafeOnlineService));
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="BaseAdapter"/> class.
        /// </summary>
        protected BaseAdapter()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="BaseAdapter"/> class.
        /// </summary>
        /// <param name="failsafeOnlineService">Contains methods about failsafe online.</param>
        protected BaseAdapter(IFailsafeOnlineService failsafeOnlineService, Func<ICoreObject, IOnlineEventProvider> onlineEventProvider)
        {
            m_OnlineEventProvider = onlineEventProvider;
            FailsafeOnlineService = failsafeOnlineService ?? throw new ArgumentNullException(nameof(failsafeOnlineService));
        }

        #endregion

        #region events

        /// <summary>
        /// Occurs when the property has been changed.
        /// </summary>
        public event EventHandler<PropertyAdapterUpdateEventArgs> PropertyChanged;

        #endregion

        #region members with get/set

        /// <summary>
        /// Access to failsafe online service.
        /// </summary>
        protected IFailsafeOnlineService FailsafeOnlineService { get; }

        #endregion

        #region helper members

        /// <summary>
        /// Check whether the command has write access.
        /// </summary>
        /// <param name="command">The command call which should be checked for.</param>
        /// <returns><c>true</c> when command has write access else <c>false</c></returns>
        protected virtual bool IsUIUpdateNeeded(ICommand command)
        {
            // Only an AccessRights argument with write access counts; a missing key or any other
            // access level gives false. The argument must be an AccessControlResult or the cast
            // throws.
            if (BusinessLogicHelper.ContainsKey(command.Arguments.AllKeys, "AccessRights")
                && ((AccessControlResult)command.Arguments["AccessRights"]).Access == AccessRight.Write)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Fires the <see cref="PropertyChanged"/> event.
        /// </summary>
        protected virtual void FirePropertyChanged()
        {
            if (PropertyChanged != null)
            {
                var args = new PropertyAdapterUpdateEventArgs(PropertyChangedReason.PropertyChanged);
                PropertyChanged(this, args);
            }
        }

        /// <summary>
        /// Fires the <see cref="PropertyChanged"/> event.
        /// </summary>
        protected void FirePropertyChanged(PropertyAdapterUpdateEventArgs args)
        {
            PropertyChanged?.Invoke(this, args);
        }

        #endregion
        #region events handling

        /// <summary>
        /// Base adapter property changed.
        /// </summary>
        /// <param name="sender">The sender of the event.</param>
        /// <param name="e">The event args.</param>
        private void BaseAdapterPropertyChanged(object sender, PropertyAdapterUpdateEventArgs e)
        {
            // Forwards the offline property's event args unchanged, so listeners see the same
            // reason and error info as the base adapter sent.
            FirePropertyChanged(e);
        }

        #endregion

        #region methods

        #region private

        #endregion

        #region protected virtual

        /// <summary>
        /// Validates the value with default behavior from derived
        /// </summary>
        /// <param name="inputValue">The input value to validate</param>
        /// <param name="errorInfo">The error info which is used to show the error by OM.</param>
        /// <returns><c>true</c> if value is valid else <c>false</c></returns>
        protected virtual bool ValidateValue(object inputValue, IErrorInfo errorInfo)
        {
            return true;
        }

        /// <summary>
        /// Dispose the object from a derived
        /// </summary>
        /// <param name="disposing">Whether to destroy only the object itself or the object and resources</param>
        protected virtual void Dispose(bool disposing)
        {
        }

        /// <summary>
        /// Gets the service from derived
        /// </summary>
        /// <param name="serviceType">Type of service</param>
        /// <returns>The service object</returns>
        protected virtual object GetService(System.Type serviceType)
        {
            // Only these three interfaces are served, all by this instance; derived adapters
            // override to add more and should fall back to this for the rest.
            if (serviceType == typeof(IPropertyAdapter))
            {
                return this;
            }
            else if (serviceType == typeof(IPropertyValidateValue))
            {
                return this;
            }
            else if (serviceType == typeof(IDisposable))
            {
                return this;
            }
            return null;
        }

        /// <summary>
        /// Checks whether the blocks in the collection is deleted
        /// </summary>
        /// <param name="blockCoreCollection">List of block core objects</param>
        /// <returns>True if block core is deleted else false</returns>
        private bool IsBlockDeleted(System.Collections.IList blockCoreCollection)
        {
            if (blockCoreCollection == null)
            {
                return false;
            }

            // Each element must be an ICoreObject, or the foreach cast throws an
            // InvalidCastException; an empty list gives false.
            foreach (ICoreObject block in blockCoreCollection)
            {
                if (block.IsTRef)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Checks whether the block is deleted
        /// </summary>
        /// <param name="block">Block Core object</param>
        /// <returns>True if block core is deleted else false</returns>
        private bool IsBlockDeleted(ICoreObject block)
        {
            return block.IsTRef;
        }

        /// <summary>
        /// Method checks if the given value is deleted
        /// </summary>
        /// <param name="value">Value contains list of blocks, block core object or block object</param>
        /// <returns>True if it is deleted else false</returns>
        /// <exception cref="InvalidOperationException">Exception if value is not of an expected type</exception>
        protected bool IsBlockDeleted(object value)
        {
            // The list check comes first, so a value that is both a list and a core object is
            // treated as a list.
            if (value is System.Collections.IList)
            {
                return IsBlockDeleted((System.Collections.IList)value);
            }
            else if (value is ICoreObject)
            {
                return IsBlockDeleted((ICoreObject)value);
            }
            else if (value is IBlock)
            {
                return ((IBlock)value).CoreObject.IsTRef;
            }
            // A null value reaches here and throws a NullReferenceException from GetType instead
            // of this exception.
            throw new System.InvalidOperationException(string.Format("The given value does not have the expected type. [{0}]", value.GetType()));
        }

        /// <summary>
        /// Register event of online data changed.
        /// </summary>
        protected void RegisterOnlineDataChangedEvent()
        {
            // Requires a FailsafeOnlineService and, when an offline controller target exists, a
            // non-null online event provider; otherwise this throws a NullReferenceException.
            FailsafeOnlineService.FailsafeOnlineDataChanged += OnFailsafeOnlineDataChanged;
            var offlineControllerTarget = FailsafeOnlineService.OfflineControllerTarget;
            if (offlineControllerTarget != null)
            {
                // The MultiES subscription is keyed by the offline controller target read now;
                // unregistering looks the target up again, so it must still be the same object for
                // the unsubscribe to match.
                var onlineEventProvider = m_OnlineEventProvider(offlineControllerTarget);
                onlineEventProvider.SubscribeMultiESChangeEvent(offlineControllerTarget, MultiEsChangedCallBack);
            }
        }

        /// <summary>
        /// Method that is called when MultiES in offline CPU changes.
        /// </summary>
        /// <param name="valueChange">Enum describing value that changed, in our case only OtherES.</param>
        private void MultiEsChangedCallBack(OnlineValueChanged valueChange)
        {
            // Only a change flagged as OtherES triggers a refresh; other flags in the same
            // notification are ignored unless OtherES is also set.
            if (valueChange.HasFlag(OnlineValueChanged.OtherES))
            {
                Changed();
            }
        }

        /// <summary>
        /// Unregister event of online data changed.
        /// </summary>
        protected void UnregisterOnlineDataChangedEvent()
        {
            // Mirrors RegisterOnlineDataChangedEvent step for step so that both handlers are
            // removed from the same sources they were added to.
            FailsafeOnlineService.FailsafeOnlineDataChanged -= OnFailsafeOnlineDataChanged;
            var offlineControllerTarget = FailsafeOnlineService.OfflineControllerTarget;
            if (offlineControllerTarget != null)
            {
                var onlineEventProvider = m_OnlineEventProvider(offlineControllerTarget);
                onlineEventProvider.UnSubscribeMultiESChangeEvent(offlineControllerTarget, MultiEsChangedCallBack);
            }
        }

        /// <summary>
        /// Register event of signature changed for given signature grid logic.
        /// </summary>
        /// <param name="signatureGridLogic">The signature grid logic.</param>
        protected void RegisterConsistencyChangedEvent(ISignatureGridLogic signatureGridLogic)
        {
            // Only one signature grid logic is remembered; registering a second one overwrites the
            // reference, and the first can then no longer be unsubscribed by
            // UnregisterConsistencyChangedEvent.
            SignatureGridLogic = signatureGridLogic;
            SignatureGridLogic.ConsistencyChanged += OnSignatureChanged;
        }

        /// <summary>
        /// Register event of signature changed for given CPU.
        /// </summary>
        /// <param name="consistencyCheckService">The consistency check service</param>
        /// <param name="fCpu">The CPU to register.</param>
        protected void RegisterFProgramChangedEvent(IConsistencyCheckService consistencyCheckService, IFCpu fCpu)
        {
            // As with the grid logic, only the last registered CPU is kept for the later
            // unsubscribe.
            EventRegisteredCpu = fCpu;
            // The consistency check service must also implement IOverallSignatureEvent; otherwise
            // the cast throws an InvalidCastException.
            OverallSignatureEvent = (IOverallSignatureEvent)consistencyCheckService;
            OverallSignatureEvent.SubscribeOverallSignatureChanged(fCpu, OnSignatureChanged);
        }

        /// <summary>
        /// Unregister event of signature changed.
        /// </summary>
        protected void UnregisterConsistencyChangedEvent()
        {
            // Calling this without a prior registration, or twice, does nothing.
            if (SignatureGridLogic != null)
            {
                SignatureGridLogic.ConsistencyChanged -= OnSignatureChanged;
                SignatureGridLogic = null;
            }
        }

        /// <summary>
        /// Unregister event of signature changed
        /// </summary>
        protected void UnregisterFProgramChangedEvent()
        {
            // OverallSignatureEvent is kept after unsubscribing; clearing EventRegisteredCpu alone
            // makes a second call do nothing.
            if (EventRegisteredCpu != null && OverallSignatureEvent != null)
            {
                OverallSignatureEvent.UnsubscribeOverallSignatureChanged(EventRegisteredCpu, OnSignatureChanged);
                EventRegisteredCpu = null;
            }
        }

        /// <summary>
        /// Subscribe to event of base adapter (offline object).
        /// </summary>
        /// <param name="propertyName">Name of the prperty.</param>
        /// <param name="coreObject">The core object where the property could be found.</param>
        /// <exception cref="System.ArgumentNullException"><paramref name="coreObject"/></exception>
        /// <exception cref="System.ArgumentNullException"><paramref name="propertyName"/></exception>
        public void SubscribeBaseAdapterEvent(string propertyName, ICoreObject coreObject)
        {
            if (coreObject == null)
            {
                throw new System.ArgumentNullException(nameof(coreObject));
            }

            if (propertyName == null)
            {
                throw new System.ArgumentNullException(nameof(propertyName));
            }
            // When the core object has no property container or no property of that name, nothing
            // is subscribed and no error is raised.
            var propertyContainer = coreObject.GetCoreService(typeof(IPropertyContainer)) as IPropertyContainer;
            if (propertyContainer != null && propertyContainer.Properties.Contains(propertyName))
            {
                // A previously subscribed base adapter is replaced without being unsubscribed, so
                // calls should be paired with UnsubscribeBaseAdapterEvent.
                m_BaseAdapter = propertyContainer[propertyName];
                m_BaseAdapter.PropertyChanged += BaseAdapterPropertyChanged;
            }
        }

        /// <summary>
        /// Unsubscribe to event of base adapter.
        /// </summary>
        /// <param name="propertyName">Name of the prperty.</param>
        /// <param name="coreObject">The core object where the property could be found.</param>
        /// <exception cref="System.ArgumentNullException"><paramref name="propertyName"/></exception>
        public void UnsubscribeBaseAdapterEvent(string propertyName, ICoreObject coreObject)
        {
            if (propertyName == null)
            {
                throw new System.ArgumentNullException(nameof(propertyName));
            }

            // The core object is only tested for null, not used to look up the adapter; the one
            // stored by the last subscribe is the one detached.
            if (coreObject != null && m_BaseAdapter != null)
            {
                m_BaseAdapter.PropertyChanged -= BaseAdapterPropertyChanged;
                m_BaseAdapter = null;
            }
        }   

        /// <summary>
        /// Get adapter raise update
        /// </summary>
        /// <param name="errorInfo">Error info with error</param>
        /// <returns>Result of update event</returns>
        public PropertyAdapterUpdateEventArgs GetAdapterEventArgs(IErrorInfo errorInfo)
        {
            // UpdateControlState is set so the control also refreshes its state, not only its
            // value, when the error info is shown.
            return new PropertyAdapterUpdateEventArgs(errorInfo, PropertyChangedReason.PropertyChanged) { UpdateControlState = true };
        }

        /// <summary>
        /// Called when the signature has changed.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="FailsafeSignatureEventArgs"/> instance containing the event data.</param>
        protected virtual void OnSignatureChanged(object sender, FailsafeSignatureEventArgs e)
        {
            Changed();
        }

        /// <summary>
        /// Called when data status got changed.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="OnlineDataChangedStatusEventArgs"/> instance containing the event data.</param>
        protected virtual void OnFailsafeOnlineDataChanged(object sender, OnlineDataChangedStatusEventArgs e)
        {
            Changed();
        }

        /// <summary>
        /// Trigger property changed (update) if needed.
        /// </summary>
        private void Changed()
        {
            // While the associated PLC is online, the refresh is followed by closing temporary
            // connections, so reading the property for the update happens before they are closed.
            if (FailsafeOnlineService != null && FailsafeOnlineService.IsAssociatedPlcOnline)
            {
                FirePropertyChanged();
                FailsafeOnlineService.CloseTemporaryConnections();
            }
            else if (OnlineStateChangedProvider != null || m_OnlineEventProvider != null)
            {
                FirePropertyChanged();
            }
        }
        #endregion

        #endregion

        #region interface-functions

        /// <summary>
        /// Gets a value indicating whether the <see cref="PropertyOwner" /> can be inspected by the property
        /// browser.
        /// </summary>
        /// <returns>Returns true if the property can be inspected by the property browser.</returns>
        bool IPropertyAdapter.Browsable => this.Browsable;

        /// <summary>
        /// Gets a value indicating whether the <see cref="PropertyOwner" /> can be edited.
        /// </summary>
        /// <returns>Returns true if the property can be edited.</returns>
        bool IPropertyAdapter.Enable => this.Enable;

        /// <summary>
        /// Event occurs when the property has been changed.
        /// </summary>
        event EventHandler<PropertyAdapterUpdateEventArgs> IPropertyAdapter.PropertyChanged
        {
            add => this.PropertyChanged += value;
            remove => this.PropertyChanged -= value;
        }

        /// <summary>
        /// Gets the name of the property.
        /// </summary>
        /// <returns>Returns the name of the property.</returns>
        string IPropertyAdapter.PropertyName => this.PropertyName;

        /// <summary>
        /// Gets the owner of the property, from where the property was taken.
        /// </summary>
        /// <returns>Returns the object with the property</returns>
        object IPropertyAdapter.PropertyOwner => this.PropertyOwner;
        /// <summary>
        /// Gets the type of property.
        /// </summary>
        /// <returns>Returns the type of property.</returns>
        System.Type IPropertyAdapter.PropertyType => this.PropertyType;
        /// <summary>
        /// Gets or sets the value of property.<br/>
        /// If the set is called, this workes in the same way as setting a property directly. This
        /// means, that the OfflineWrapper and DeviceComponent works through the fact, that the whole
        /// Structure is frozen.
        /// </summary>
        /// <returns>Returns the value of property.</returns>
        object IPropertyAdapter.PropertyValue
        {
            get => PropertyValue;
            set { PropertyValue = value; }
        }

        /// <summary>
        /// Gets a value indicating whether the <see cref="PropertyValue" /> can be written.
        /// </summary>
        /// <returns>Returns true if the property is only to read.</returns>
        bool IPropertyAdapter.ReadOnly => this.ReadOnly;

        /// <summary>
        /// Sets the given <paramref name="value" /> without raising a command.
        /// </summary>
        /// <param name="value">The new value for this property</param>
        void IPropertyAdapter.SetValueWithoutCommand(object value)
        {
        }

        /// <summary>
        /// Gets a custom type converter for the <see cref="PropertyOwner" /> property.
        /// </summary>
        /// <returns>Returns the type converter of the derived adapter.</returns>
        TypeConverter IPropertyAdapter.TypeConverter => this.TypeConverter;

        /// <summary>
        /// Gets a custom type editor for the <see cref="PropertyOwner" /> property.
        /// </summary>
        /// <returns>Returns the type editor of the derived adapter.</returns>
        object IPropertyAdapter.TypeEditor => this.TypeEditor;

        /// <summary>
        /// Gets the service object of the specified type.
        /// </summary>
        /// <param name="serviceType">An object that specifies the type of service object requested.</param>
        /// <returns>
        /// A service object of type <paramref name="serviceType" />.-or- null if no service object of
        /// type <paramref name="serviceType" /> is implemented.
        /// </returns>
        object IServiceProvider.GetService(Type serviceType)
        {
            return this.GetService(serviceType);
        }

        /// <summary>
        /// Performs application-defined tasks associated with freeing, releasing, or resetting
        /// unmanaged resources.
        /// </summary>
        void IDisposable.Dispose()
        {
            // The finalizer is suppressed after Dispose(true), though this class declares none; a
            // derived finalizer would be skipped too.
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Validates the given input value.
        /// </summary>
        /// <param name="inputValue">Input value</param>
        /// <param name="typeContext">Currently not used by this method.</param>
        /// <param name="cultureInfo">The culture info.</param>
        /// <param name="errorInfo">Info about any errors that where found by the validation.</param>
        /// <returns>Returns true if the value is ok (= no errors found), else false.</returns>
        bool IPropertyValidateValue.ValidateValue(object inputValue, ITypeDescriptorContext typeContext, CultureInfo cultureInfo, IErrorInfo errorInfo)
        {
            // The type context and culture are dropped; derived validation sees only the value and
            // the error info.
            return this.ValidateValue(inputValue, errorInfo);
        }
        #endregion
    }
}
