using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using Siemens.Automation.Basics;
using Siemens.Automation.Basics.DataBinding;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.Basics.Basics.Actions;
using Siemens.Welrator.HwConfiguration.Basics.Utilities;
using Siemens.Welrator.HwConfiguration.PNFunctions.Common;
using Siemens.Welrator.HwConfiguration.PNFunctions.IntegratedSharedDevice.Helpers;
using Siemens.Welrator.HwConfiguration.PNFunctions.IntegratedSharedDevice.Helpers.PropertyAdapters;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.IODevice.SharedDevice.PISD.Adapter
{
    /// <summary>
    /// Provides the interface between the property browser and the model specific key attribute of the device item.
    /// </summary>
    /// <seealso cref="Siemens.Welrator.HwConfiguration.Basics.Basics.Actions.PropertyAdapterBase" />
    /// <seealso cref="Siemens.Automation.Basics.DataBinding.IPropertyValidateValue" />
    [EnableShared]
    internal sealed class IntegratedSharedAccessThinPropertyAdapter : PropertyAdapterBase, IPropertyValidateValue
    {
        /// <summary>
        /// The property adapter get handler
        /// </summary>
        private readonly GetPropertyCallback m_GetHandler;

        /// <summary>
        /// The property adapter set handler
        /// </summary>
        private readonly SetPropertyCallback m_SetHandler;

        /// <summary>
        /// The property validate value callback
        /// </summary>
        private ValidateValueCallback m_ValidateValueCallback;

        /// <summary>
        /// This event is raised when property value is changed
        /// </summary>
        private EventHandler<Automation.Basics.DataBinding.PropertyAdapterUpdateEventArgs> m_PropertyChanged;
        private readonly DeviceItemType m_ActualObjectType;
        private readonly ICoreObject m_ActualObject;
        private readonly ISharedDeviceEventStrategy m_EventStrategy;
        /// <summary>
        /// The submodules are captured once, at construction. Event subscription, unsubscription
        /// and the enabled check all use this snapshot.
        /// </summary>
        private readonly IEnumerable<ICoreObject> m_Submodules;
        private TypeConverter m_IntegratedSharedDeviceTypeConverter;

        /// <summary>
        /// Gets the extended name of the property adapter.
        /// </summary>
        /// <value>
        /// The extended name of the property.
        /// </value>
        public string PropertyExtendedName { get; private set; }

        /// <summary>
        /// Event that is raised when the property changes (added for compatibility reasons)
        /// </summary>
        public override event EventHandler<Automation.Basics.DataBinding.PropertyAdapterUpdateEventArgs> PropertyChanged
        {
            add
            {
                // Config-object events are subscribed only when the first handler is added. The
                // device item and each submodule are watched for link changes and for
                // SharedIoAssignment changes, because either can change the shown assignment.
                if (m_PropertyChanged == null)
                {
                    var configObjectPropertyChanged = (IConfigObject)m_EventStrategy.Facade.GetConfigObject(m_ActualObject);
                        configObjectPropertyChanged.Events.LinkCreated += Submodule_LinkChanged;
                        configObjectPropertyChanged.Events.LinkDeleted += Submodule_LinkChanged;
                        configObjectPropertyChanged.Events.RegisterAttributeChanged("SharedIoAssignment", Submodule_AttributeChanged);
                        if (m_Submodules != null)
                        {
                            foreach (var submod in m_Submodules)
                            {
                                var submodulePropertyChanged = (IConfigObject)m_EventStrategy.Facade.GetConfigObject(submod);
                                    submodulePropertyChanged.Events.LinkCreated += Submodule_LinkChanged;
                                    submodulePropertyChanged.Events.LinkDeleted += Submodule_LinkChanged;
                                    submodulePropertyChanged.Events.RegisterAttributeChanged("SharedIoAssignment", Submodule_AttributeChanged);
                            }
                        }
                    }                    
                m_PropertyChanged += value;
            }
            remove
            {
                m_PropertyChanged -= value;
                // Unsubscription runs when the last handler is removed and mirrors the add path
                // over the same snapshot. It also runs when a remove is called while no handler is
                // attached.
                if (m_PropertyChanged == null)
                {
                    var configObjectPropertyChanged = (IConfigObject)m_EventStrategy.Facade.GetConfigObject(m_ActualObject);
                        configObjectPropertyChanged.Events.LinkCreated -= Submodule_LinkChanged;
                        configObjectPropertyChanged.Events.LinkDeleted -= Submodule_LinkChanged;
                        configObjectPropertyChanged.Events.UnregisterAttributeChanged("SharedIoAssignment", Submodule_AttributeChanged);
                        if (m_Submodules != null)
                        {
                            foreach (var submod in m_Submodules)
                            {
                                var submodulePropertyChanged = (IConfigObject)m_EventStrategy.Facade.GetConfigObject(submod);
                                    submodulePropertyChanged.Events.LinkCreated -= Submodule_LinkChanged;
                                    submodulePropertyChanged.Events.LinkDeleted -= Submodule_LinkChanged;
                                    submodulePropertyChanged.Events.UnregisterAttributeChanged("SharedIoAssignment", Submodule_AttributeChanged);
                            }
                        }
                }
            }
        }

        /// <summary>
        /// Event handler for Property Area Changes
        /// </summary>
        /// <param name="sender">Object for which the attribute changed</param>
        /// <param name="e">Event argument containing the attribute name</param>
        /// <exception cref="System.ArgumentNullException">
        /// sender
        /// or
        /// e
        /// </exception>
        private void Submodule_AttributeChanged(object sender, ConfigObjectEventArgs e)
        {
            if (sender == null)
            {
                throw new ArgumentNullException(nameof(sender));
            }

            if (e == null)
            {
                throw new ArgumentNullException(nameof(e));
            }

            // Only ObjectChangedEventArgs carry an attribute name. Other argument types are
            // ignored, and only SharedIoAssignment changes trigger a refresh.
            var eventArgsForChanges = e as ObjectChangedEventArgs;
            if (eventArgsForChanges != null)
            {
                if (eventArgsForChanges.Attribute == "SharedIoAssignment")
                {
                    // Visual properties are refreshed as well, so the grid redraws the changed
                    // assignment.
                    this.Refresh(Automation.Basics.DataBinding.PropertyChangedReason.General, true);
                }
            }
        }

        /// <summary>
        /// Event handler for link changes
        /// </summary>
        /// <param name="sender">Object for which the link changed</param>
        /// <param name="e">Event argument containing the link name</param>
        /// <exception cref="System.ArgumentNullException">
        /// sender
        /// or
        /// e
        /// </exception>
        private void Submodule_LinkChanged(object sender, ConfigObjectEventArgs e)
        {
            if (sender == null)
            {
                throw new ArgumentNullException(nameof(sender));
            }

            if (e == null)
            {
                throw new ArgumentNullException(nameof(e));
            }

            // A link change triggers a refresh only when the helper classifies it as an access
            // change.
            if (SharedDevicePropertyAdapterHelper.IsAccessChanged(e))
            {
                Refresh(Automation.Basics.DataBinding.PropertyChangedReason.General, true);
            }
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="IntegratedSharedAccessThinPropertyAdapter"/> class.
        /// </summary>
        /// <param name="owner">Owner of the property browser</param>
        /// <param name="actualObject">The actual object.</param>
        /// <param name="eventStrategy">Strategy which handles property adapter events</param>
        /// <exception cref="System.ArgumentNullException">eventStrategy</exception>
        public IntegratedSharedAccessThinPropertyAdapter(object owner, ICoreObject actualObject, ISharedDeviceEventStrategy eventStrategy)
            : base(owner, actualObject)
        {
            // actualObject is not null-checked. Its Id is dereferenced below for the extended
            // name, so a null object fails in this constructor.
            this.m_ActualObject = actualObject;
            this.m_EventStrategy = eventStrategy ?? throw new ArgumentNullException(nameof(eventStrategy));
            this.m_ActualObjectType = DeviceItemType.Get(actualObject);
            this.m_Submodules = PnNavigationUtility.GetSubmodules(actualObject, false);

            this.m_GetHandler = SharedDevicePropertyAdapterHelper.GetHandlerSharedIoAssignment;
            this.m_SetHandler = SharedDevicePropertyAdapterHelper.SetHandlerSharedIoAssignment;

            PropertyName = "SharedIoAssignmentAdapter";
            // The object Id prefix makes the extended name unique per device item, while
            // PropertyName stays the same for all of them.
            PropertyExtendedName = $"{actualObject.Id}SharedIoAssignmentAdapter";
            PropertyType = typeof(ObjectId);
            this.DescriptionProvider = SharedDevicePropertyAdapterHelper.SharedAccessDescriptionProvider;

            this.NamedValues = GetNamedValues();
            // base.TypeConverter is read explicitly to get the base class converter for wrapping.
            // The override on this class would return the field being assigned here, which is
            // still null.
            this.m_IntegratedSharedDeviceTypeConverter = SharedDevicePropertyAdapterHelper.GetIntegratedSharedAccessTypeConverter(base.TypeConverter);
        }

        /// <summary>
        /// Gets or sets the type converter of the property.
        /// </summary>
        /// <value>
        /// The type converter.
        /// </value>
        public override TypeConverter TypeConverter
        {
            // Assigning a converter replaces the wrapper, so "---" is no longer mapped to
            // ObjectId.Null unless the new converter does it.
            get { return this.m_IntegratedSharedDeviceTypeConverter; } 
            set { this.m_IntegratedSharedDeviceTypeConverter = value; }
        }

        /// <summary>
        /// Gets the named values.
        /// </summary>
        /// <returns></returns>
        private List<NamedValue> GetNamedValues()
        {
            return m_EventStrategy.PossibleValues;
        }

        /// <summary>
        /// Invokes the validate value.
        /// </summary>
        /// <param name="inputValue">The input value.</param>
        /// <param name="typeContext">The type context.</param>
        /// <param name="cultureInfo">The culture information.</param>
        /// <param name="errorInfo">The error information.</param>
        /// <returns></returns>
        private bool InvokeValidateValue(object inputValue, ITypeDescriptorContext typeContext, CultureInfo cultureInfo, IErrorInfo errorInfo)
        {
            // Text input is replaced by the Value of the first named value that equals it.
            // Non-text input, or text with no match, is passed on unchanged.
            inputValue = GetInputValueFromNamedValues(inputValue);

            if (m_ValidateValueCallback != null)
            {
                // Each delegate in the chain is called separately, so the first callback that
                // returns false stops validation. Invoking the multicast delegate directly would
                // return only the last callback's result.
                foreach (var callback in m_ValidateValueCallback.GetInvocationList())
                {
                    var validationCallback = callback as ValidateValueCallback;

                    if (validationCallback != null)
                    {
                        if (validationCallback(inputValue, typeContext, cultureInfo, errorInfo) == false)
                        {
                            return false;
                        }
                    }
                }
            }

            return true;
        }

        private object GetInputValueFromNamedValues(object inputValue)
        {
            var namedValues = NamedValues;
            if (namedValues != null)
            {
                if (inputValue is MultiLanguageString || inputValue is string)
                {
                    foreach (var namedValue in namedValues)
                    {
                        if (namedValue.Equals(inputValue))
                        {
                            inputValue = namedValue.Value;
                            break;
                        }
                    }
                }
            }

            return inputValue;
        }

        /// <summary>
        /// Refresh NamedValues and raise PropertyChanged event 
        /// </summary>
        private void RefreshAssignedControllerSettings()
        {
            // The possible values are reread from the strategy before a full refresh, because the
            // device-level events routed here can change them.
            this.NamedValues = this.m_EventStrategy.PossibleValues;
            Refresh(Automation.Basics.DataBinding.PropertyChangedReason.All, true);
        }

        /// <summary>
        /// Refreshes the enabled state.
        /// </summary>
        private bool IsEnabled()
        {
            // All three conditions must hold: assignment is enabled for this item, the base flag
            // is set, and the module is not disabled. Setting Enable to true therefore does not by
            // itself enable the property.
            return IsSharedIoAssignmentEnabled() && base.Enable && !SharedDeviceUtility.IsModuleDisabled(CoreObject, m_EventStrategy.Facade, m_Submodules);
        }

        private bool IsSharedIoAssignmentEnabled()
        {
            var enabled = true;
            // Only modules are checked here. Any other device item type counts as enabled.
            if (m_ActualObjectType.Module)
            {
                // If the module's own attribute cannot be read, the module counts as enabled when
                // at least one non-interface submodule reports the flag as true. With no such
                // submodules, the result is false.
                if (CoreAttributeAccess.GetAttribute<bool>(CoreObject, "IsSharedIoAssignmentEnabled", "Siemens.Welrator.HwConfiguration.Model.IPersistentExpandoData", out enabled, true, true) != CoreAttributeAccess.AccessCode.Success)
                {
                    enabled = m_Submodules.Where(submodule => !DeviceItemType.IsInterfaceSubmodule(submodule)).Any(submodule =>
                    {
                        bool isEnabled;
                        CoreAttributeAccess.GetAttribute<bool>(submodule, "IsSharedIoAssignmentEnabled", "Siemens.Welrator.HwConfiguration.Model.IPersistentExpandoData", out isEnabled, true, true);
                        return isEnabled;
                    });
                }
            }
            return enabled;
        }

        /// <summary>
        /// Gets or sets the validation value callback of the property (used by property validation service).
        /// </summary>
        /// <value>
        /// The property validation value callback.
        /// </value>
        public ValidateValueCallback PropertyValidationValidateValue
        {
            get { return m_ValidateValueCallback; }
            set
            {
                m_ValidateValueCallback = value;
                // The adapter acts as its own validation service only while a callback is set.
                // Clearing the callback also removes the service.
                if (value != null)
                {
                    PropertyValidateValueService = this;
                }
                else
                {
                    PropertyValidateValueService = null;
                }
            }
        }

        /// <summary>
        /// Gets or sets the property validation is valid.
        /// </summary>
        /// <value>
        /// The property validation is valid callback.
        /// </value>
        public IsValidCallback PropertyValidationIsValid { get; set; }

        /// <summary>
        /// Common LinkChanged callback for the I/O device (to be used by the submodule adapters)
        /// </summary>
        /// <param name="sender">The event sender</param>
        /// <param name="e">Event arguments</param>
        public void IODevice_LinkChanged(object sender, ConfigObjectEventArgs e)
        {
            // The helper decides whether the device-level event is relevant. Only then are the
            // possible values reread and a full refresh raised.
            if (SharedDevicePropertyAdapterHelper.IODevice_LinkChanged(sender, e))
            {
                RefreshAssignedControllerSettings();
            }
        }

        /// <summary>
        /// Common assigned controller changed callback for the I/O device (to be used by the submodule adapters)
        /// </summary>
        /// <param name="sender">The event sender</param>
        /// <param name="e">Event arguments</param>
        public void AssignedController_ObjectChanged(object sender, ConfigObjectEventArgs e)
        {
            if (SharedDevicePropertyAdapterHelper.AssignedController_ObjectChanged(sender, e))
            {
                RefreshAssignedControllerSettings();
            }
        }

        /// <summary>
        /// Common device item attribute changed callback for the I/O device (to be used by the submodule adapters)
        /// </summary>
        /// <param name="sender">The event sender</param>
        /// <param name="e">Event arguments</param>
        public void IODevice_AttributeChanged(object sender, ConfigObjectEventArgs e)
        {
            if (SharedDevicePropertyAdapterHelper.IODevice_AttributeChanged(sender, e))
            {
                RefreshAssignedControllerSettings();
            }
        }

        /// <summary>
        /// Gets or sets the property value - see the 'PropertyInfo' documentation.
        /// </summary>
        /// <value>
        /// The property value.
        /// </value>
        public override object PropertyValue
        {
            get
            {
                if (m_GetHandler != null)
                {
                    var currentValue = m_GetHandler(this);
                    // A null value means "not assigned". The list entry equal to a NamedValue with
                    // an empty name and a null value is returned if there is one. Otherwise, while
                    // enabled, an "unknown" entry with ObjectId.Null is returned. When disabled or
                    // without named values, null is returned. The getter can therefore return a
                    // NamedValue rather than an ObjectId.
                    if (currentValue == null)
                    {
                        if (NamedValues != null)
                        {
                            var valueNotAssigned = new NamedValue("", null);
                            var indexOfValueNotAssigned = NamedValues.IndexOf(valueNotAssigned);
                            if (indexOfValueNotAssigned != -1)
                            {
                                currentValue = NamedValues[indexOfValueNotAssigned];
                            }
                            else if (Enable)
                            {
                                currentValue = new NamedValue(SharedDevicePropertyAdapterHelper.AccessUnknown, ObjectId.Null);
                            }
                        }
                    }
                    return currentValue;
                }
                return null;
            }
            set
            {
                base.PropertyValue = value;
            }
        }

        /// <summary>
        /// Sets the property value, but doesn't create any command for the command manager.
        /// </summary>
        /// <value>
        /// The value to set.
        /// </value>
        public override void SetValueWithoutCommand(object value)
        {
            if (m_SetHandler != null)
            {
                // The owning view controller stops handling object-changed and link-changed events
                // while the handler writes, so it does not react to this adapter's own change.
                // Both flags are set back to true afterward whatever they were before, and they
                // are not restored if the handler throws.
                var propertyViewController = this.PropertyOwner as PropertyViewControllerBase;
                if (propertyViewController != null)
                {
                    propertyViewController.HandleObjectChangedEvent = false;
                    propertyViewController.HandleLinkChangedEvent = false;
                }

                this.m_SetHandler(this, value);

                if (propertyViewController != null)
                {
                    propertyViewController.HandleObjectChangedEvent = true;
                    propertyViewController.HandleLinkChangedEvent = true;
                }
            }
        }

        /// <summary>
        /// Gets the services that the property adapter serves (and validates the property value if a property validation service is available).
        /// </summary>
        /// <param name="serviceType"></param>
        /// <returns>
        /// The service for the type respectively a null reference if no service exists.
        /// </returns>
        public override object GetService(Type serviceType)
        {
            // Validation is served by this adapter, and every other service comes from the base
            // class.
            if (serviceType == typeof(IPropertyValidateValue))
            {
                return this;
            }
            return base.GetService(serviceType);
        }

        /// <summary>
        /// Called when [property changed].
        /// </summary>
        /// <param name="eventArgs">The <see cref="Siemens.Automation.Basics.DataBinding.PropertyAdapterUpdateEventArgs"/> instance containing the event data.</param>
        protected override void OnPropertyChanged( Automation.Basics.DataBinding.PropertyAdapterUpdateEventArgs eventArgs)
        {
            EventHandler<Automation.Basics.DataBinding.PropertyAdapterUpdateEventArgs> eventHandler = m_PropertyChanged;
            if (eventHandler != null) eventHandler(this, eventArgs);
        }

        /// <summary>
        /// Gets or sets a value indicating whether the property is enabled in the 'PropertyGrid' control.
        /// </summary>
        /// <value>
        /// true if the property is enabled in the 'PropertyGrid' control; otherwise, false.
        /// </value>
        /// <remarks>
        /// For enabling/disabling the adapter better use the 'Enable' property of the 'PropertyViewController'.
        /// </remarks>
        public override bool Enable
        {
            // The getter is computed by IsEnabled, while the setter only stores the base flag,
            // which is one of its three conditions.
            get { return IsEnabled(); }
            set
            {
                base.Enable = value;
            }
        }

        /// <summary>
        /// Validates the value.
        /// </summary>
        /// <param name="inputValue">The input value.</param>
        /// <param name="typeContext">The type context.</param>
        /// <param name="cultureInfo">The culture information.</param>
        /// <param name="errorInfo">The error information.</param>
        /// <returns>
        /// False, if validation fails. Otherwise, true.
        /// </returns>
        public bool ValidateValue(object inputValue, ITypeDescriptorContext typeContext, CultureInfo cultureInfo, IErrorInfo errorInfo)
        {
            if (errorInfo != null)
            {
                errorInfo.ErrorDescription = "";
                errorInfo.ErrorState = ErrorState.Undefined;
            }

            // Without a callback every value is valid. The error info is reset first in both
            // cases, and callbacks may set it again.
            return m_ValidateValueCallback == null || InvokeValidateValue(inputValue, typeContext, cultureInfo, errorInfo);
        }
    }
}
