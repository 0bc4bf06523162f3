using System.ComponentModel;
using System.Globalization;
using System.ComponentModel.Design;
using Siemens.Automation.Basics.DataBinding;


namespace Siemens.TechTrace.Editor.Common.ViewModel
{
    /// <summary>
    /// Validator checks the availability of the conversion of input color string.
    /// </summary>
    internal sealed class ColorValidator : IPropertyValidateValue
    {
        /// <summary>
        ///  Initializes a new instance of the <see cref="ColorValidator"/> class.
        /// </summary>
        /// <param name="target">The properties adapter.</param>
        public ColorValidator(IPropertyAdapter target)
        {
            ExceptionHelper.ThrowIfNull(target, "target");

            m_Target = target;
        }

        /// <summary>
        ///  Adds a <see cref="ColorValidator"/> instance to the specified service container.
        /// </summary>
        /// <param name="serviceContainer">The service container.</param>
        /// <param name="target">The input color adapter.</param>
        public static void AddValidator(IServiceContainer serviceContainer, IPropertyAdapter target)
        {
            ExceptionHelper.ThrowIfNull(serviceContainer, "serviceContainer");
            ExceptionHelper.ThrowIfNull(target, "target");

            // The validator is registered as the container's IPropertyValidateValue service, bound
            // to this target adapter.
            serviceContainer.AddService(typeof(IPropertyValidateValue), new ColorValidator(target));
        }

        #region IPropertyValidateValue member overrides

        /// <summary>
        /// The behavior of validating a value.
        /// </summary>
        /// <param name="inputValue">The input color.</param>
        /// <param name="typeContext">The type context.</param>
        /// <param name="cultureInfo">The culture info.</param>
        /// <param name="errorInfo">The error information.</param>
        /// <returns>True if validation succeeds, false otherwise.</returns>
        bool IPropertyValidateValue.ValidateValue(object inputValue, ITypeDescriptorContext typeContext, 
                                                  CultureInfo cultureInfo, IErrorInfo errorInfo)
        {
            ExceptionHelper.ThrowIfNull(typeContext, "typeContext");
            ExceptionHelper.ThrowIfNull(cultureInfo, "cultureInfo");
            ExceptionHelper.ThrowIfNull(errorInfo, "errorInfo");

            // A null input never validates.
            if (inputValue == null)
                return false;

            // Validation checks only whether the target's converter accepts the input's type; the
            // content of the value is not parsed here. Without a converter every input fails.
            if (m_Target.TypeConverter != null && m_Target.TypeConverter.CanConvertFrom(inputValue.GetType()))
                return true;

            return false;          
        }

        #endregion

        private readonly IPropertyAdapter m_Target;
    }
}
