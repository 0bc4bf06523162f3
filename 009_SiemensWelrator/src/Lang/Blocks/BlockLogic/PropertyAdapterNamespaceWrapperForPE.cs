using System;
using System.ComponentModel;
using System.Globalization;
using Siemens.Automation.Basics.DataBinding;
using Siemens.Automation.CommonServices.Library.Support.Type;

namespace Siemens.Welrator.Lang.Blocks.BlockLogic
{
    /// <summary>
    /// property adapter wrapper for namespace inside prog data editor.
    /// </summary>
    internal class PropertyAdapterNamespaceWrapperForPE : NamespacePropertyAdapterBase, IPropertyValidateValue
    {
        /// <summary>
        /// Private lambda function to refresh the cache containing the inner adapter.
        /// </summary>
        readonly Func<IPropertyAdapter> m_InnerAdapterGetter;

        /// <summary>
        /// Gets a value indicating whether [implementation supports IPropertyValidateValue interface].
        /// </summary>
        /// <value>
        /// <c>true</c> if [implementation supports IPropertyValidateValue interface]; otherwise, <c>false</c>.
        /// </value>
        private IPropertyValidateValue PropertyValidateValueImplementation
        {
            get
            {
                // This is null when the inner adapter does not implement IPropertyValidateValue.
                // ValidateValue does not guard against that case.
                return InnerAdapter as IPropertyValidateValue;
            }
        }

        /// <summary>
        /// Gets or sets the inner adapter wrapped by the namespace provider.
        /// </summary>
        /// <value>The inner adapter.</value>
        protected override IPropertyAdapter InnerAdapter
        {
            get
            {
                // The getter is called lazily, only on the first access or after the cache has
                // been cleared. Later reads reuse the cached adapter until ReloadInnerAdapterCache
                // runs.
                return InnerAdapterCache ?? (InnerAdapterCache = m_InnerAdapterGetter());
            }
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="Siemens.Welrator.Lang.Blocks.BlockLogic.PropertyAdapterNamespaceWrapperForPE"/> class.
        /// </summary>
        /// <param name="innerAdapterGetter">The inner adapter getter.</param>
        /// <exception cref="System.ArgumentNullException">innerAdapterGetter</exception>
        public PropertyAdapterNamespaceWrapperForPE(Func<IPropertyAdapter> innerAdapterGetter)
        {
            // The getter is required up front, because InnerAdapter and ReloadInnerAdapterCache
            // call it without a null check.
            m_InnerAdapterGetter = innerAdapterGetter ?? throw new ArgumentNullException(nameof(innerAdapterGetter));
        }

        /// <summary>
        /// Reloads the inner adapter cache.
        /// </summary>
        protected override void ReloadInnerAdapterCache()
        {
            // The cache is cleared before the getter is called. If the getter throws, the cache is
            // left empty, so the next InnerAdapter read retries instead of returning the stale
            // adapter.
            InnerAdapterCache = null;
            InnerAdapterCache = m_InnerAdapterGetter();
        }

        /// <summary>
        /// Validates whether the specified value is valid for the property in the given context.
        /// </summary>
        /// <param name="inputValue">Value to validate.</param>
        /// <param name="typeContext">Context in which to perform the validation.</param>
        /// <param name="cultureInfo">Culture to perform the validation.</param>
        /// <param name="errorInfo">
        /// <see cref="T:Siemens.Automation.Basics.DataBinding.IErrorInfo" />
        /// describing the cause if the value is invalid for the property.
        /// </param>
        /// <returns>
        /// true if the inputValue is valid; otherwise, false
        /// </returns>
        public bool ValidateValue(object inputValue, ITypeDescriptorContext typeContext, CultureInfo cultureInfo, IErrorInfo errorInfo)
        {
            // Validation is delegated entirely to the current inner adapter, which can change
            // after a cache reload.
            return PropertyValidateValueImplementation.ValidateValue(inputValue, typeContext, cultureInfo, errorInfo);
        }
    }
}
