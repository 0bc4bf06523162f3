using System;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;

using Siemens.Welrator.Rse.Logic.Services;
using Siemens.Welrator.Rse.Interfaces.Logic.Tag;
using Siemens.Welrator.Rse.Interfaces.Logic.BusinessLogic;
using Siemens.Welrator.Rse.Interfaces.Logic;
using Siemens.Welrator.Rse.Interfaces.Logic.Data;
using Siemens.Welrator.Rse.Interfaces.Exceptions;

using Siemens.Automation.Basics;
using Siemens.Automation.Basics.DataBinding;
using Siemens.Automation.CommonServices;
using Siemens.Automation.DomainServices;

namespace Siemens.Welrator.Rse.Logic.DataBinding.Adapters
{
    /// <summary>
    /// This class is the base class of all RSE specific property adapters.
    /// </summary>
    public abstract class PropertyAdapterBase : IPropertyAdapter, IServiceProvider, IPropertyValidateValue
    {
        #region Fields
        /// <summary>
        /// The container that owns this adapter and its sibling adapters. It is set once in the
        /// constructor and used by Enable, RegisterEvents, UnregisterEvents and
        /// EnableAllAdaptersAfterGoingOffline to look up adapters such as "EnableRse" by name. It
        /// is also what PropertyOwner returns.
        /// </summary>
        private IPropertyContainer m_Container;
        /// <summary>
        /// The host service provider given to the constructor. Besides resolving ICommandProcessor
        /// and IOnlineService, it is cast directly to IRseInstanceData inside Enable, so the object
        /// passed in must implement that interface or Enable throws InvalidCastException.
        /// </summary>
        private IServiceProvider m_ServiceProvider;
        /// <summary>
        /// Cache for the command processor, filled on first use of CommandProcessor. While the
        /// provider returns null the field stays null and the lookup is repeated on every access.
        /// </summary>
        private ICommandProcessor m_InternalCommandProcessor;
        /// <summary>
        /// Cache for the online service, filled on first use of OnlineService. A null result is not
        /// remembered, so every later access asks the provider again.
        /// </summary>
        private IOnlineService m_OnlineService;
        #endregion

        #region Abstract methods and properties
        /// <summary>
        /// Abstract property, to get the property name of this PropertyAdapter.
        /// </summary>
        public abstract String PropertyName
        {
            get;
        }

        /// <summary>
        /// Abstract method for the derived instances to set the property value without a command.
        /// </summary>
        /// <param name="value">Property value to set.</param>
        public abstract void SetValueWithoutCommand(object value);

        /// <summary>
        /// Abstract method to get the property value of this instance
        /// </summary>
        /// <returns></returns>
        protected abstract object InternPropertyValue();

        /// <summary>
        /// Abstract property to return the property type of this property adapter.
        /// </summary>
        public abstract System.Type PropertyType
        {
            // ValidateInputTypeIsConvertable compares against this with exact type equality, so an
            // input whose runtime type only derives from this type passes there only if the
            // converter it is given can convert from it.
            get;
        }

        /// <summary>
        /// Abstract property to return a type converter to convert from the property type instance
        /// to the edit value and vice versa.
        /// </summary>
        public abstract TypeConverter TypeConverter
        {
            get;
        }

        /// <summary>
        /// Abstract method to validate a value.
        /// </summary>
        /// <param name="inputValue">Value which must be validated.</param>
        /// <param name="errorInfo">Container for the description of an error which may occur during validation.</param>
        /// <returns>True, if the value is valid, otherwise false.</returns>
        public abstract bool ValidateValue(object inputValue, IErrorInfo errorInfo);
        #endregion Abstract methods and properties

        #region Public properties

        /// <summary>
        /// Gets the <see cref="IPropertyContainer"/> this instance belongs to.
        /// </summary>
        protected IPropertyContainer Container
        {
            get
            {
                return m_Container;
            }
        }

        /// <summary>
        /// Gets the command processor of the frame.
        /// </summary>
        protected ICommandProcessor CommandProcessor
        {
            get
            {
                // The lookup is deferred until the first access, which normally comes from the
                // first write through the PropertyValue setter, so the processor only has to be
                // registered by then and not when the adapter is built.
                if (m_InternalCommandProcessor == null)
                {
                    // A direct cast is used. A registered service of another type throws
                    // InvalidCastException here, while a missing service yields null and makes the
                    // setter's CreateCommand call throw NullReferenceException.
                    m_InternalCommandProcessor = (ICommandProcessor)m_ServiceProvider.GetService(typeof(ICommandProcessor));
                }
                return m_InternalCommandProcessor;
            }
        }

        /// <summary>
        /// Provides access to this instances <see cref="IServiceProvider"/>
        /// </summary>
        public IServiceProvider ServiceProvider
        {
            // This is the provider given to the constructor and not this adapter's own GetService,
            // which answers only IPropertyValidateValue.
            get
            {
                return m_ServiceProvider;
            }
        }

        /// <summary>
        /// Gets the online service.
        /// </summary>
        public IOnlineService OnlineService
        {
            get
            {
                // Same lazy pattern as CommandProcessor: the provider is asked only when the field
                // is still null.
                if (null == m_OnlineService)
                {
                    // Unlike CommandProcessor this uses "as", so a missing service and a service
                    // of another type both give null. Enable treats that null as "no online
                    // information" and skips the online check.
                    m_OnlineService = ServiceProvider.GetService(typeof(IOnlineService)) as IOnlineService;
                }
                return m_OnlineService;
            }
        }

        #endregion // Public Properties

        #region Constructors
        /// <summary>
        /// Creates a PropertyAdapterBase
        /// </summary>
        /// <param name="container">Container for this property adapter.</param>
        /// <param name="serviceProvider">Service provider.</param>
        protected PropertyAdapterBase(IPropertyContainer container, IServiceProvider serviceProvider)
        {
            // No null checks are made. A null container shows up as a NullReferenceException the
            // first time Enable, RegisterEvents or UnregisterEvents reads Container.Properties.
            this.m_Container = container;
            // A null provider likewise fails only later, when CommandProcessor, OnlineService or
            // Enable first dereference it.
            this.m_ServiceProvider = serviceProvider;
        }
        #endregion

        #region IPropertyAdapter Members

        /// <summary>
        /// Gets a value indicating whether the property
        /// should be browsable in a Properties Window.
        /// </summary>
        public bool Browsable
        {
            get
            {
                // Always true. The property is not virtual, so derived adapters cannot hide
                // themselves from the grid through it.
                return true;
            }
        }

        /// <summary>
        /// Gets whether the property is enabled. It is disabled while the target is online,
        /// for a reference project or when the global switch for the rse function is off.
        /// Derived classes may override this property.
        /// </summary>
        public virtual bool Enable
        {
            // The checks run in a fixed order and the first one that applies decides. An online
            // target gives false, then a reference project gives false, and only then is the value
            // of the EnableRse adapter returned. Example: offline, not a reference project and
            // EnableRse false gives false; the same with EnableRse true gives true. The result is
            // computed on every read, so a change reaches the UI only when a visualization or
            // state notification makes it read the property again.
            get
            {
                // When no IOnlineService is available the whole online test is skipped and the
                // decision falls through to the later checks. The cast of ServiceProvider happens
                // only when the service exists.
                if (this.OnlineService != null
                    && ((IRseInstanceData)this.ServiceProvider).CpuCoreObject.IsTargetOnlineStateOnline(OnlineService))
                {
                    return false;
                }

                // A null settings proxy is tolerated and simply skips the reference-project check.
                // The cast to IRseInstanceData runs here on every read, even when no online
                // service exists.
                var settingsProxy = ((IRseInstanceData)this.ServiceProvider).SettingsProxy;
                if (settingsProxy != null)
                {
                    if (settingsProxy.IsReferenceProject)
                    {
                        return false;
                    }
                }

                // Is this property disabled, because the global switch for the rse function is disabled?
                if (Container.Properties.Contains("EnableRse"))
                {
                    // The value is unboxed to bool, so the EnableRse adapter must return a boxed
                    // bool. A null or any other type throws here instead of counting as disabled.
                    return (bool)Container["EnableRse"].PropertyValue;
                }
                // Reached only when the container has no "EnableRse" adapter. In such a container
                // every adapter that does not override Enable throws when asked whether it is
                // enabled.
                throw new InvalidOperationException("Internal error: Missing property adapter for 'EnableRse'.");
            }
        }

