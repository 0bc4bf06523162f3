/*
 * Generic property adapter for the password and OK button fields that validates through callbacks.
 * Setting either callback property registers the adapter as its own PropertyValidateValueService.
 * Clearing either one removes that registration, because both share the one service property.
 * ValidateValue first resets errorInfo to no error and then runs the
 * PropertyValidationValidateValue delegates in turn.
 */
using System.Globalization;
using Siemens.Automation.Basics.DataBinding;
using Siemens.Welrator.HwConfiguration.Basics.Basics.Actions;
using System.ComponentModel;

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.SecurityWizard.Plugins.View.AdminSetupPage.PasswordDialog.PropertyAdapter
{
 /// <summary>
 /// defines the password value adapter
 /// </summary>
   internal class UserPasswordBaseAdapter : SimplePropertyAdapter, IPropertyValidateValue
    {
 #region Private Attributes
        private ValidateValueCallback m_PropertyValidationValidateValue;
        private ValidateValueCallback m_PropertyValidationUserNameValue;
 #endregion

 #region Constructor

        public UserPasswordBaseAdapter(string propertyName, System.Type propertyType)
            : base(propertyName, propertyType)
        {
            // Starts enabled; object initializers run after the constructor, so a caller such as
            // the OK button adapter can turn this off.
            Enable = true;
        }
 #endregion

 #region Public Properties

       public ValidateValueCallback PropertyValidationValidateValue
       {
         get { return m_PropertyValidationValidateValue; }
         set
         {
            m_PropertyValidationValidateValue = value;
            if ( value != null )
            {
               PropertyValidateValueService = this;
            }
            else
            {
               PropertyValidateValueService = null;
            }
         }
       }

       public ValidateValueCallback PropertyValidationUserNameValue
       {
           get { return m_PropertyValidationUserNameValue; }
           set
           {
               m_PropertyValidationUserNameValue = value;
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
        /// Settable override, unlike the fixed false in UserNameValidationAdapter.
        /// </summary>
        public override bool ReadOnly
        {
            get;
            set;
        }

        #endregion

 #region Public Methods
        public bool ValidateValue(object inputValue, ITypeDescriptorContext typeContext, CultureInfo cultureInfo, IErrorInfo errorInfo)
        {
            // The reset happens before the callbacks run, so a callback that writes no error
            // leaves the field shown as valid.
            if (errorInfo != null)
            {
                errorInfo.ErrorDescription = string.Empty;
                errorInfo.ErrorState = ErrorState.NoError;
            }

            // With no callback set, every value is accepted.
            return m_PropertyValidationValidateValue == null || InvokeValidateValue(inputValue, typeContext, cultureInfo, errorInfo);
        }
 #endregion

  #region Private Methods
        private bool InvokeValidateValue(object inputValue, ITypeDescriptorContext typeContext, CultureInfo cultureInfo, IErrorInfo errorInfo)
        {
            if ( m_PropertyValidationValidateValue != null )
            {
                // The multicast delegate is split so that each delegate's result is checked, since
                // invoking it directly would return only the last result. The first false stops
                // the chain.
                foreach (ValidateValueCallback funct2 in m_PropertyValidationValidateValue.GetInvocationList())
                {
                    if (!funct2(inputValue, typeContext, cultureInfo, errorInfo))
                    {
                        return false;
                    }
                }
            }
            return true;
        }
  #endregion
    }
}
