/*
 * Property adapter for the name of a new user that serves as its own validation service.
 * ValidateValue, run on input, and IsValid, polled by the OK button adapter, apply the same three
 * checks in order. The name must not be null, empty or white space, must be at most 255
 * characters, and must not equal the name of any active user read through a fresh UMAC
 * configuration wrapper. ValidateValue also writes the matching resource message into errorInfo.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Siemens.Automation.Basics;
using Siemens.Automation.Basics.DataBinding;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.HwConfiguration.Basics.Basics.Actions;
using Siemens.Welrator.HwConfiguration.XddBusinessLogic.SecurityWizard.AdminSetUp;
using Siemens.Welrator.HwConfiguration.XddBusinessLogic.SecurityWizard.Plugins.View.AdminSetupPage.PasswordDialog._Interface;

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.SecurityWizard.Plugins.View.AdminSetupPage.PasswordDialog.PropertyAdapter
{
    /// <summary>
    /// defines the property adapter for the UMAC users user name attribute
    /// </summary>
    internal class UserNameValidationAdapter : SimplePropertyAdapter, IUserDialogAdapterProvider, IPropertyValidateValue
    {
        /// <summary>
        /// Written only by GetPropertyAdapter, which stores a new adapter rather than this
        /// instance.
        /// </summary>
        private IPropertyAdapter m_PropertyAdapter;
        private readonly ICoreObject m_coreObject;
        private ValidateValueCallback m_PropertyValidationUserNameValue;

        /// <summary>
        /// the m_MaxLength
        /// </summary>
        private const int m_MaxLength = 255;

        internal UserNameValidationAdapter(ICoreObject coreObject, string propertyName, Type propertyType)
            : base(propertyName, propertyType)
        {
            m_coreObject = coreObject;
            // Assigning the callback below also makes this instance its own
            // PropertyValidateValueService through the property setter.
            PropertyOwner = this;
            Browsable = true;
            ReadOnly = false;
            Enable = true;
            PropertyValidationUserNameValue = ValidateValue;
        }

        #region IPropertyAdapter member
        IPropertyAdapter IUserDialogAdapterProvider.GetPropertyAdapter(string propertyName)
        {
            // Returns a new adapter bound to the same core object instead of this instance.
            return m_PropertyAdapter = new UserNameValidationAdapter(m_coreObject, propertyName, typeof(string));
        }

        /// <summary>
        /// Always false, whatever value is assigned through the base setter.
        /// </summary>
        public override bool ReadOnly =>
            false;

        public ValidateValueCallback PropertyValidationUserNameValue
        {
            get { return m_PropertyValidationUserNameValue; }
            set
            {
                m_PropertyValidationUserNameValue = value;
                // A null callback also clears the service, which turns validation off for this
                // adapter.
                if (value != null)
                {
                    PropertyValidateValueService = this;
                }
                else
                {
                    PropertyValidateValueService = null;
                }
            }
        }

        /// <summary>
        /// is the property valid proposed value?
        /// </summary>
        public bool ValidateValue(object inputValue, System.ComponentModel.ITypeDescriptorContext typeContext, CultureInfo cultureInfo, IErrorInfo errorInfo)
        {
            if (errorInfo == null)
            {
                throw new ArgumentNullException(nameof(errorInfo));
            }

            // The cast throws InvalidCastException for a non-string input. A null input passes the
            // cast and is rejected by the next check.
            var name = (string)inputValue;
            if (string.IsNullOrWhiteSpace(name))
            {
                errorInfo.ErrorState = ErrorState.Error;
                errorInfo.ErrorDescription = SecurityWizardResources.UserNameNullException.ToString();
                return false;
            }

            if (IsExceedsMaximumLength(name))
            {
                errorInfo.ErrorState = ErrorState.Error;
                errorInfo.ErrorDescription = SecurityWizardResources.UserNameMaxLenghtException.ToString();
                return false;
            }

            // Contains compares exactly and case-sensitively, so "Admin" and "admin" count as
            // different names.
            if (GetAllUsernames().Contains(name))
            {

                errorInfo.ErrorState = ErrorState.Error;
                errorInfo.ErrorDescription = SecurityWizardResources.UserNameDuplicateException.ToString();
                return false;
            }

            errorInfo.ErrorState = ErrorState.NoError;
            errorInfo.ErrorDescription = null;
            return true;
        }
        #endregion IPropertyAdapter member

        #region Private Methods

        /// <summary>
        /// Checks whether the value exceeds the maximum length.
        /// </summary>
        private bool IsExceedsMaximumLength(string propertyValue)
        {
            // Example: a 255-character name passes and a 256-character name is rejected.
            return (propertyValue.Length > m_MaxLength);
        }
        #endregion

        /// <summary>
        /// Same checks as ValidateValue, but on the stored PropertyValue and without error text.
        /// </summary>
        bool IUserDialogAdapterProvider.IsValid()
        {
            if (PropertyValue == null)
            {
                return false;
            }

            // ToString is used, so a non-string value is checked in its text form.
            string text = PropertyValue.ToString();

            // The active users are read on every call, before the empty and length checks.
            var value = GetAllUsernames();
            if (string.IsNullOrWhiteSpace(text) || IsExceedsMaximumLength(text) || value.Contains(text))
            {
                return false;
            }

            return true;
        }

        private IEnumerable<string> GetAllUsernames()
        {
            // A new factory and wrapper are built on each call, so nothing is cached between
            // checks. The Select is deferred and is evaluated when the caller runs Contains.
            IUmacConfigurationWrapperFactory umacFactory = new UmacConfigurationWrapperFactory(m_coreObject, new UmcUserHwcnModelFactory());
            var umacWrapper = umacFactory.CreateUmacConfigurationWrapper();
            var value = umacWrapper.GetAllActiveUsers().Select(x => x.UmcUserName);
            return value;
        }
    }
}