        /// <summary>
        /// Gets the instance, this property adapter belongs to.
        /// </summary>
        public object PropertyOwner
        {
            get
            {
                // Returns the container and not the object whose setting is edited. It is the same
                // reference as the protected Container property.
                return m_Container;
            }
        }

        /// <summary>
        /// Gets or sets the value.
        /// Setting the value means setting a command that executes the setting of the value.
        /// Note that for derived instances, they only have to set the value without a command
        /// because the command setting is already performed in this class.
        /// </summary>
        public object PropertyValue
        {
            get
            {
                // Reads bypass the command processor entirely and come straight from the derived
                // class.
                return InternPropertyValue();
            }
            set
            {
                // Extra arguments for the command, sized for the single entry added on the next
                // line.
                NameObjectCollection args = new NameObjectCollection(1);
                // The undo text comes from the virtual GetUndoDescription, so a derived adapter
                // can give its own entry for the undo list without touching this setter.
                args.Add("RseArgumentUndoDescription", GetUndoDescription());
                // The command is created by its registered name from the lazily resolved
                // processor. If nothing has read CommandProcessor before, this call performs that
                // lookup.
                ICommand cmd = CommandProcessor.CreateCommand("Rse.SetProperty");
                // The command gets no target object; the adapter and the value travel inside the
                // argument collection built on the next line.
                cmd.CommandTarget = null;
                // The collection bundles this adapter, the new value and the extra arguments. The
                // value is passed on as given, without ValidateValue or type conversion being run
                // here.
                cmd.Arguments = new PEPropertySetValueCmdArgsCollection(this, value, args);
                // Adds false under the library's input-validation key after the collection is
                // built, so the flag sits next to the set-value data in the same argument
                // collection.
                cmd.Arguments.Add(Automation.Basics.Constants.InputValidationConstants.RequiresInputValidationCommandArgsKey, false);
                // Nothing in this setter raises PropertyChanged. The UI learns of the new value
                // only through the source events the derived class subscribed to in
                // RegisterEvents.
                CommandProcessor.Execute(cmd);

            }
        }

        /// <summary>
        /// Gets the type editor for this property adapter.
        /// </summary>
        public object TypeEditor
        {
            get
            {
                // Always null and not virtual, so no adapter derived from this class supplies a
                // custom editor to the grid.
                return null;
            }
        }

        /// <summary>
        /// Gets whether this property is read only or not.
        /// </summary>
        public virtual bool ReadOnly
        {
            get
            {
                // Derived adapters override this to lock editing; the base never reports
                // read-only.
                return false;
            }
        }

        /// <summary>
        /// Gets the undo description text.
        /// </summary>
        /// <returns>The description text.</returns>
        protected virtual MultiLanguageString GetUndoDescription()
        {
            // Builds a localizable string from a resource key, an assembly name and the resource
            // base name. The assembly name is the CodeBase of the assembly that holds
            // RseBusinessLogic with folder and extension removed; for example, a code base ending
            // in ".../Logic.dll" yields "Logic". The same construction is used for the validation
            // error text in ValidateInputTypeIsConvertable.
            return new MultiLanguageString("UndoDesciption_SystemDiagnosticSettingChanged",
                System.IO.Path.GetFileNameWithoutExtension(typeof(RseBusinessLogic).Assembly.CodeBase),
                __res.General.ResourceManager.BaseName);
        }
        #region Events

        /// <summary>
        /// This event is fired when the underlying object was changed and
        /// the representation in the user interface has to be changed accordingly.
        /// </summary>
        public event EventHandler<PropertyAdapterUpdateEventArgs> PropertyChanged
        {
            // Custom accessors wrap the private m_PropertyChanged field so that the source events
            // are attached only while at least one listener exists.
            add
            {
                // Checked before adding, so only the step from no subscribers to one registers the
                // source events. Later subscribers share the same source subscriptions instead of
                // attaching them again.
                if (m_PropertyChanged == null)
                {
                    RegisterEvents();
                }
                // Added after RegisterEvents, so if RegisterEvents throws, for example when
                // "EnableRse" is missing, the new handler is not kept.
                m_PropertyChanged += value;
            }
            remove
            {
                // Removing first and checking afterwards means the source events are released
                // exactly when the last subscriber leaves; while any subscriber remains, the
                // adapter keeps listening.
                m_PropertyChanged -= value;

                if (m_PropertyChanged == null)
                {
                    // Releasing the source subscriptions lets sources such as the settings proxy
                    // or sibling adapters drop their delegate references to this adapter.
                    UnregisterEvents();
                }
            }
        }

        /// <summary>
        /// Registers the events the derived PropertyAdapter is interested in.
        /// </summary>
        protected virtual void RegisterEvents()
        {
            // The base registration needs an "EnableRse" adapter in the container and listens to
            // it and to "NetworkFaultsAsMaintenance" with the visualization handler. A change of
            // EnableRse changes what Enable returns, and this is how the grid is told to redraw.
            // Derived overrides should call the base to keep these two subscriptions.
            if (Container.Properties.Contains("EnableRse"))
            {
                Container["EnableRse"].PropertyChanged += OnVisualitationChangedHandler;
                // Only the presence of "EnableRse" is checked; the "NetworkFaultsAsMaintenance"
                // adapter must exist in any container that has "EnableRse".
                Container["NetworkFaultsAsMaintenance"].PropertyChanged += OnVisualitationChangedHandler;
            }
            else
            {
                // For the same missing adapter Enable throws InvalidOperationException, while this
                // throws RseException. It surfaces when the first PropertyChanged subscriber is
                // added, because that is what calls RegisterEvents.
                throw new RseException("Internal error: Missing property adapter for 'EnableRse'.");
            }
        }

