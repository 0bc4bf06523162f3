using System;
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
    }
}
