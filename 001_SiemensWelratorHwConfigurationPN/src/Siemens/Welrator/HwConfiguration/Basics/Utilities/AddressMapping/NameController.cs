/*
 * Binds the name of a transfer area to the module given at construction, through one adapter kept
 * for the controller's lifetime.
 */
using System;
using Siemens.Automation.Basics.DataBinding;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.HwConfiguration.Basics.Basics.Actions;

namespace Siemens.Welrator.HwConfiguration.Basics.Utilities.AddressMapping
{
    /// <summary>The name of a transfer area (control <c>Name</c>); its adapter belongs to the transfer area's submodule.</summary>
    public abstract class NameController : DetailsPropertyControllerBase
    {
        private readonly ICoreObject m_Module;
        /// <summary>
        /// Null until the first read; later reads return the same adapter.
        /// </summary>
        private ThinPropertyAdapter m_PropertyAdapter;

        protected NameController(IDetailsControllerBase detailsController, ICoreObject module)
            : base("Name", typeof(string), detailsController)
        {
            m_Module = module;
        }

        /// <summary>
        /// Passes the module here, where the partner and process image controllers pass null.
        /// </summary>
        protected override IPropertyAdapter PropertyAdapterInternal => m_PropertyAdapter ?? (m_PropertyAdapter = CreateHandledPropertyAdapter(m_Module));
    }
}