        /// <summary>
        /// Subscribes the value-only handler to one settings-proxy event chosen by the enum, so a
        /// derived RegisterEvents override can call it once per setting it displays. Raising that
        /// proxy event then fires PropertyChanged with reason Value and no control-state update.
        /// Pair each call with UnregisterEvents using the same enum member and proxy, or the proxy
        /// keeps a reference to this adapter.
        /// </summary>
        protected void RegisterEvents(SettingsProxyHandler settingsProxyHandler, IRseSettingsProxy settingsProxy)
        {
            if (settingsProxy == null)
            {
                // Checked before the switch, so nothing is subscribed when the proxy is missing.
                throw new ArgumentNullException("settingsProxy");
            }

            // Each of the 41 enum members has exactly one case, and each case touches the proxy
            // event of the same name, so an enum member maps directly to its event.
            switch (settingsProxyHandler)
            {
                case SettingsProxyHandler.AutoDownloadChanged:
                    settingsProxy.AutoDownloadChanged += OnValueChangedHandler;
                    break;
                case SettingsProxyHandler.CallUserBlockChanged:
                    settingsProxy.CallUserBlockChanged += OnValueChangedHandler;
                    break;
                case SettingsProxyHandler.ChangeAlarmsPerCycleChanged:
                    settingsProxy.ChangeAlarmsPerCycleChanged += OnValueChangedHandler;
                    break;
                case SettingsProxyHandler.CpuInStopByChannelErrorChanged:
                    settingsProxy.CpuInStopByChannelErrorChanged += OnValueChangedHandler;
                    break;
                case SettingsProxyHandler.CpuInStopByComponentErrorChanged:
                    settingsProxy.CpuInStopByComponentErrorChanged += OnValueChangedHandler;
                    break;
                case SettingsProxyHandler.CpuInStopByRackErrorChanged:
                    settingsProxy.CpuInStopByRackErrorChanged += OnValueChangedHandler;
                    break;
                case SettingsProxyHandler.CpuInStopBySubComponentErrorChanged:
                    settingsProxy.CpuInStopBySubComponentErrorChanged += OnValueChangedHandler;
                    break;
                case SettingsProxyHandler.DBBlockNameChanged:
                    settingsProxy.DBBlockNameChanged += OnValueChangedHandler;
                    break;
                case SettingsProxyHandler.DBBlockNumberChanged:
                    settingsProxy.DBBlockNumberChanged += OnValueChangedHandler;
                    break;
                case SettingsProxyHandler.DiagnosticStatusDBNameChanged:
                    settingsProxy.DiagnosticStatusDBNameChanged += OnValueChangedHandler;
                    break;
                case SettingsProxyHandler.DiagnosticStatusDBNumberChanged:
                    settingsProxy.DiagnosticStatusDBNumberChanged += OnValueChangedHandler;
                    break;
                // Subscribing here refreshes only the value. The enabled look of other adapters
                // follows the "EnableRse" adapter through the base RegisterEvents instead.
                case SettingsProxyHandler.EnableRseChanged:
                    settingsProxy.EnableRseChanged += OnValueChangedHandler;
                    break;
                case SettingsProxyHandler.EvalDeviceDeactivatedChanged:
                    settingsProxy.EvalDeviceDeactivatedChanged += OnValueChangedHandler;
                    break;
                case SettingsProxyHandler.FBBlockNameChanged:
                    settingsProxy.FBBlockNameChanged += OnValueChangedHandler;
                    break;
                case SettingsProxyHandler.FBBlockNumberChanged:
                    settingsProxy.FBBlockNumberChanged += OnValueChangedHandler;
                    break;
                case SettingsProxyHandler.FCBlockNameChanged:
                    settingsProxy.FCBlockNameChanged += OnValueChangedHandler;
                    break;
                case SettingsProxyHandler.FCBlockNumberChanged:
                    settingsProxy.FCBlockNumberChanged += OnValueChangedHandler;
                    break;
                case SettingsProxyHandler.GlobalDBBlockNameChanged:
                    settingsProxy.GlobalDBBlockNameChanged += OnValueChangedHandler;
                    break;
                case SettingsProxyHandler.GlobalDBBlockNumberChanged:
                    settingsProxy.GlobalDBBlockNumberChanged += OnValueChangedHandler;
                    break;
                case SettingsProxyHandler.MessageBufferSizeChanged:
                    settingsProxy.MessageBufferSizeChanged += OnValueChangedHandler;
                    break;
                case SettingsProxyHandler.MessagesPerCycle1Changed:
                    settingsProxy.MessagesPerCycle1Changed += OnValueChangedHandler;
                    break;
                case SettingsProxyHandler.MessagesPerCycle2Changed:
                    settingsProxy.MessagesPerCycle2Changed += OnValueChangedHandler;
                    break;
                case SettingsProxyHandler.MessagesPerCycle3Changed:
                    settingsProxy.MessagesPerCycle3Changed += OnValueChangedHandler;
                    break;
                case SettingsProxyHandler.OBNumbersToDeleteRSECallChanged:
                    settingsProxy.OBNumbersToDeleteRSECallChanged += OnValueChangedHandler;
                    break;
                case SettingsProxyHandler.OBNumbersToInsertRSECallChanged:
                    settingsProxy.OBNumbersToInsertRSECallChanged += OnValueChangedHandler;
                    break;
                case SettingsProxyHandler.OBsToCreateChanged:
                    settingsProxy.OBsToCreateChanged += OnValueChangedHandler;
                    break;
                case SettingsProxyHandler.PBBlockNameChanged:
                    settingsProxy.PBBlockNameChanged += OnValueChangedHandler;
                    break;
                case SettingsProxyHandler.PBBlockNumberChanged:
                    settingsProxy.PBBlockNumberChanged += OnValueChangedHandler;
                    break;
                case SettingsProxyHandler.PNBlockNameChanged:
                    settingsProxy.PNBlockNameChanged += OnValueChangedHandler;
                    break;
                case SettingsProxyHandler.PNBlockNumberChanged:
                    settingsProxy.PNBlockNumberChanged += OnValueChangedHandler;
                    break;
                case SettingsProxyHandler.ProfibusDPDBChanged:
                    settingsProxy.ProfibusDPDBChanged += OnValueChangedHandler;
                    break;
                case SettingsProxyHandler.ProfiNetIODBChanged:
                    settingsProxy.ProfiNetIODBChanged += OnValueChangedHandler;
                    break;
                case SettingsProxyHandler.SendAlarmForDeviceDeactivatedChanged:
                    settingsProxy.SendAlarmForDeviceDeactivatedChanged += OnValueChangedHandler;
                    break;
                case SettingsProxyHandler.SendHMIMessagesChanged:
                    settingsProxy.SendHMIMessagesChanged += OnValueChangedHandler;
                    break;
                case SettingsProxyHandler.UseDiagnosticStatusDBChanged:
                    settingsProxy.UseDiagnosticStatusDBChanged += OnValueChangedHandler;
                    break;
                case SettingsProxyHandler.UserBlockInterfaceArgumentsChanged:
                    settingsProxy.UserBlockInterfaceArgumentsChanged += OnValueChangedHandler;
                    break;
                case SettingsProxyHandler.UserDBBlockNameChanged:
                    settingsProxy.UserDBBlockNameChanged += OnValueChangedHandler;
                    break;
                case SettingsProxyHandler.UserDBBlockNumberChanged:
                    settingsProxy.UserDBBlockNumberChanged += OnValueChangedHandler;
                    break;
                case SettingsProxyHandler.UserFBBlockNameChanged:
                    settingsProxy.UserFBBlockNameChanged += OnValueChangedHandler;
                    break;
                case SettingsProxyHandler.UserFBBlockNumberChanged:
                    settingsProxy.UserFBBlockNumberChanged += OnValueChangedHandler;
                    break;
                // Listed last, matching its position in the enum, and likewise in all four
                // switches.
                case SettingsProxyHandler.NetworkFaultsAsMaintenanceChanged:
                    settingsProxy.NetworkFaultsAsMaintenanceChanged += OnValueChangedHandler;
                    break;
                default:
                    // Reached only for a value outside the declared members, such as an integer
                    // cast to SettingsProxyHandler. It throws before anything is subscribed.
                    throw new NotImplementedException("Implementation Error");
            }
        }

