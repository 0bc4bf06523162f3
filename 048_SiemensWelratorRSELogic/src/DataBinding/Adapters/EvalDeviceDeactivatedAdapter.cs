using System;
using System.ComponentModel;
using System.IO;
using Siemens.Automation.Basics;
using Siemens.Automation.Basics.DataBinding;
using Siemens.Welrator.Rse.Interfaces.Logic.BusinessLogic;
using Siemens.Welrator.Rse.Logic.DataBinding.TypeConverters;
using Siemens.Welrator.Rse.Logic.Services;

namespace Siemens.Welrator.Rse.Logic.DataBinding.Adapters
{
    /// <summary>
    /// Property Adapter for EvalDeviceDeactivated. Connects the GUI with SettingsProxy/RseSettings.
    /// </summary>
    public class EvalDeviceDeactivatedAdapter : SettingsPropertyAdapterBase
    {
        #region c'tor
        /// <summary>
        /// Constructor for EvalDeviceDeactivatedAdapter
        /// </summary>
        /// <param name="container">IPropertyContainer (Usually the <see cref="SettingsCareTaker"/>).</param>
        /// <param name="serviceProvider">The RSE service provider which is used to construct the message data.</param>
        internal EvalDeviceDeactivatedAdapter(IPropertyContainer container, IServiceProvider serviceProvider)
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
                return "EvalDeviceDeactivated";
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
        /// Called from the base class, sets the value in the settings object. The switch for sending
        /// alarms of deactivated devices follows the new value.
        /// </summary>
        /// <param name="value">The value that shall be set</param>
        public override void SetValueWithoutCommand(object value)
        {
            // Set into SettingsProxy
            SettingsProxy.EvalDeviceDeactivated = (bool)value;
            // Turning evaluation on or off sets the send switch to the same value, so sending
            // never stays on while evaluation is off; a separately chosen send value is
            // overwritten on every change.
            SettingsProxy.SendAlarmForDeviceDeactivated = (bool)value;
        }

        /// <summary>
        /// Called from the base class, returns the value of the settings object.
        /// </summary>
        /// <returns>The value from the CpuSetting object</returns>
        protected override object InternPropertyValue()
        {
            return SettingsProxy.EvalDeviceDeactivated;
        }

        /// <summary>
        /// TypeConverter from class <see cref="RSEBooleanConverter"/>
        /// </summary>
        public override TypeConverter TypeConverter
        {
            get
            {
                return new RSEBooleanConverter();
            }
        }

        /// <summary>
        /// Returns the description of an command, is done on every value change
        /// </summary>
        protected override MultiLanguageString GetUndoDescription()
        {
            // The resource key differs in spelling from the property name and must match the
            // resource file as written.
            return new MultiLanguageString("UndoDesciption_EvaluteDeviceDeactivated", Path.GetFileNameWithoutExtension(typeof(RseBusinessLogic).Assembly.CodeBase),
                                            __res.General.ResourceManager.BaseName);
        }

        /// <summary>
        /// Validate the given value and set the error description into errorInfo.
        /// </summary>
        /// <param name="inputValue">The value that shall be validated</param>
        /// <param name="errorInfo">Contains the errorstates and description if an error occured</param>
        public override bool ValidateValue(object inputValue, Automation.Basics.DataBinding.IErrorInfo errorInfo)
        {
            // Non-convertible input is rejected before the bool cast in SetValueWithoutCommand.
            return ValidateInputTypeIsConvertable(inputValue, TypeConverter, errorInfo);
        }
        #endregion

        #region registrations

        /// <summary>
        /// Registers the events to update the state of the current property.
        /// </summary>
        protected override void RegisterEvents()
        {
            base.RegisterEvents();
            // Only EvalDeviceDeactivatedChanged is observed; the send-switch adapter observes its
            // own event.
            RegisterEvents(PropertyAdapterBase.SettingsProxyHandler.EvalDeviceDeactivatedChanged);
        }

        /// <summary>
        /// Deregisters the events that have been part of the RSE setup.
        /// </summary>
        protected override void UnregisterEvents()
        {
            base.UnregisterEvents();
            // Counterpart of the registration above.
            UnregisterEvents(PropertyAdapterBase.SettingsProxyHandler.EvalDeviceDeactivatedChanged);
        }
        #endregion
    }
}
