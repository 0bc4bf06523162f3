using System;
using Siemens.Automation.Basics.DataBinding;
using Siemens.Welrator.HwConfiguration.Basics.Basics.Actions;

namespace Siemens.Welrator.HwConfiguration.Basics.Utilities.AddressMapping
{
    /// <summary>The comment of a transfer area in one direction (control <c>Comment{suffix}</c>).</summary>
    public abstract class CommentController : DetailsPropertyControllerBase
    {
        protected CommentController(string suffix, IDetailsControllerBase detailsController)
            : base(string.Empty, "Comment", suffix, typeof(string), detailsController)
        {
        }
    }
}
