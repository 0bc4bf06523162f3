using System;

using Siemens.Automation.Basics;
using Siemens.Automation.Basics.DataBinding;
using Siemens.Welrator.Rse.Logic.DataBinding.TypeConverters;
using Siemens.Welrator.Rse.Logic.Services;

namespace Siemens.Welrator.Rse.Logic.DataBinding.Adapters
{
    /// <summary>
    /// This adapter is provided to enable connectivity between the user interface and the SendHmiMessages
    /// property in the RSE core object. 
    /// </summary>
    public class SendHmiMessageAdapter : SettingsPropertyAdapterBase
    {
        #region Constructor
        /// <summary>
        /// Constructs a new instance of <see cref="SendHmiMessageAdapter"/>.
        /// </summary>     
        /// <param name="container">The PropertyContainer in which this adapter will be connected</param>
        /// <param name="serviceProvider">
        /// A service provider.
        /// </param>
        internal SendHmiMessageAdapter(IPropertyContainer container, IServiceProvider serviceProvider)
            : base(container, serviceProvider)            
        {
        }
        #endregion Constructor


        #region PropertyAdapterBase overrides

        /// <summary>
        /// The name of the property. Same as name of <see cref="RseSettings"/> property.
        /// </summary>
        public override string PropertyName
        {
            get { return "SendHMIMessages"; }
        }

        /// <summary>
        /// The type of the property
        /// </summary>
        public override Type PropertyType
        {
            get { return typeof (bool); }
        }

        /// <summary>
        /// This method sets the supplied value without any command. This means: you can't undo the action later on.
        /// </summary>
        /// <param name="value">The new value</param>
        public override void SetValueWithoutCommand(object value)
        {
            // A value that is not a bool throws InvalidCastException, since ValidateValue always
            // returns true and performs no type check.
            this.SettingsProxy.SendHMIMessages = (bool) value;
        }

        /// <summary>
        /// Returns the current property value.
        /// </summary>
        /// <returns>The property value</returns>
        protected override object InternPropertyValue()
        {
            return this.SettingsProxy.SendHMIMessages;
        }

        /// <summary>
        /// The type converter of the property. 
        /// </summary>
        public override System.ComponentModel.TypeConverter TypeConverter
        {
            get { return new RSEBooleanConverter(); }
        }

        /// <summary>
        /// The multilanguage string used in the Undo/Redo list. It is set to "Undo description".
        /// </summary>
        /// <returns>The multilanguage string</returns>    
        protected override MultiLanguageString GetUndoDescription()
        {
            string assemblyFilename = System.IO.Path.GetFileNameWithoutExtension(typeof(RseBusinessLogic).Assembly.CodeBase);
            return new MultiLanguageString("UndoDesciption_SendAlarms", assemblyFilename, Siemens.Welrator.Rse.Logic.__res.General.ResourceManager.BaseName);                     
        }

        /// <summary>
        /// This method validates the given value based on the business logic. 
        /// </summary>
        /// <param name="inputValue">The input value to be checked.</param>
        /// <param name="errorInfo">The <see cref="IErrorInfo"/> on error.</param>
        /// <returns><c>true</c> if validation successful, otherwise <c>false</c></returns>        
        public override bool ValidateValue(object inputValue, IErrorInfo errorInfo)
        {
            // Every input is accepted, including values the boolean converter cannot convert.
            return true;
        }

        /// <summary>
        /// Registers to core object's events.
        /// </summary>
        protected override void RegisterEvents()
        {
            base.RegisterEvents();

            // Keeps the displayed value in sync when the setting changes outside this adapter.
            RegisterEvents(SettingsProxyHandler.SendHMIMessagesChanged);            
        }

        /// <summary>
        /// Unregisters from core object's events.
        /// </summary>
        protected override void UnregisterEvents()
        {
            base.UnregisterEvents();

            UnregisterEvents(SettingsProxyHandler.SendHMIMessagesChanged);
        }
        #endregion PropertyAdapterBase overrides
    }
}
