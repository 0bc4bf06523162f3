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
    /// This adapter is used for displaying the error class.
    /// </summary>
    public class CpuInStopTitleAdapter : PropertyAdapterBase
    {
        #region private variables
        /// <summary>
        /// Contains the MultiLanguageString that shall be displayed including resources
        /// Backing field for ErrorClassMultiLangString
        /// </summary>
        private MultiLanguageString m_ErrorClassMultiLanguageString;

        /// <summary>
        /// Gets the Multilanguage string
        /// </summary>
        private MultiLanguageString ErrorClassMultiLanguageString
        {
            get
            {
                // Built once on first read and then reused.
                if (this.m_ErrorClassMultiLanguageString == null)
                {
                    // Resources come from the file name of this adapter's own assembly.
                    this.m_ErrorClassMultiLanguageString = new MultiLanguageString(this.m_ResourceId, Path.GetFileNameWithoutExtension(typeof(CpuInStopTitleAdapter).Assembly.CodeBase),
                                            __res.General.ResourceManager.BaseName);
                }
                return m_ErrorClassMultiLanguageString;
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
        /// <param name="container">IPropertyContainer (Usually the <see cref="SettingsCareTaker"/>).</param>
        /// <param name="serviceProvider">The RSE service provider which is used to make the alarm template proxy settings name evtalinble.</param>
        internal CpuInStopTitleAdapter(string resourceId, IPropertyContainer container, IServiceProvider serviceProvider)
            : base(container, serviceProvider)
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
                // The view binds to "ErrorClass", not to the class name.
                return "ErrorClass";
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
            // Returns the MultiLanguageString object though PropertyType reports string.
            return this.ErrorClassMultiLanguageString;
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
        /// Overrides the <code>ReadOnly</code>-attribute of the <code>ErrorTextAdapter</code> class in order to enable/disable the cell.
        /// </summary>
        /// <remarks>'<code>!Enable</code>' is not sufficient because we want to set only the <i>displayed</i> cell in each case to readonly. If the
        /// switch is in inactive state, then automatically the 'default' cell will get read-only attribute, and the 'SendHMIMessage' is enabled, 
        /// otherwise the default cell will be enabled, and the HMI cell will be disabled - here the property must be set to read only.</remarks>
        public override bool ReadOnly
        {
            get
            {
                // Read-only whenever the base Enable is false.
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
            // Always accepts, since edits are ignored.
            return true;
        }

        /// <summary>
        /// Registers nothing, so the title never refreshes on settings or online changes.
        /// </summary>
        protected override void RegisterEvents()
        {
            
        }

        /// <summary>
        /// Deregister the events that have been part of the setup
        /// </summary>
        protected override void UnregisterEvents()
        {
            
        }
        #endregion
    }
}
