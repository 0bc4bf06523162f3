/*
 * Checks a proposed consumer name before the UI accepts it. ValidateValue casts the input to a
 * string and runs three checks in order: length, allowed characters, and uniqueness among the
 * other consumers of the same F-CPU. It then writes the outcome into the supplied error info. The
 * F-CPU and consumer data are fixed at construction and drive only the uniqueness check.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;
using Siemens.Automation.Basics.DataBinding;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.OpcUa.Base;
using Siemens.Welrator.Safety.OpcUa.Base.UI;

namespace Siemens.Welrator.Safety.OpcUa.Client.UI.PropertyAdapter
{
    /// <summary>
    /// Validator for ConsumerIdbName
    /// </summary>
    class ConsumerIdbNameValidator : IPropertyValidateValue
    {
        /// <summary>
        /// FCpu
        /// </summary>
        private IFCpu FCpu { get; set; }
        /// <summary>
        /// ConsumerData
        /// </summary>
        private IConsumerData ConsumerData { get; set; }

        /// <summary>
        /// ConsumerIdbNameValidator constructor
        /// </summary>
        public ConsumerIdbNameValidator(IFCpu fCpu, IConsumerData consumerData)
        {
            // Both dependencies are required because IsUnique dereferences them on every
            // validation; a null fails here rather than during editing.
            FCpu = fCpu ?? throw new ArgumentNullException("fCpu");
            ConsumerData = consumerData ?? throw new ArgumentNullException("consumerData");
        }

        /// <summary>
        /// Validate value provided.
        /// </summary>
        /// <param attribute="inputValue"></param>
        /// <param attribute="typeContext"></param>
        /// <param attribute="cultureInfo"></param>
        /// <param attribute="errorInfo"></param>
        /// <returns>Validation result</returns>
        public bool ValidateValue(object inputValue, ITypeDescriptorContext typeContext, CultureInfo cultureInfo, IErrorInfo errorInfo)
        {
            string stringValue = inputValue as string;
            // A non-string input such as a number or null is invalid without running any check.
            bool isValidValue = stringValue != null && IsValid(stringValue);

            if(isValidValue)
            {
                // Valid state is written with an empty description, so a message left by an
                // earlier failed input is cleared.
                ApplyState(errorInfo, ErrorState.Valid);
                return isValidValue;
            }

            // Every failure, whichever check caused it, reports the same generic format message.
            ApplyState(errorInfo, ErrorState.Error, UiResources.S7FOPC_ClientInterface_InputFormatIsNotValid);
            return isValidValue;
        }

        /// <summary>
        /// Applies Error state and short description to errorInfo object.
        /// </summary>
        /// <param name="errorInfo"></param>
        /// <param name="state"></param>
        /// <param name="description"></param>
        private void ApplyState(IErrorInfo errorInfo, ErrorState state, string description = null)
        {
            // Callers may pass no error info; the result is still returned, just not recorded.
            if(errorInfo != null)
            {
                errorInfo.ErrorState = state;
                // Null becomes an empty string so the description is never left null.
                errorInfo.ErrorDescription = description ?? string.Empty;
            }
        }

        /// <summary>
        /// IsValid
        /// </summary>
        private bool IsValid(string stringValue)
        {
            // The checks short-circuit left to right, so the costlier uniqueness scan over all
            // consumers runs only for names that already pass length and format.
            return IsValidLength(stringValue) && IsValidFormat(stringValue) && IsUnique(stringValue);
        }

        /// <summary>
        /// IsValidLength
        /// </summary>
        private bool IsValidLength(string stringValue)
        {
            // Accepts 2 to 122 characters inclusive: "A" fails and "Ab" passes.
            return stringValue.Length > 1 && stringValue.Length < 123;
        }

        /// <summary>
        /// IsValidFormat
        /// </summary>
        private bool IsValidFormat(string stringValue)
        {
            // Only ASCII letters, digits and underscores are allowed: "Motor_1" passes and
            // "Motor-1" or "Motor 1" fails.
            bool result = Regex.Match(stringValue, "^[a-zA-Z0-9_]+$").Success;
            return result;
        }

        /// <summary>
        /// IsUnique
        /// </summary>
        private bool IsUnique(string stringValue)
        {
            // The consumer being edited is found by matching both its global namespace node id
            // string and its List. It is then removed with Except, so its current name does not
            // count as a clash with itself.
            IEnumerable<IFOpcUaConsumer> allConsumers = FCpu.FOpcUaConsumers();
            IFOpcUaConsumer copyOfThis = allConsumers.FirstOrDefault((c) => ((c.GetGlobalNamespaceNodeIdString() == ((IFOpcUaConsumer)ConsumerData).GetGlobalNamespaceNodeIdString())
                                                                    && (((IConsumerData)c).List == ConsumerData.List)));
            IEnumerable<IFOpcUaConsumer> otherConsumers = allConsumers.Except(copyOfThis.AsEnumerable());
            // The comparison is ordinal and case-sensitive, so "motor" does not clash with an
            // existing "Motor".
            bool result = otherConsumers.All((x) => ((IFObject)x).Name != stringValue);
            return result;
        }
    }
}