        /// <summary>
        /// Mirror of the registration switch: it removes OnValueChangedHandler from the selected
        /// proxy event. Removing a delegate that was never added leaves the event unchanged, so an
        /// unmatched call has no effect.
        /// </summary>
        protected void UnregisterEvents(SettingsProxyHandler settingsProxyHandler, IRseSettingsProxy settingsProxy)
        {
            if (settingsProxy == null)
            {
                throw new ArgumentNullException("settingsProxy");
            }

            // Same one-case-per-member mapping as the registration switch; both must name the same
            // event for a given member, or a subscription would never be removed.
            switch (settingsProxyHandler)
            {
                case SettingsProxyHandler.AutoDownloadChanged:
                    settingsProxy.AutoDownloadChanged -= OnValueChangedHandler;
                    break;
                case SettingsProxyHandler.CallUserBlockChanged:
                    settingsProxy.CallUserBlockChanged -= OnValueChangedHandler;
                    break;
                case SettingsProxyHandler.ChangeAlarmsPerCycleChanged:
                    settingsProxy.ChangeAlarmsPerCycleChanged -= OnValueChangedHandler;
                    break;
                case SettingsProxyHandler.CpuInStopByChannelErrorChanged:
                    settingsProxy.CpuInStopByChannelErrorChanged -= OnValueChangedHandler;
                    break;
                case SettingsProxyHandler.CpuInStopByComponentErrorChanged:
                    settingsProxy.CpuInStopByComponentErrorChanged -= OnValueChangedHandler;
                    break;
                case SettingsProxyHandler.CpuInStopByRackErrorChanged:
                    settingsProxy.CpuInStopByRackErrorChanged -= OnValueChangedHandler;
                    break;
                case SettingsProxyHandler.CpuInStopBySubComponentErrorChanged:
                    settingsProxy.CpuInStopBySubComponentErrorChanged -= OnValueChangedHandler;
                    break;
                case SettingsProxyHandler.DBBlockNameChanged:
                    settingsProxy.DBBlockNameChanged -= OnValueChangedHandler;
                    break;
                case SettingsProxyHandler.DBBlockNumberChanged:
                    settingsProxy.DBBlockNumberChanged -= OnValueChangedHandler;
                    break;
                case SettingsProxyHandler.DiagnosticStatusDBNameChanged:
                    settingsProxy.DiagnosticStatusDBNameChanged -= OnValueChangedHandler;
                    break;
                case SettingsProxyHandler.DiagnosticStatusDBNumberChanged:
                    settingsProxy.DiagnosticStatusDBNumberChanged -= OnValueChangedHandler;
                    break;
                case SettingsProxyHandler.EnableRseChanged:
                    settingsProxy.EnableRseChanged -= OnValueChangedHandler;
                    break;
                case SettingsProxyHandler.EvalDeviceDeactivatedChanged:
                    settingsProxy.EvalDeviceDeactivatedChanged -= OnValueChangedHandler;
                    break;
                case SettingsProxyHandler.FBBlockNameChanged:
                    settingsProxy.FBBlockNameChanged -= OnValueChangedHandler;
                    break;
                case SettingsProxyHandler.FBBlockNumberChanged:
                    settingsProxy.FBBlockNumberChanged -= OnValueChangedHandler;
                    break;
                case SettingsProxyHandler.FCBlockNameChanged:
                    settingsProxy.FCBlockNameChanged -= OnValueChangedHandler;
                    break;
                case SettingsProxyHandler.FCBlockNumberChanged:
                    settingsProxy.FCBlockNumberChanged -= OnValueChangedHandler;
                    break;
                case SettingsProxyHandler.GlobalDBBlockNameChanged:
                    settingsProxy.GlobalDBBlockNameChanged -= OnValueChangedHandler;
                    break;
                case SettingsProxyHandler.GlobalDBBlockNumberChanged:
                    settingsProxy.GlobalDBBlockNumberChanged -= OnValueChangedHandler;
                    break;
                case SettingsProxyHandler.MessageBufferSizeChanged:
                    settingsProxy.MessageBufferSizeChanged -= OnValueChangedHandler;
                    break;
                case SettingsProxyHandler.MessagesPerCycle1Changed:
                    settingsProxy.MessagesPerCycle1Changed -= OnValueChangedHandler;
                    break;
                case SettingsProxyHandler.MessagesPerCycle2Changed:
                    settingsProxy.MessagesPerCycle2Changed -= OnValueChangedHandler;
                    break;
                case SettingsProxyHandler.MessagesPerCycle3Changed:
                    settingsProxy.MessagesPerCycle3Changed -= OnValueChangedHandler;
                    break;
                case SettingsProxyHandler.OBNumbersToDeleteRSECallChanged:
                    settingsProxy.OBNumbersToDeleteRSECallChanged -= OnValueChangedHandler;
                    break;
                case SettingsProxyHandler.OBNumbersToInsertRSECallChanged:
                    settingsProxy.OBNumbersToInsertRSECallChanged -= OnValueChangedHandler;
                    break;
                case SettingsProxyHandler.OBsToCreateChanged:
                    settingsProxy.OBsToCreateChanged -= OnValueChangedHandler;
                    break;
                case SettingsProxyHandler.PBBlockNameChanged:
                    settingsProxy.PBBlockNameChanged -= OnValueChangedHandler;
                    break;
                case SettingsProxyHandler.PBBlockNumberChanged:
                    settingsProxy.PBBlockNumberChanged -= OnValueChangedHandler;
                    break;
                case SettingsProxyHandler.PNBlockNameChanged:
                    settingsProxy.PNBlockNameChanged -= OnValueChangedHandler;
                    break;
                case SettingsProxyHandler.PNBlockNumberChanged:
                    settingsProxy.PNBlockNumberChanged -= OnValueChangedHandler;
                    break;
                case SettingsProxyHandler.ProfibusDPDBChanged:
                    settingsProxy.ProfibusDPDBChanged -= OnValueChangedHandler;
                    break;
                case SettingsProxyHandler.ProfiNetIODBChanged:
                    settingsProxy.ProfiNetIODBChanged -= OnValueChangedHandler;
                    break;
                case SettingsProxyHandler.SendAlarmForDeviceDeactivatedChanged:
                    settingsProxy.SendAlarmForDeviceDeactivatedChanged -= OnValueChangedHandler;
                    break;
                case SettingsProxyHandler.SendHMIMessagesChanged:
                    settingsProxy.SendHMIMessagesChanged -= OnValueChangedHandler;
                    break;
                case SettingsProxyHandler.UseDiagnosticStatusDBChanged:
                    settingsProxy.UseDiagnosticStatusDBChanged -= OnValueChangedHandler;
                    break;
                case SettingsProxyHandler.UserBlockInterfaceArgumentsChanged:
                    settingsProxy.UserBlockInterfaceArgumentsChanged -= OnValueChangedHandler;
                    break;
                case SettingsProxyHandler.UserDBBlockNameChanged:
                    settingsProxy.UserDBBlockNameChanged -= OnValueChangedHandler;
                    break;
                case SettingsProxyHandler.UserDBBlockNumberChanged:
                    settingsProxy.UserDBBlockNumberChanged -= OnValueChangedHandler;
                    break;
                case SettingsProxyHandler.UserFBBlockNameChanged:
                    settingsProxy.UserFBBlockNameChanged -= OnValueChangedHandler;
                    break;
                case SettingsProxyHandler.UserFBBlockNumberChanged:
                    settingsProxy.UserFBBlockNumberChanged -= OnValueChangedHandler;
                    break;
                case SettingsProxyHandler.NetworkFaultsAsMaintenanceChanged:
                    settingsProxy.NetworkFaultsAsMaintenanceChanged -= OnValueChangedHandler;
                    break;
                default:
                    // As in registration, only a value outside the declared members lands here,
                    // and nothing is removed.
                    throw new NotImplementedException("Implementation Error");
            }
        }

        /// <summary>
        /// Names the settings-proxy events that the four switch-based methods can target, one
        /// member per event, numbered 0 to 40 in declaration order. A new member needs a case in
        /// RegisterEvents, UnregisterEvents, RegisterEventsOnVisualitation and
        /// UnregisterEventsOnVisualitation, or those calls throw NotImplementedException for it.
        /// Being protected, it can only be passed by derived adapters.
        /// </summary>
        protected enum SettingsProxyHandler
        {
            AutoDownloadChanged,
            CallUserBlockChanged,
            ChangeAlarmsPerCycleChanged,
            CpuInStopByChannelErrorChanged,
            CpuInStopByComponentErrorChanged,
            CpuInStopByRackErrorChanged,
            CpuInStopBySubComponentErrorChanged,
            DBBlockNameChanged,
            DBBlockNumberChanged,
            DiagnosticStatusDBNameChanged,
            DiagnosticStatusDBNumberChanged,
            EnableRseChanged,
            EvalDeviceDeactivatedChanged,
            FBBlockNameChanged,
            FBBlockNumberChanged,
            FCBlockNameChanged,
            FCBlockNumberChanged,
            GlobalDBBlockNameChanged,
            GlobalDBBlockNumberChanged,
            MessageBufferSizeChanged,
            MessagesPerCycle1Changed,
            MessagesPerCycle2Changed,
            MessagesPerCycle3Changed,
            OBNumbersToDeleteRSECallChanged,
            OBNumbersToInsertRSECallChanged,
            OBsToCreateChanged,
            PBBlockNameChanged,
            PBBlockNumberChanged,
            PNBlockNameChanged,
            PNBlockNumberChanged,
            ProfibusDPDBChanged,
            ProfiNetIODBChanged,
            SendAlarmForDeviceDeactivatedChanged,
            SendHMIMessagesChanged,
            UseDiagnosticStatusDBChanged,
            UserBlockInterfaceArgumentsChanged,
            UserDBBlockNameChanged,
            UserDBBlockNumberChanged,
            UserFBBlockNameChanged,
            UserFBBlockNumberChanged,
            /// <summary>
            /// Its place at the end only fixes its numeric value at 40; nothing in this class
            /// depends on the numbers.
            /// </summary>
            NetworkFaultsAsMaintenanceChanged
        }

