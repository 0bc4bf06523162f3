using Siemens.Automation.Basics;
using Siemens.Automation.Basics.DataBinding;
using Siemens.Automation.Basics.Globalization;
using Siemens.Automation.CommonServices;
using Siemens.Welrator.Lang.CrossReference.DOLExternal;

namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
    /// <summary>
    /// The interface of an extended property adapter, modelled for being used in the PLC language stacks. 
    /// Defines an additional behavior that is related to the handling of the
    /// availability of a property and to messages to be reported during the compile and save operations.
    /// </summary>
    public interface IPropertyAdapterExtend : IPropertyAdapter
    {
        /// <summary>
        /// Display caption for the property in the current UI language.
        /// </summary>
        MultiLanguageString Caption { get; }

        /// <summary>
        /// Get or set the access prefix (string) value of property which could then be re-used as part of error, TRef, etc.
        /// </summary>
        string AccessPrefix { get; set; }

        /// <summary>
        /// Generates a property changed event for this instance. TRef-restrictions must then been checked by the receivers.
        /// This is mandatory for TableValue instance.
        /// </summary>
        /// <param name="eventArgs">Event args that describes the related change, may be null.</param>
        void FirePropertyChangedEvent(PropertyAdapterUpdateEventArgs eventArgs = null);

        /// <summary>
        /// Determines whether  the combination of the provided property and this access prefix configuration is valid.
        /// </summary>
        /// <param name="accessPrefix">The access prefix.</param>
        bool IsAccessValid(string accessPrefix);

        /// <summary>
        /// Validates the property value during compile. Used to report errors and warnings during compile operation.
        /// </summary>
        /// <param name="feedbackContext">The feedback context that hosts the message.</param>
        /// <param name="message">The message reporting the error back to the UI.</param>
        /// <returns>True if the property is valid</returns>
        bool ValidateOnCompile(IFeedbackContext feedbackContext, out IMessageCell message);
    }
}
