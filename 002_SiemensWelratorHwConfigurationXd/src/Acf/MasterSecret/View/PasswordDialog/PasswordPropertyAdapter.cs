namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.MasterSecret.View.PasswordDialog
{
    using System;
    using System.ComponentModel;
    using System.Globalization;
    using Siemens.Automation.Basics.DataBinding;
    using Siemens.Welrator.HwConfiguration.Basics.Basics.Actions;

    /// <summary>
    /// Property adapter used by the password dialog, which delegates value validation to a callback.
    /// </summary>
    internal class PasswordPropertyAdapter : SimplePropertyAdapter, IPropertyValidateValue
    {
        private ValidateValueCallback m_PropertyValidationValidateValue;

        /// <summary>
        /// Initializes a new instance of the <see cref="PasswordPropertyAdapter"/> class.
        /// </summary>
        /// <param name="propertyName">The property name.</param>
        /// <param name="propertyType">The property type.</param>
        public PasswordPropertyAdapter(string propertyName, Type propertyType)
            : base(propertyName, propertyType)
        {
            // Enable defaults to true; object initializers that set Enable run after this
            // constructor and override it.
            this.Enable = true;
        }

        /// <summary>
        /// Gets or sets the callback used to validate the property value.
        /// </summary>
        public ValidateValueCallback PropertyValidationValidateValue
        {
            get
            {
                return m_PropertyValidationValidateValue;
            }

            // Setting a callback registers this adapter as its own validation service; setting
            // null removes the service so no validation is routed here.
            set
            {
                m_PropertyValidationValidateValue = value;
                if (value != null)
                {
                    this.PropertyValidateValueService = this;
                    return;
                }

                this.PropertyValidateValueService = null;
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether the property is read only.
        /// </summary>
        public override bool ReadOnly { get; set; }

        /// <summary>
        /// Validates the value by invoking the validation callbacks.
        /// </summary>
        /// <param name="inputValue">The input value.</param>
        /// <param name="typeContext">The type context.</param>
        /// <param name="cultureInfo">The culture info.</param>
        /// <param name="errorInfo">The error info.</param>
        /// <returns>A true flag if the value is valid.</returns>
        public bool ValidateValue(
            object inputValue,
            ITypeDescriptorContext typeContext,
            CultureInfo cultureInfo,
            IErrorInfo errorInfo)
        {
            // The error state is cleared first, so a result from an earlier call never remains
            // when the callbacks pass or leave it untouched.
            if (errorInfo != null)
            {
                errorInfo.ErrorDescription = string.Empty;
                errorInfo.ErrorState = ErrorState.NoError;
            }

            // No callback means any value is accepted.
            return m_PropertyValidationValidateValue == null || this.InvokeValidateValue(inputValue, typeContext, cultureInfo, errorInfo);
        }

        private bool InvokeValidateValue(
            object inputValue,
            ITypeDescriptorContext typeContext,
            CultureInfo cultureInfo,
            IErrorInfo errorInfo)
        {
            if (m_PropertyValidationValidateValue != null)
            {
                // A multicast callback is run one delegate at a time so the first false stops the
                // rest; invoking it directly would return only the last delegate's result.
                foreach (Delegate callback in m_PropertyValidationValidateValue.GetInvocationList())
                {
                    if (!((ValidateValueCallback)callback).Invoke(inputValue, typeContext, cultureInfo, errorInfo))
                    {
                        return false;
                    }
                }
            }

            return true;
        }
    }
}