        /// <summary>
        /// Connects the alarm template store's change event to the value-only handler, so the shown
        /// value is refreshed but not the control state. RegisterEventsAlarmTemplateStore hooks the
        /// same event with the state handler, which refreshes both. Undo with
        /// UnregisterEventOnValueChangedHandler.
        /// </summary>
        protected void RegisterEventOnValueChangedHandler(IAlarmDataTemplate alarmTemplateStore)
        {
            if (alarmTemplateStore == null)
            {
                throw new ArgumentNullException("alarmTemplateStore");
            }
            alarmTemplateStore.AlarmTextTemplateStoreChanged += OnValueChangedHandler;
        }

        /// <summary>
        /// Use this for stores attached with RegisterEventOnValueChangedHandler.
        /// UnregisterEventsAlarmTemplateStore removes a different handler and would leave this
        /// subscription in place.
        /// </summary>
        protected void UnregisterEventOnValueChangedHandler(IAlarmDataTemplate alarmTemplateStore)
        {
            if (alarmTemplateStore == null)
            {
                throw new ArgumentNullException("alarmTemplateStore");
            }
            alarmTemplateStore.AlarmTextTemplateStoreChanged -= OnValueChangedHandler;
        }

        /// <summary>
        /// Registers the events from <see cref="IAlarmDataTemplate"/> the derived class is interested in.
        /// </summary>
        /// <param name="alarmTemplateStore">The <see cref="IAlarmDataTemplate"/> which contains the events derived class is interested in.</param>
        /// <exception cref="ArgumentNullException"><paramref name="alarmTemplateStore"/> is <b>null</b>.</exception>
        protected void RegisterEventsAlarmTemplateStore(IAlarmDataTemplate alarmTemplateStore)
        {
            if (alarmTemplateStore == null)
            {
                throw new ArgumentNullException("alarmTemplateStore");
            }
            // The state handler sends UpdateControlState true with reason Value, so both the
            // control state and the value are re-read when the alarm texts change.
            alarmTemplateStore.AlarmTextTemplateStoreChanged += OnStateChangedHandler;
        }

        /// <summary>
        /// Unregisters the events the derived PropertyAdapter is interested in.
        /// </summary>
        protected virtual void UnregisterEvents()
        {
            // Without an "EnableRse" adapter nothing is removed and no exception is thrown, unlike
            // RegisterEvents, so removing the last PropertyChanged subscriber never throws here.
            if(Container.Properties.Contains("EnableRse"))
            {
                Container["EnableRse"].PropertyChanged -= OnVisualitationChangedHandler;
                // Uses the same handler as RegisterEvents, so exactly the two subscriptions added
                // there are removed.
                Container["NetworkFaultsAsMaintenance"].PropertyChanged -= OnVisualitationChangedHandler;
            }
        }
       
        /// <summary>
        /// Unregisters the events for <see cref="IAlarmDataTemplate"/> the derived class is interested in.
        /// </summary>
        /// <param name="alarmTemplateStore">The <see cref="IAlarmDataTemplate"/> which contains the events derived class is interested in.</param>
        /// <exception cref="ArgumentNullException"><paramref name="alarmTemplateStore"/> is <b>null</b>.</exception>
        protected void UnregisterEventsAlarmTemplateStore(IAlarmDataTemplate alarmTemplateStore)
        {
            if (alarmTemplateStore == null)
            {
                throw new ArgumentNullException("alarmTemplateStore");
            }
            // Removes only the state handler; a value-handler subscription on the same store is
            // not affected.
            alarmTemplateStore.AlarmTextTemplateStoreChanged -= OnStateChangedHandler;
        }
        #region Private methods
        // Holds the event handlers that subscriber have registered
        private event EventHandler<PropertyAdapterUpdateEventArgs> m_PropertyChanged;

        /// <summary>
        /// Fires the "PropertyChanged"-event.
        /// </summary>
        /// <param name="e">Event arguments.</param>
        protected void OnPropertyChanged(PropertyAdapterUpdateEventArgs e)
        {
            // The field is null when nobody has subscribed, which is also the state in which no
            // source events are attached.
            if (m_PropertyChanged != null)
            {
                // Handlers run synchronously on the thread that raised the source event, with this
                // adapter as sender whatever the original sender was.
                m_PropertyChanged(this, e);
            }
        }

        /// <summary>
        /// Fires the "PropertyChanged"-event for the value (<see cref="IPropertyAdapter.PropertyValue"/>). 
        /// </summary>
        protected void OnValueChanged()
        {
            // for the presentation, the value has always changed
            PropertyAdapterUpdateEventArgs eventArgs = new PropertyAdapterUpdateEventArgs();
            // A value change leaves the control state alone; only the shown value is refreshed.
            eventArgs.UpdateControlState = false;
            // The reason Value tells listeners to read PropertyValue again, which goes to
            // InternPropertyValue.
            eventArgs.PropertyChangedReason = PropertyChangedReason.Value;
            OnPropertyChanged(eventArgs);
        }

        /// <summary>
        /// Handles the "Changed"-event of an underleying value in RSE.
        /// </summary>
        /// <param name="sender">Sender of the event.</param>
        /// <param name="e">Event arguments.</param>
        private void OnValueChangedHandler(Object sender, EventArgs e)
        {
            // The source event's sender and arguments are discarded; every source event maps to
            // the same value notification.
            OnValueChanged();
        }

        /// <summary>
        /// Registers the "Changed"-event of a property adapter that influence the visualization of this property name.
        /// </summary>
        /// <param name="propertyAdapter">Property adapter that influence the visualization.</param>
        protected void RegisterEventsOnVisualitation(IPropertyAdapter propertyAdapter)
        {
            // Null is rejected before subscribing, so a missing sibling fails at registration
            // time.
            if (propertyAdapter == null)
            {
                throw new ArgumentNullException("propertyAdapter");
            }
            // The sibling's PropertyChanged triggers this adapter's own visualization event. If
            // the sibling derives from this class, this subscription counts as one of its
            // subscribers and so starts its source subscriptions when it had none yet.
            propertyAdapter.PropertyChanged += OnVisualitationChangedHandler;
        }

        /// <summary>
        /// Unregisters the "Changed"-event of a property adapter.
        /// </summary>
        /// <param name="propertyAdapter">Property adapter that influence the visualization.</param>
        protected void UnregisterEventsOnVisualitation(IPropertyAdapter propertyAdapter)
        {
            if (propertyAdapter == null)
            {
                throw new ArgumentNullException("propertyAdapter");
            }
            // This may remove the sibling's last subscriber, in which case a sibling derived from
            // this class also releases its own source events.
            propertyAdapter.PropertyChanged -= OnVisualitationChangedHandler;
        }

        /// <summary>
        /// Fires the "PropertyChanged"-event in order to update the visualization of this property adapte.
        /// </summary>
        /// <param name="sender">Sender of the event.</param>
        /// <param name="e">Event arguments.</param>
        private void OnVisualitationChangedHandler(Object sender, EventArgs e)
        {
            // For a visualization change, only the control state has to be updated
            PropertyAdapterUpdateEventArgs eventArgs = new PropertyAdapterUpdateEventArgs();
            // For a visualization change the control state is refreshed. Because Enable is
            // computed on every read, this is how a changed online state or EnableRse switch
            // reaches the grid.
            eventArgs.UpdateControlState = true;
            // The reason Visualization tells listeners that the appearance changed rather than the
            // value.
            eventArgs.PropertyChangedReason = PropertyChangedReason.Visualization;
            OnPropertyChanged(eventArgs);
        }

