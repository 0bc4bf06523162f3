/*
 * Exposes one account-locking property as an Openness attribute, identified by Name and converted
 * to Type. Each get or set calls the supplied delegate with Name to obtain a business-logic
 * property adapter. Reads convert the adapter value to Type. Writes validate the input, store it
 * on the adapter, and then check the adapter's feedback messages. Every rejection is raised as a
 * ConfigOpennessUserException carrying an account-locking feedback message id.
 */
using System;
using System.Globalization;
using System.Linq;
using Siemens.Automation.Basics.DataBinding;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.HwConfiguration.BasicsPure.Infra;
using Siemens.Welrator.HwConfiguration.Basics.Services.Openness;
using Siemens.Welrator.HwConfiguration.Basics.Services.Openness.Configurable;
using Siemens.Welrator.HwConfiguration.Basics.Utilities;
using Siemens.Welrator.HwConfiguration.Basics.Types;
using Siemens.Welrator.HwConfiguration.Basics.Basics;

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.AccountLockingAtRuntimeOpenness
{
    internal class AccountLockingAtRuntimeAttributeExtensionProvider : IHwcnOpennessAttributeExtension
    {
        private IPropertyAdapter m_BlAdapter;
        /// <summary>
        /// Maps an attribute name to its adapter. A null result means the property is unavailable
        /// on this object.
        /// </summary>
        private readonly Func<string, IPropertyAdapter> m_GetBlAdapter;

        public string Name { get; }

        public Type Type { get; }
        public AccountLockingAtRuntimeAttributeExtensionProvider(string name, Type type, Func<string, IPropertyAdapter> getBlAdapter)
        {
            Name = name;
            Type = type;
            m_GetBlAdapter = getBlAdapter;
        }

        public object GetAttribute(ICoreObject coreObject)
        {
            var culture = CultureInfo.CurrentCulture;
            // The adapter is fetched again on every call, and coreObject is not used. Conversion
            // to Type uses the current culture.
            m_BlAdapter = m_GetBlAdapter(Name);
            return m_BlAdapter == null
                ? null
                : Convert.ChangeType(m_BlAdapter.PropertyValue, Type, culture);
        }

        public void SetAttribute(ICoreObject coreObject, object value)
        {
            // m_BlAdapter must be set here before ValidateValue, which reads services from it.
            m_BlAdapter = m_GetBlAdapter(Name);
            if (m_BlAdapter == null)
            {
                // ThrowConfigOpennessUserException always throws, so execution never continues
                // with a null adapter.
                ThrowConfigOpennessUserException(AccountLockingAtRuntimeConstants.FeedbackMsgOpnsAccountLockingAtRuntimeNotSupported);
            }

            // Any failed validation that has not already thrown is reported with the generic
            // not-supported message.
            if (!ValidateValue(value))
                ThrowConfigOpennessUserException(AccountLockingAtRuntimeConstants.FeedbackMsgOpnsAccountLockingAtRuntimeNotSupported);

            var correctValue = Convert.ChangeType(value, Type, CultureInfo.CurrentCulture);
            m_BlAdapter.PropertyValue = correctValue;

            // Without a feedback service the value is kept and no further checks are made.
            if (!(m_BlAdapter.GetService(typeof(IHwcnFeedbackService)) is IHwcnFeedbackService service))
                return;

            CollectMessagesFromPureAndThrowExceptionsIfNecessary(service);
        }

        private bool ValidateValue(object value)
        {
            // Boolean attributes accept any value. The range check applies only to other types.
            if (Type == typeof(bool))
            {
                return true;
            }

            if (!(m_BlAdapter.GetService(typeof(IHwcnPropertyOperationsService)) is IHwcnPropertyOperationsService propertyOperationsService) || propertyOperationsService.PossibleValues == null)
            {
                return false;
            }

            // Only the first range is used. A missing service, missing possible values or an empty
            // range list all reject the input.
            var possibleRange = propertyOperationsService.PossibleValues.Ranges.FirstOrDefault();

            if (possibleRange == null)
            {
                return false;
            }

            var culture = CultureInfo.CurrentCulture;
            uint minValue = Convert.ToUInt32(possibleRange.MinValue.Value, culture);
            uint maxValue = Convert.ToUInt32(possibleRange.MaxValue.Value, culture);
            // Bounds and input are converted to uint, and Convert.ToUInt32 throws
            // OverflowException for negative values.
            uint input = Convert.ToUInt32(value, culture);

            return ValidateInputAgainstRange(input, minValue, maxValue);
        }

        private bool ValidateInputAgainstRange(uint input, uint minValue, uint maxValue)
        {
            // The three named limits get their own failure message. Any other name passes the
            // range check.
            return Name switch
            {
                AccountLockingAtRuntimeConstants.NumberOfFailedLoginAttempts => ValidateRange(input, minValue, maxValue, AccountLockingAtRuntimeConstants.FeedbackMsgOpnsAssignNumberOfFailedLoginAttemptsFailed),
                AccountLockingAtRuntimeConstants.LoginRetryInterval => ValidateRange(input, minValue, maxValue, AccountLockingAtRuntimeConstants.FeedbackMsgOpnsAssignLoginRetryIntervalFailed),
                AccountLockingAtRuntimeConstants.LockAccountForDuration => ValidateRange(input, minValue, maxValue, AccountLockingAtRuntimeConstants.FeedbackMsgOpnsAssignLockAccountForDurationFailed),
                _ => true
            };
        }

        private bool ValidateRange(uint input, uint minValue, uint maxValue, string feedbackMessageId)
        {
            // Bounds are inclusive. For example, with min 1 and max 10, inputs 1 and 10 pass,
            // while 11 throws with the name-specific message.
            if (input < minValue || input > maxValue)
            {
                ThrowConfigOpennessUserException(feedbackMessageId);
                return false;
            }
            return true;
        }

        private void CollectMessagesFromPureAndThrowExceptionsIfNecessary(object service)
        {
            // A read-only failure from the adapter is turned into an exception.
            if ((service as IHwcnFeedbackService).FeedbackMessages.ContainsKey("PropertySetFail_ReadOnly"))
            {
                if (Name == AccountLockingAtRuntimeConstants.EnableLockUserAccountAtRunTime)
                {
                    // EnableLockUserAccountAtRunTime gets the "local user configuration not
                    // enabled" message, and this throw prevents the second one.
                    ThrowConfigOpennessUserException(AccountLockingAtRuntimeConstants.FeedbackMsgOpnsLocalUserConfigurationNotEnabled);
                }
                ThrowConfigOpennessUserException(AccountLockingAtRuntimeConstants.FeedbackMsgOpnsAccountLockingAtRuntimeNotEnabled);
            }
        }

        private void ThrowConfigOpennessUserException(string feedbackMessageId)
        {
            throw new ConfigOpennessUserException(
                AccountLockingAtRuntimeConstants.FeedbackServiceId, feedbackMessageId);
        }
    }
}
