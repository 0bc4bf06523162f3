using System;
using Siemens.Automation.Basics.DataBinding;
using Siemens.Welrator.HwConfiguration.Basics.Basics.Actions;

namespace Siemens.Welrator.HwConfiguration.Basics.Utilities.AddressMapping
{
    /// <summary>The length of a transfer area in one direction (control <c>Length{suffix}</c>).</summary>
    public abstract class LengthController : DetailsPropertyControllerBase
    {
        protected LengthController(string suffix, IDetailsControllerBase detailsController)
            : base(string.Empty, "Length", suffix, typeof(int), detailsController)
        {
        }
    }
}