        /// <summary>
        /// Registers the "Changed"-event of a property adapter that influence the state of this property adapter.
        /// </summary>
        /// <param name="propertyAdapter">Property adapter that influence the state.</param>
        protected void RegisterEventsOnState(IPropertyAdapter propertyAdapter)
        {
            if (propertyAdapter == null)
            {
                throw new ArgumentNullException("propertyAdapter");
            }
            // Unlike RegisterEventsOnVisualitation, a sibling change here refreshes both the
            // control state and the value of this adapter.
            propertyAdapter.PropertyChanged += OnStateChangedHandler;
        }

        /// <summary>
        /// Unregisters the "Changed"-event of a property adapter.
        /// </summary>
        /// <param name="propertyAdapter">Property adapter that influence the state.</param>
        protected void UnregisterEventsOnState(IPropertyAdapter propertyAdapter)
        {
            if (propertyAdapter == null)
            {
                throw new ArgumentNullException("propertyAdapter");
            }
            // Removes only the state handler; a visualization subscription on the same sibling
            // stays in place.
            propertyAdapter.PropertyChanged -= OnStateChangedHandler;
        }

        /// <summary>
        /// Fires the "PropertyChanged"-event in order to update the state of this property adapter.
        /// </summary>
        /// <param name="sender">Sender of the event.</param>
        /// <param name="e">Event argument.</param>
        private void OnStateChangedHandler(Object sender, EventArgs e)
        {
            // The control state and the value have to be updated
            PropertyAdapterUpdateEventArgs eventArgs = new PropertyAdapterUpdateEventArgs();
            // State changes set both flags: the control state is refreshed and, through reason
            // Value, the value is read again.
            eventArgs.UpdateControlState = true;
            eventArgs.PropertyChangedReason = PropertyChangedReason.Value;
            OnPropertyChanged(eventArgs);
        }
        #endregion // Private methods
        #endregion // Events
        #endregion // IPropertyAdapter members

        #region IServiceProvider Members

        /// <summary>
        /// Returns the <see cref="IPropertyValidateValue"/>-Service.
        /// </summary>
        /// <param name="serviceType">Type of the requested service.</param>
        /// <returns>IPropertyValidateValue or null if the PropertyValidateValue-service is not supported.</returns>
        public Object GetService(Type serviceType)
        {
            // Only IPropertyValidateValue is answered, and with this instance. Every other service
            // type yields null; such requests are not forwarded to the provider passed to the
            // constructor.
            if (serviceType == typeof(IPropertyValidateValue))
            {
                return this;
            }
            return null;
        }
        #endregion

        #region IPropertyValidateValue Members

        /// <summary>
        /// Returns: <b>true</b>.
        /// </summary>
        /// <param name="typeContext">Type context.</param>
        /// <param name="errorInfo">Container for an error description.</param>
        /// <returns>True, if the value is valid.</returns>
        public virtual bool IsValid(ITypeDescriptorContext typeContext, IErrorInfo errorInfo)
        {
            // Always valid unless overridden; both the type context and the error info are
            // ignored.
            return true;
        }

        /// <summary>
        /// Validates an input value.
        /// </summary>
        /// <param name="inputValue">Value which must be validated.</param>
        /// <param name="typeContext">Type context (not used).</param>
        /// <param name="cultureInfo">Culture info (not used).</param>
        /// <param name="errorInfo">Container for the description of an error which may occur during validation.</param>
        /// <returns>True, if the value is valid, otherwise false.</returns>
        public virtual bool ValidateValue(object inputValue, ITypeDescriptorContext typeContext, System.Globalization.CultureInfo cultureInfo, IErrorInfo errorInfo)
        {
            // Drops the type context and culture, so the derived two-argument ValidateValue sees
            // only the raw input and the error container, the same for any current culture.
            return ValidateValue(inputValue, errorInfo);
        }

        /// <summary>
        /// Validates whether an input type can be converted using a specified type converter.
        /// Sets an <see cref="IErrorInfo"/> object error description if not converted.
        /// </summary>
        /// <param name="inputValue">Value which must be validated.</param>
        /// <param name="myTypeConverter">The <see cref="TypeConverter"/> to test if <paramref name="inputValue"/> can be converted to <see cref="PropertyType"/>.</param>
        /// <param name="errorInfo">Container for the description of an error which may occur during validation.
        /// The <see cref="IErrorInfo.ErrorState"/> will not be set to <see cref="ErrorState.None"/>. 
        ///</param>
        /// <returns>True, if the value is valid, otherwise false.</returns>
        /// <exception cref="ArgumentNullException"><paramref name="myTypeConverter"/> is null.</exception>
        /// <exception cref="ArgumentNullException"><paramref name="errorInfo"/> is null.</exception>
        protected bool ValidateInputTypeIsConvertable(object inputValue, TypeConverter myTypeConverter, IErrorInfo errorInfo)
        {
            // Both arguments are checked before the input is looked at, so a null converter or
            // error info throws even for input that would pass.
            if (myTypeConverter == null)
            {
                throw new ArgumentNullException("myTypeConverter");
            }
            if (null == errorInfo)
            {
                throw new ArgumentNullException("errorInfo");
            }
            // A null input is always invalid. Otherwise the input passes when its runtime type
            // equals PropertyType exactly or when the converter reports that it can convert from
            // that type. Example: with PropertyType int and an Int32Converter, a boxed 5 passes by
            // equality and the string "5" passes through CanConvertFrom(string). Only the type is
            // tested, so the string "abc" passes this check too.
            bool result = (inputValue != null) && (inputValue.GetType() == PropertyType || myTypeConverter.CanConvertFrom(inputValue.GetType()));
            if (!result)
            {
                // On failure the error is marked Critical and the localized description is stored
                // as a string rendered with the invariant culture.
                errorInfo.ErrorState = ErrorState.Critical;
                errorInfo.ErrorDescription = new MultiLanguageString("ValidateError_TypeCanNotBeConverted",
                                                                     System.IO.Path.GetFileNameWithoutExtension(typeof(RseBusinessLogic).Assembly.CodeBase),
                                                                     __res.General.ResourceManager.BaseName).ToString(CultureInfo.InvariantCulture);
            }
            // On success errorInfo is left exactly as it was passed in, so any earlier state or
            // text stays in place.
            return result;
        }

        #endregion

        /// <summary>
        /// Enables all adapters after going offline
        /// </summary>
        internal void EnableAllAdaptersAfterGoingOffline()
        {
            // Walks every key of the container and makes each adapter derived from this class
            // raise a visualization change, so the grid reads Enable again and it no longer
            // returns false for the online reason. Being internal, only code in this assembly can
            // trigger it.
            IPropertyAdapter adapter = null;
            foreach (string key in Container.Properties)
            {
                adapter = Container[key];
                // The "is" test also excludes null; adapters that do not derive from this class
                // are skipped and get no notification.
                if ((adapter != null) && (adapter is PropertyAdapterBase))
                {// OnVisualitationChangedHandler updates the Enable property
                    ((PropertyAdapterBase)adapter).OnVisualitationChangedHandler(this, new System.EventArgs());
                }
            }
        }

        /// <summary>
        /// A protected wrapper that lets a derived adapter make another adapter raise its
        /// visualization event; derived code cannot call the private handler on another instance
        /// directly. A null adapter is ignored.
        /// </summary>
        protected void OnVisualitationChangedHandler(PropertyAdapterBase adapter)
        {
            if (adapter != null)
            {
                // The target adapter is the one that fires PropertyChanged. This adapter is passed
                // only as sender, which the handler ignores.
                adapter.OnVisualitationChangedHandler(this, new System.EventArgs());
            }
        }

