using System;
using System.ComponentModel;
using System.Globalization;
using Siemens.Automation.Basics.DataBinding;
using Siemens.Welrator.HwConfiguration.Basics.Basics.Actions;

namespace Siemens.Welrator.HwConfiguration.Basics.Utilities.AddressMapping
{
    /// <summary>
    /// The start address of a transfer area on one side and direction (control <c>{prefix}Address{suffix}</c>); the
    /// derived controller builds the adapter and writes the address through the address object's xdd adapter.
    /// </summary>
    public abstract class AddressController : DetailsPropertyControllerBase
    {
        protected AddressController(string prefix, string suffix, IDetailsControllerBase detailsController)
            : base(prefix, "Address", suffix, typeof(int), detailsController)
        {
        }

        /// <summary>The xdd adapter the address is written through; none by default.</summary>
        protected virtual IPropertyAdapter XddPropertyAdapterInternal => null;

        /// <summary>Checks an entered address as the xdd adapter the address is written through checks it; any address without one.</summary>
        protected bool SecondLevelValidationAddress(object inputValue, ITypeDescriptorContext typeContext, CultureInfo cultureInfo, IErrorInfo errorInfo)
        {
            var validator = XddPropertyAdapterInternal?.GetService(typeof(IPropertyValidateValue)) as IPropertyValidateValue;
            return validator == null || validator.ValidateValue(inputValue, typeContext, cultureInfo, errorInfo);
        }
    }
}
