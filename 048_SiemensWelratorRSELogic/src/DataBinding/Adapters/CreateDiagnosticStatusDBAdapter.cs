using System;

using Siemens.Automation.Basics;
using Siemens.Automation.Basics.DataBinding;

using Siemens.Welrator.Rse.Interfaces.Logic.Services;
using Siemens.Welrator.Rse.Logic.DataBinding.TypeConverters;
using Siemens.Welrator.Rse.Logic.Services;

namespace Siemens.Welrator.Rse.Logic.DataBinding.Adapters
{
    /// <summary>
    /// This adapter is provided to enable connectivity between the user interface and the UseDiagnosticStatusDB
    /// property in the RSE core object. 
    /// </summary>
    public class CreateDiagnosticStatusDBAdapter : SettingsPropertyAdapterBase
    {
        #region Members

        private IMessageTypeInformationProvider m_MessageTypeInformationProvider;

        #endregion Members

        #region Constructor
        /// <summary>
        /// Constructs a new instance of <see cref="CreateDiagnosticStatusDBAdapter"/>.
        /// </summary>      
        /// <param name="container">The PropertyContainer in which this adapter will be connected</param>
        /// <param name="serviceProvider">
        /// A service provider.
        /// </param>
        internal CreateDiagnosticStatusDBAdapter(IPropertyContainer container, IServiceProvider serviceProvider)
            : base(container, serviceProvider)            
        {
            // Init MessageTypeInformationProvider
            m_MessageTypeInformationProvider = new MessageTypeInformationProvider();
            // The provider is initialised here but is not read anywhere else in this class.
            m_MessageTypeInformationProvider.Init(serviceProvider);
        }
        #endregion Constructor


        #region PropertyAdapterBase overrides

        /// <summary>
        /// The name of the property. Same as name of <see cref="RseSettings"/> property.
        /// </summary>
        public override string PropertyName
        {
            get { return "CreateDiagnosticStatusDB"; }
        }

        /// <summary>
        /// The type of the property
        /// </summary>
        public override Type PropertyType
        {
            get { return typeof (bool); }
        }

        /// <summary>
        /// This method sets the supplied value without any command. For internal use only.
        /// </summary>
        /// <param name="value">The new value</param>
        public override void SetValueWithoutCommand(object value)
        {
            // Casting throws InvalidCastException for a non-bool value; unlike the block number
            // adapter, nothing is caught here.
            this.SettingsProxy.UseDiagnosticStatusDB = (bool) value;
        }

        /// <summary>
        /// Returns the current property value.
        /// </summary>
        /// <returns>The property value</returns>
        protected override object InternPropertyValue()
        {
            return this.SettingsProxy.UseDiagnosticStatusDB;
        }

        /// <summary>
        /// The type converter of the property. 
        /// </summary>
        public override System.ComponentModel.TypeConverter TypeConverter
        {
            get { return new RSEBooleanConverter(); }
        }

        /// <summary>
        /// Gets whether the property is enabled.
        /// </summary>
        public override bool Enable
        {
            // Overridden without change, so enabling follows the base adapter's rules.
            get { return base.Enable; }            
        }              

        /// <summary>
        /// The multilanguage string used in the Undo/Redo list. It is set to "Undo description".
        /// </summary>
        /// <returns>The multilanguage string</returns>    
        protected override MultiLanguageString GetUndoDescription()
        {
            string assemblyFilename = System.IO.Path.GetFileNameWithoutExtension(typeof(RseBusinessLogic).Assembly.CodeBase);
            return new MultiLanguageString("UndoDesciption_CreateDiagnosestatusDB", assemblyFilename, Siemens.Welrator.Rse.Logic.__res.General.ResourceManager.BaseName);                     
        }

        /// <summary>
        /// This method validates the given value based on the business logic. 
        /// </summary>
        /// <param name="inputValue">The input value to be checked.</param>
        /// <param name="errorInfo">The <see cref="IErrorInfo"/> on error.</param>
        /// <returns><c>true</c> if validation successful, otherwise <c>false</c></returns>        
        public override bool ValidateValue(object inputValue, IErrorInfo errorInfo)
        {
            // Only convertibility to bool is checked; no business rule limits the value.
            return ValidateInputTypeIsConvertable(inputValue, TypeConverter, errorInfo);
        }

        /// <summary>
        /// Registers to core object's events.
        /// </summary>
        protected override void RegisterEvents()
        {
            base.RegisterEvents();

            // Without this subscription, changes made through undo or other views would not
            // refresh the bound control.
            RegisterEvents(SettingsProxyHandler.UseDiagnosticStatusDBChanged);            
        }

        /// <summary>
        /// Unregisters from core object's events.
        /// </summary>
        protected override void UnregisterEvents()
        {
            base.UnregisterEvents();

            UnregisterEvents(SettingsProxyHandler.UseDiagnosticStatusDBChanged);
        }
        #endregion PropertyAdapterBase overrides
    }
}