        /// <summary>
        /// Removes the visualization handler from the selected proxy event. It is the counterpart
        /// of RegisterEventsOnVisualitation and must get the same enum member and proxy;
        /// value-handler subscriptions made through RegisterEvents are not touched.
        /// </summary>
        protected void UnregisterEventsOnVisualitation(SettingsProxyHandler settingsProxyHandler, IRseSettingsProxy settingsProxy)
        {
            if (settingsProxy == null)
            {
                throw new ArgumentNullException("settingsProxy");
            }

            // Same 41-case mapping as the other three switches, here with
            // OnVisualitationChangedHandler.
            switch (settingsProxyHandler)
            {
                case SettingsProxyHandler.AutoDownloadChanged:
                    settingsProxy.AutoDownloadChanged -= OnVisualitationChangedHandler;
                    break;
                case SettingsProxyHandler.CallUserBlockChanged:
                    settingsProxy.CallUserBlockChanged -= OnVisualitationChangedHandler;
                    break;
                case SettingsProxyHandler.ChangeAlarmsPerCycleChanged:
                    settingsProxy.ChangeAlarmsPerCycleChanged -= OnVisualitationChangedHandler;
                    break;
                case SettingsProxyHandler.CpuInStopByChannelErrorChanged:
                    settingsProxy.CpuInStopByChannelErrorChanged -= OnVisualitationChangedHandler;
                    break;
                case SettingsProxyHandler.CpuInStopByComponentErrorChanged:
                    settingsProxy.CpuInStopByComponentErrorChanged -= OnVisualitationChangedHandler;
                    break;
                case SettingsProxyHandler.CpuInStopByRackErrorChanged:
                    settingsProxy.CpuInStopByRackErrorChanged -= OnVisualitationChangedHandler;
                    break;
                case SettingsProxyHandler.CpuInStopBySubComponentErrorChanged:
                    settingsProxy.CpuInStopBySubComponentErrorChanged -= OnVisualitationChangedHandler;
                    break;
                case SettingsProxyHandler.DBBlockNameChanged:
                    settingsProxy.DBBlockNameChanged -= OnVisualitationChangedHandler;
                    break;
                case SettingsProxyHandler.DBBlockNumberChanged:
                    settingsProxy.DBBlockNumberChanged -= OnVisualitationChangedHandler;
                    break;
                case SettingsProxyHandler.DiagnosticStatusDBNameChanged:
                    settingsProxy.DiagnosticStatusDBNameChanged -= OnVisualitationChangedHandler;
                    break;
                case SettingsProxyHandler.DiagnosticStatusDBNumberChanged:
                    settingsProxy.DiagnosticStatusDBNumberChanged -= OnVisualitationChangedHandler;
                    break;
                case SettingsProxyHandler.EnableRseChanged:
                    settingsProxy.EnableRseChanged -= OnVisualitationChangedHandler;
                    break;
                case SettingsProxyHandler.EvalDeviceDeactivatedChanged:
                    settingsProxy.EvalDeviceDeactivatedChanged -= OnVisualitationChangedHandler;
                    break;
                case SettingsProxyHandler.FBBlockNameChanged:
                    settingsProxy.FBBlockNameChanged -= OnVisualitationChangedHandler;
                    break;
                case SettingsProxyHandler.FBBlockNumberChanged:
                    settingsProxy.FBBlockNumberChanged -= OnVisualitationChangedHandler;
                    break;
                case SettingsProxyHandler.FCBlockNameChanged:
                    settingsProxy.FCBlockNameChanged -= OnVisualitationChangedHandler;
                    break;
                case SettingsProxyHandler.FCBlockNumberChanged:
                    settingsProxy.FCBlockNumberChanged -= OnVisualitationChangedHandler;
                    break;
                case SettingsProxyHandler.GlobalDBBlockNameChanged:
                    settingsProxy.GlobalDBBlockNameChanged -= OnVisualitationChangedHandler;
                    break;
                case SettingsProxyHandler.GlobalDBBlockNumberChanged:
                    settingsProxy.GlobalDBBlockNumberChanged -= OnVisualitationChangedHandler;
                    break;
                case SettingsProxyHandler.MessageBufferSizeChanged:
                    settingsProxy.MessageBufferSizeChanged -= OnVisualitationChangedHandler;
                    break;
                case SettingsProxyHandler.MessagesPerCycle1Changed:
                    settingsProxy.MessagesPerCycle1Changed -= OnVisualitationChangedHandler;
                    break;
                case SettingsProxyHandler.MessagesPerCycle2Changed:
                    settingsProxy.MessagesPerCycle2Changed -= OnVisualitationChangedHandler;
                    break;
                case SettingsProxyHandler.MessagesPerCycle3Changed:
                    settingsProxy.MessagesPerCycle3Changed -= OnVisualitationChangedHandler;
                    break;
                case SettingsProxyHandler.OBNumbersToDeleteRSECallChanged:
                    settingsProxy.OBNumbersToDeleteRSECallChanged -= OnVisualitationChangedHandler;
                    break;
                case SettingsProxyHandler.OBNumbersToInsertRSECallChanged:
                    settingsProxy.OBNumbersToInsertRSECallChanged -= OnVisualitationChangedHandler;
                    break;
                case SettingsProxyHandler.OBsToCreateChanged:
                    settingsProxy.OBsToCreateChanged -= OnVisualitationChangedHandler;
                    break;
                case SettingsProxyHandler.PBBlockNameChanged:
                    settingsProxy.PBBlockNameChanged -= OnVisualitationChangedHandler;
                    break;
                case SettingsProxyHandler.PBBlockNumberChanged:
                    settingsProxy.PBBlockNumberChanged -= OnVisualitationChangedHandler;
                    break;
                case SettingsProxyHandler.PNBlockNameChanged:
                    settingsProxy.PNBlockNameChanged -= OnVisualitationChangedHandler;
                    break;
                case SettingsProxyHandler.PNBlockNumberChanged:
                    settingsProxy.PNBlockNumberChanged -= OnVisualitationChangedHandler;
                    break;
                case SettingsProxyHandler.ProfibusDPDBChanged:
                    settingsProxy.ProfibusDPDBChanged -= OnVisualitationChangedHandler;
                    break;
                case SettingsProxyHandler.ProfiNetIODBChanged:
                    settingsProxy.ProfiNetIODBChanged -= OnVisualitationChangedHandler;
                    break;
                case SettingsProxyHandler.SendAlarmForDeviceDeactivatedChanged:
                    settingsProxy.SendAlarmForDeviceDeactivatedChanged -= OnVisualitationChangedHandler;
                    break;
                case SettingsProxyHandler.SendHMIMessagesChanged:
                    settingsProxy.SendHMIMessagesChanged -= OnVisualitationChangedHandler;
                    break;
                case SettingsProxyHandler.UseDiagnosticStatusDBChanged:
                    settingsProxy.UseDiagnosticStatusDBChanged -= OnVisualitationChangedHandler;
                    break;
                case SettingsProxyHandler.UserBlockInterfaceArgumentsChanged:
                    settingsProxy.UserBlockInterfaceArgumentsChanged -= OnVisualitationChangedHandler;
                    break;
                case SettingsProxyHandler.UserDBBlockNameChanged:
                    settingsProxy.UserDBBlockNameChanged -= OnVisualitationChangedHandler;
                    break;
                case SettingsProxyHandler.UserDBBlockNumberChanged:
                    settingsProxy.UserDBBlockNumberChanged -= OnVisualitationChangedHandler;
                    break;
                case SettingsProxyHandler.UserFBBlockNameChanged:
                    settingsProxy.UserFBBlockNameChanged -= OnVisualitationChangedHandler;
                    break;
                case SettingsProxyHandler.UserFBBlockNumberChanged:
                    settingsProxy.UserFBBlockNumberChanged -= OnVisualitationChangedHandler;
                    break;
                case SettingsProxyHandler.NetworkFaultsAsMaintenanceChanged:
                    settingsProxy.NetworkFaultsAsMaintenanceChanged -= OnVisualitationChangedHandler;
                    break;
                default:
                    // Only a value outside the declared members lands here, and nothing is
                    // removed.
                    throw new NotImplementedException("Implementation Error");
            }
        }

