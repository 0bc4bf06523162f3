using System;
using System.ComponentModel;
using System.IO;
using System.Linq;
using Siemens.Automation.Basics;
using Siemens.Automation.Basics.DataBinding;
using Siemens.Automation.RSE.AwlCodeGen;
using Siemens.Welrator.Rse.Interfaces.Logic.BusinessLogic;
using Siemens.Welrator.Rse.Logic.DataBinding.TypeConverters;
using Siemens.Welrator.Rse.Logic.Services;

namespace Siemens.Welrator.Rse.Logic.DataBinding.Adapters
{
    /// <summary>
    /// Property Adapter for SendAlarmForDeviceDeactivated. Connects the GUI with SettingsProxy/RseSettings.
    /// </summary>
    public class SendAlarmDeviceDeactivatedAdapter : SettingsPropertyAdapterBase
    {
        #region c'tor
        /// <summary>
        /// Constructor for SendAlarmDeviceDeactivatedAdapter
        /// </summary>
        /// <param name="container">IPropertyContainer (Usually the <see cref="SettingsCareTaker"/>).</param>
        /// <param name="serviceProvider">The RSE service provider which is used to construct the message data.</param>
        internal SendAlarmDeviceDeactivatedAdapter(IPropertyContainer container, IServiceProvider serviceProvider)
            : base(container, serviceProvider)
        {
            // no op
        }
        #endregion c'tor      

        #region Public properties

        /// <summary>
        /// Name of the property.
        /// </summary>
        public override string PropertyName
        {
            get
            {
                // Must match the property name the view binds to.
                return "SendAlarmDeviceDeactivated";
            }
        }

        /// <summary>
        /// Type of the property.
        /// </summary>
        public override Type PropertyType
        {
            get
            {
                return typeof(bool);
            }
        }
        #endregion

        #region Public methods

        /// <summary>
        ///  Called from the base class, is responsible for actually setting the value in the settings
        /// object
        /// </summary>
        /// <param name="value">The value that shall be set</param>
        public override void SetValueWithoutCommand(object value)
        {
            // Set into SettingsProxy
            SettingsProxy.SendAlarmForDeviceDeactivated = (bool)value;
        }

        /// <summary>
        /// Called from the base class, is responsible for ToolkitAlarmStore.PropertyValue
        /// </summary>
        /// <returns>The value from the CpuSetting object</returns>
        protected override object InternPropertyValue()
        {
            // Reads the same proxy field that EvalDeviceDeactivatedAdapter also writes.
            return SettingsProxy.SendAlarmForDeviceDeactivated;
        }

        /// <summary>
        /// TypeConverter from class <see cref="BoolConverter"/>
        /// </summary>
        public override TypeConverter TypeConverter
        {
            get
            {
                return new RSEBooleanConverter();
            }
        }

        /// <summary>
        /// Overrides <see cref="GetUndoDescription"/>
        /// Returns the description of an command, is done on every value change
        /// </summary>
        protected override MultiLanguageString GetUndoDescription()
        {
            return new MultiLanguageString("UndoDesciption_SendAlarmDeviceDeactivated", Path.GetFileNameWithoutExtension(typeof(RseBusinessLogic).Assembly.CodeBase),
                                            __res.General.ResourceManager.BaseName);
        }
        #endregion

        #region Properties
        /// <summary>
        /// Enables/Disables RSE Settings when evaluate device deactivated alarms and new diagnostics architecture is configured
        /// </summary>
        public override bool Enable
        {
            get
            {
                // The switch can only be edited while EvalDeviceDeactivated is true, on top of the
                // base enable rules.
                return base.Enable && SettingsProxy.EvalDeviceDeactivated;
            }
        }
        #endregion

        #region public methods

        /// <summary>
        /// Validate the given value and set the error description into errorInfo.
        /// </summary>
        /// <param name="inputValue">The value that shall be validated</param>
        /// <param name="errorInfo">Contains the errorstates and description if an error occured</param>
        public override bool ValidateValue(object inputValue, Automation.Basics.DataBinding.IErrorInfo errorInfo)
        {
            // Rejects input the RSE boolean converter cannot convert, before the bool cast in
            // SetValueWithoutCommand runs.
            return ValidateInputTypeIsConvertable(inputValue, TypeConverter, errorInfo);
        }
        #endregion

        #region registrations

        /// <summary>
        /// Registers the events to update the state of the current property "Enable".
        /// </summary>
        protected override void RegisterEvents()
        {
            // The base registrations are kept; the settings-specific ones are added after them.
            base.RegisterEvents();

            // register for use case where new diagnostics architecture is disabled, but the
            // associated switch "EvalDeviceDeactivated" is set
            RegisterEvents(PropertyAdapterBase.SettingsProxyHandler.SendAlarmForDeviceDeactivatedChanged);
            // A change of EvalDeviceDeactivated only refreshes the visualization, so Enable is
            // re-read without the value being reloaded.
            RegisterEventsOnVisualitation(PropertyAdapterBase.SettingsProxyHandler.EvalDeviceDeactivatedChanged);
        }

        /// <summary>
        /// Deregisters the events that have been part of the RSE setup.
        /// </summary>
        protected override void UnregisterEvents()
        {
            // Must mirror RegisterEvents exactly, otherwise handlers stay attached to the proxy.
            base.UnregisterEvents();
            UnregisterEvents(PropertyAdapterBase.SettingsProxyHandler.SendAlarmForDeviceDeactivatedChanged);
            UnregisterEventsOnVisualitation(PropertyAdapterBase.SettingsProxyHandler.EvalDeviceDeactivatedChanged);
        }
        #endregion
    }
}
