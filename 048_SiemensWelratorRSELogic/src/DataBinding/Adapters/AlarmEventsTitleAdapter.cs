using System;
using System.ComponentModel;
using System.IO;
using System.Linq;
using Siemens.Automation.Basics;
using Siemens.Automation.Basics.DataBinding;
using Siemens.Welrator.Rse.Interfaces.Logic;
using Siemens.Welrator.Rse.Interfaces.Logic.BusinessLogic;
using Siemens.Welrator.Rse.Interfaces.Logic.Enums;

namespace Siemens.Welrator.Rse.Logic.DataBinding.Adapters
{
    /// <summary>
    /// This adapter is used for displaying the error class description AlarmEventClassText.
    /// </summary>
    public class AlarmEventsTitleAdapter : MessageTypePropertyAdapterBase
    {
        #region private variables
        /// <summary>
        /// Contains the MultiLanguageString that shall be displayed including resources
        /// Backing field for EventClassMultiLangString
        /// </summary>
        private MultiLanguageString m_EventClassMultiLanguageString;

        /// <summary>
        /// Gets the Multilanguage string
        /// </summary>
        private MultiLanguageString EventClassMultiLanguageString
        {
            get
            {
                // Built once on first read and then reused, so the resource id is fixed after
                // construction.
                if (this.m_EventClassMultiLanguageString == null)
                {
                    // Resources come from the file name of this adapter's own assembly.
                    this.m_EventClassMultiLanguageString = new MultiLanguageString(this.m_ResourceId, Path.GetFileNameWithoutExtension(typeof(AlarmEventsTitleAdapter).Assembly.CodeBase),
                                            __res.General.ResourceManager.BaseName);
                }
                return m_EventClassMultiLanguageString;
            }
        }

        #endregion

        #region private constants

        /// <summary>
        /// Contains the ResourceId
        /// </summary>
        private string m_ResourceId;

        #endregion

        #region c'tor

        /// <summary>
        /// This adapter is used for displaying the alarm class description
        /// </summary>
        /// <param name="resourceId">This id that will be used for the resources</param>
        /// <param name="alarmTemplate">To access the properties from the rseSettingsStore template</param>
        /// <param name="settingsProxy">The settings proxy object encapsulating the underlying CPU</param>
        /// <param name="container">IPropertyContainer (Usually the <see cref="SettingsCareTaker"/>).</param>
        /// <param name="serviceProvider">The RSE service provider which is used to make the alarm template proxy settings name evtalinble.</param>
        internal AlarmEventsTitleAdapter(string resourceId, IAlarmDataTemplate alarmTemplate, IRseSettingsProxy settingsProxy, IPropertyContainer container, IServiceProvider serviceProvider)
            : base(alarmTemplate, settingsProxy, container, serviceProvider)
        {
            // Not checked; a null id only shows up when the string is first built.
            this.m_ResourceId = resourceId;
        }
        #endregion

        #region Public properties

        /// <summary>
        /// Returns the property name
        /// </summary>
        public override string PropertyName
        {
            get
            {
                // The name differs from the class name; the view binds to "EventClass".
                return "EventClass";
            }
        }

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
        #endregion

        #region Public methods

        /// <summary>
        /// Called from the base class, is responsible for actually setting the value in the settings object.
        /// Not used because this adapter is read only.
        /// </summary>
        /// <param name="value">The value that shall be set</param>
        public override void SetValueWithoutCommand(object value)
        {
            // read only
        }

        /// <summary>
        /// Called from the base class, is responsible for ErrorTextAdapterStore.PropertyValue
        /// </summary>
        /// <returns>The value from the settings object</returns>
        protected override object InternPropertyValue()
        {
            // Returns the MultiLanguageString object rather than a plain string, even though
            // PropertyType reports string.
            return this.EventClassMultiLanguageString;
        }

        /// <summary>
        /// Type converter from class <see cref="StringConverter"/>
        /// </summary>
        public override TypeConverter TypeConverter
        {
            get
            {
                return new StringConverter();
            }
        }
        #endregion

        #region public methods

        /// <summary>
        /// Overrides the <code>ReadOnly</code>-attribute of the <code>AlarmDataTypeTextAdapter</code> class in order to enable/disable the cell.
        /// </summary>
        /// <remarks>'<code>!Enable</code>' is not sufficient because we want to set only the <i>displayed</i> cell in each case to readonly. If the
        /// switch is in inactive state, then automatically the 'default' cell will get read-only attribute, and the 'SendHMIMessage' is enabled, 
        /// otherwise the default cell will be enabled, and the HMI cell will be disabled - here the property must be set to read only.</remarks>
        public override bool ReadOnly
        {
            get
            {
                // Read-only follows Enable, which is false whenever SendHMIMessages is off.
                return !this.Enable;
            }
        }

        /// <summary>
        /// Validate the given value and set the error description into errorInfo.
        /// </summary>
        /// <param name="inputValue">The value that shall be validated</param>
        /// <param name="errorInfo">Contains the errorstates and description if an error occured</param>
        public override bool ValidateValue(object inputValue, IErrorInfo errorInfo)
        {
            // Always accepts, since edits are ignored by SetValueWithoutCommand.
            return true;
        }
        #endregion
    }
}
