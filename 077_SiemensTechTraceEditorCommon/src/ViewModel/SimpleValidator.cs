using System;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Globalization;
using Siemens.Automation.Basics.DataBinding;

namespace Siemens.TechTrace.Editor.Common.ViewModel {
    /// <summary>
    /// Implements a simple validator
    /// </summary>
    /// <typeparam name="T">expected argument of validator</typeparam>
    internal sealed class SimpleValidator<T> : IPropertyValidateValue {
        /// <summary>
        /// Callback that does the actual validation. It receives the input already cast to T.
        /// </summary>
        private readonly Func<T, ITypeDescriptorContext, CultureInfo, IErrorInfo, Boolean> m_Validator;

        /// <summary>
        /// Initializes a new instance of the <see cref="SimpleValidator{T}"/> class.
        /// </summary>
        /// <param name="validator">The validator.</param>
        /// <exception cref="System.ArgumentNullException"><paramref name="validator"/> is null</exception>
        public SimpleValidator(
            Func<T, ITypeDescriptorContext, CultureInfo, IErrorInfo, Boolean> validator)
        {
            ExceptionHelper.ThrowIfNull(validator, "validator");
            m_Validator = validator;
        }

        /// <summary>
        /// Adds a simple validator
        /// </summary>
        /// <param name="serviceContainer">target container that contains the service</param>
        /// <param name="validator">Callback method that wraps the validating code</param>
        public static void AddValidator(IServiceContainer serviceContainer,
            Func<T, ITypeDescriptorContext, CultureInfo, IErrorInfo, Boolean> validator)
        {
            ExceptionHelper.ThrowIfNull(serviceContainer, "serviceContainer");
            ExceptionHelper.ThrowIfNull(validator, "validator");

            // AddService throws if an IPropertyValidateValue service is already registered in this
            // container, so there can be only one per container.
            serviceContainer.AddService(typeof(IPropertyValidateValue), new SimpleValidator<T>(validator));
        }

        Boolean IPropertyValidateValue.ValidateValue(Object inputValue,
                                                     ITypeDescriptorContext typeContext, CultureInfo cultureInfo,
                                                     IErrorInfo errorInfo)
        {
            // Unlike LengthValidator, a null input throws here instead of returning false.
            ExceptionHelper.ThrowIfNull(inputValue, "inputValue");
            ExceptionHelper.ThrowIfNull(typeContext, "typeContext");
            ExceptionHelper.ThrowIfNull(cultureInfo, "cultureInfo");
            ExceptionHelper.ThrowIfNull(errorInfo, "errorInfo");

            // A direct cast: an input that is not T throws InvalidCastException instead of failing
            // validation.
            var t = (T)inputValue;
            return m_Validator(t, typeContext, cultureInfo, errorInfo);
        }
    }
}
