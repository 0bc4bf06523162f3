using System;
using System.ComponentModel;
using System.Linq;
using Siemens.Automation.Basics;
using Siemens.Automation.Basics.DataBinding;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.RSE.AwlCodeGen;
using Siemens.Welrator.Rse.Interfaces.Logic.BusinessLogic;
using Siemens.Welrator.Rse.Interfaces.Logic.Settings;
using Siemens.Welrator.RSE.Interfaces;

namespace Siemens.Welrator.Rse.Logic.DataBinding.Adapters
{
    /// <summary>
    /// Property Adapter for object name (the rse settings settings name). Connects the GUI with SettingsProxy/RseSettings.
    /// </summary>
    internal sealed class SettingsObjectNameAdapter : SettingsPropertyAdapterBase
    {
        #region Fields

        /// <summary>
        /// Represents the PLC instance of this RSE Settings Setting
        /// </summary>
        private IRSECoreObject m_PlcCoreObject;

        #endregion

        #region Public properties

        /// <summary>
        /// is always read only
        /// </summary>
        public override bool ReadOnly
        {
            // The name is shown only; SetValueWithoutCommand ignores input.
            get
            {
                return true;
            }
        }

        /// <summary>
        /// Name of the property.
        /// </summary>
        public override string PropertyName
        {
            get
            {
                // The property name is the full interface name plus ".Name", so it binds to the
                // core attribute name rather than an RSE setting.
                return typeof(ICoreAttributes).FullName + ".Name";
            }
        }

        #endregion

        #region C'tor

        /// <summary>
        /// Constructor for SettingsObjectNameAdapter
        /// </summary>
        /// <param name="plcCoreObject">The CoreObject of the PLC with whose setting this DataBindingAdapter is associated</param>
        /// <param name="container">IPropertyContainer (Usually the <see cref="SettingsCareTaker"/> or <see cref="SettingsDirector"/>).</param>
        /// <param name="serviceProvider">IService provider to create RseMessageAlarmStore.</param>
        internal SettingsObjectNameAdapter(IRSECoreObject plcCoreObject, IPropertyContainer container, IServiceProvider serviceProvider)
            : base(container, serviceProvider)
        {
            // Not checked for null; InternPropertyValue dereferences it on every read.
            m_PlcCoreObject = plcCoreObject;
        }

        #endregion

        #region Public methods

        /// <summary>
        /// Set the value into the RSE settings store
        /// </summary>
        /// <param name="value">The value that shall be set</param>
        public override void SetValueWithoutCommand(object value)
        {
            // nothing to do
        }

        /// <summary>
        /// Returns the value from the RSE settings store
        /// </summary>
        /// <returns>The value from the RSE settings store</returns>
        protected override object InternPropertyValue()
        {
            // The displayed value always comes from the PLC object, never from a stored copy.
            return m_PlcCoreObject.GetRseSettingsName;
        }
        #endregion

        /// <summary>
        /// Type of the property.
        /// </summary>
        public override Type PropertyType
        {
            get
            {
                return typeof(string);
            }
        }

        /// <summary>
        /// TypeConverter from class <see cref="StringConverter"/>
        /// </summary>
        public override TypeConverter TypeConverter
        {
            get
            {
                return new StringConverter();
            }
        }

        /// <summary>
        /// Validate the given value and set the error description into errorInfo.
        /// </summary>
        /// <param name="inputValue">The value that shall be validated</param>
        /// <param name="errorInfo">Contains the errorstates and description if an error occured</param>
        public override bool ValidateValue(object inputValue, Automation.Basics.DataBinding.IErrorInfo errorInfo)
        {
            // A null errorInfo is rejected even though the result is always false.
            if (errorInfo == null)
            {
                throw new ArgumentNullException("errorInfo");
            }

            errorInfo.ErrorDescription = "";
            errorInfo.ErrorState = ErrorState.OK;
            // Reports no error but returns false, so any edit attempt is refused without a
            // message.
            return false;
        }

    }
}