        /// <summary>
        /// Subscribes the visualization handler to the selected proxy event, so a change of that
        /// setting makes the grid refresh this adapter's control state, for example its enabled
        /// look, rather than its value. Undo with UnregisterEventsOnVisualitation and the same
        /// arguments.
        /// </summary>
        protected void RegisterEventsOnVisualitation(SettingsProxyHandler settingsProxyHandler, IRseSettingsProxy settingsProxy)
        {
            if (settingsProxy == null)
            {
                throw new ArgumentNullException("settingsProxy");
            }

            // Same 41-case mapping as the other three switches, here adding
            // OnVisualitationChangedHandler.
            switch (settingsProxyHandler)
            {
                case SettingsProxyHandler.AutoDownloadChanged:
                    settingsProxy.AutoDownloadChanged += OnVisualitationChangedHandler;
                    break;
                case SettingsProxyHandler.CallUserBlockChanged:
                    settingsProxy.CallUserBlockChanged += OnVisualitationChangedHandler;
                    break;
                case SettingsProxyHandler.ChangeAlarmsPerCycleChanged:
                    settingsProxy.ChangeAlarmsPerCycleChanged += OnVisualitationChangedHandler;
                    break;
                case SettingsProxyHandler.CpuInStopByChannelErrorChanged:
                    settingsProxy.CpuInStopByChannelErrorChanged += OnVisualitationChangedHandler;
                    break;
                case SettingsProxyHandler.CpuInStopByComponentErrorChanged:
                    settingsProxy.CpuInStopByComponentErrorChanged += OnVisualitationChangedHandler;
                    break;
                case SettingsProxyHandler.CpuInStopByRackErrorChanged:
                    settingsProxy.CpuInStopByRackErrorChanged += OnVisualitationChangedHandler;
                    break;
                case SettingsProxyHandler.CpuInStopBySubComponentErrorChanged:
                    settingsProxy.CpuInStopBySubComponentErrorChanged += OnVisualitationChangedHandler;
                    break;
                case SettingsProxyHandler.DBBlockNameChanged:
                    settingsProxy.DBBlockNameChanged += OnVisualitationChangedHandler;
                    break;
                case SettingsProxyHandler.DBBlockNumberChanged:
                    settingsProxy.DBBlockNumberChanged += OnVisualitationChangedHandler;
                    break;
                case SettingsProxyHandler.DiagnosticStatusDBNameChanged:
                    settingsProxy.DiagnosticStatusDBNameChanged += OnVisualitationChangedHandler;
                    break;
                case SettingsProxyHandler.DiagnosticStatusDBNumberChanged:
                    settingsProxy.DiagnosticStatusDBNumberChanged += OnVisualitationChangedHandler;
                    break;
                case SettingsProxyHandler.EnableRseChanged:
                    settingsProxy.EnableRseChanged += OnVisualitationChangedHandler;
                    break;
                case SettingsProxyHandler.EvalDeviceDeactivatedChanged:
                    settingsProxy.EvalDeviceDeactivatedChanged += OnVisualitationChangedHandler;
                    break;
                case SettingsProxyHandler.FBBlockNameChanged:
                    settingsProxy.FBBlockNameChanged += OnVisualitationChangedHandler;
                    break;
                case SettingsProxyHandler.FBBlockNumberChanged:
                    settingsProxy.FBBlockNumberChanged += OnVisualitationChangedHandler;
                    break;
                case SettingsProxyHandler.FCBlockNameChanged:
                    settingsProxy.FCBlockNameChanged += OnVisualitationChangedHandler;
                    break;
                case SettingsProxyHandler.FCBlockNumberChanged:
                    settingsProxy.FCBlockNumberChanged += OnVisualitationChangedHandler;
                    break;
                case SettingsProxyHandler.GlobalDBBlockNameChanged:
                    settingsProxy.GlobalDBBlockNameChanged += OnVisualitationChangedHandler;
                    break;
                case SettingsProxyHandler.GlobalDBBlockNumberChanged:
                    settingsProxy.GlobalDBBlockNumberChanged += OnVisualitationChangedHandler;
                    break;
                case SettingsProxyHandler.MessageBufferSizeChanged:
                    settingsProxy.MessageBufferSizeChanged += OnVisualitationChangedHandler;
                    break;
                case SettingsProxyHandler.MessagesPerCycle1Changed:
                    settingsProxy.MessagesPerCycle1Changed += OnVisualitationChangedHandler;
                    break;
                case SettingsProxyHandler.MessagesPerCycle2Changed:
                    settingsProxy.MessagesPerCycle2Changed += OnVisualitationChangedHandler;
                    break;
                case SettingsProxyHandler.MessagesPerCycle3Changed:
                    settingsProxy.MessagesPerCycle3Changed += OnVisualitationChangedHandler;
                    break;
                case SettingsProxyHandler.OBNumbersToDeleteRSECallChanged:
                    settingsProxy.OBNumbersToDeleteRSECallChanged += OnVisualitationChangedHandler;
                    break;
                case SettingsProxyHandler.OBNumbersToInsertRSECallChanged:
                    settingsProxy.OBNumbersToInsertRSECallChanged += OnVisualitationChangedHandler;
                    break;
                case SettingsProxyHandler.OBsToCreateChanged:
                    settingsProxy.OBsToCreateChanged += OnVisualitationChangedHandler;
                    break;
                case SettingsProxyHandler.PBBlockNameChanged:
                    settingsProxy.PBBlockNameChanged += OnVisualitationChangedHandler;
                    break;
                case SettingsProxyHandler.PBBlockNumberChanged:
                    settingsProxy.PBBlockNumberChanged += OnVisualitationChangedHandler;
                    break;
                case SettingsProxyHandler.PNBlockNameChanged:
                    settingsProxy.PNBlockNameChanged += OnVisualitationChangedHandler;
                    break;
                case SettingsProxyHandler.PNBlockNumberChanged:
                    settingsProxy.PNBlockNumberChanged += OnVisualitationChangedHandler;
                    break;
                case SettingsProxyHandler.ProfibusDPDBChanged:
                    settingsProxy.ProfibusDPDBChanged += OnVisualitationChangedHandler;
                    break;
                case SettingsProxyHandler.ProfiNetIODBChanged:
                    settingsProxy.ProfiNetIODBChanged += OnVisualitationChangedHandler;
                    break;
                case SettingsProxyHandler.SendAlarmForDeviceDeactivatedChanged:
                    settingsProxy.SendAlarmForDeviceDeactivatedChanged += OnVisualitationChangedHandler;
                    break;
                case SettingsProxyHandler.SendHMIMessagesChanged:
                    settingsProxy.SendHMIMessagesChanged += OnVisualitationChangedHandler;
                    break;
                case SettingsProxyHandler.UseDiagnosticStatusDBChanged:
                    settingsProxy.UseDiagnosticStatusDBChanged += OnVisualitationChangedHandler;
                    break;
                case SettingsProxyHandler.UserBlockInterfaceArgumentsChanged:
                    settingsProxy.UserBlockInterfaceArgumentsChanged += OnVisualitationChangedHandler;
                    break;
                case SettingsProxyHandler.UserDBBlockNameChanged:
                    settingsProxy.UserDBBlockNameChanged += OnVisualitationChangedHandler;
                    break;
                case SettingsProxyHandler.UserDBBlockNumberChanged:
                    settingsProxy.UserDBBlockNumberChanged += OnVisualitationChangedHandler;
                    break;
                case SettingsProxyHandler.UserFBBlockNameChanged:
                    settingsProxy.UserFBBlockNameChanged += OnVisualitationChangedHandler;
                    break;
                case SettingsProxyHandler.UserFBBlockNumberChanged:
                    settingsProxy.UserFBBlockNumberChanged += OnVisualitationChangedHandler;
                    break;
                case SettingsProxyHandler.NetworkFaultsAsMaintenanceChanged:
                    settingsProxy.NetworkFaultsAsMaintenanceChanged += OnVisualitationChangedHandler;
                    break;
                default:
                    // Only a value outside the declared members lands here, and nothing is
                    // subscribed.
                    throw new NotImplementedException("Implementation Error");
            }
        }
    }
}
