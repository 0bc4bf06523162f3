using System;
using Siemens.Automation.Basics;
using Siemens.Automation.Basics.DataBinding;
using Siemens.Welrator.HwConfiguration.Basics.Basics.Actions;

namespace Siemens.Welrator.HwConfiguration.Basics.Utilities.AddressMapping
{
    /// <summary>The process image part of a transfer area on one side and direction (control <c>{prefix}ProcessImage{suffix}</c>).</summary>
    public abstract class ProcessImageController : DetailsPropertyControllerBase
    {
        private ThinPropertyAdapter m_PropertyAdapter;

        protected ProcessImageController(string prefix, string suffix, IDetailsControllerBase detailsController)
            : base(prefix, "ProcessImage", suffix, typeof(MultiLanguageString), detailsController)
        {
        }

        /// <summary>Whether the process image may not be changed; writable by default.</summary>
        public virtual bool ReadOnly => false;

        protected override IPropertyAdapter PropertyAdapterInternal => m_PropertyAdapter ?? (m_PropertyAdapter = CreateHandledPropertyAdapter(null));
    }
}
