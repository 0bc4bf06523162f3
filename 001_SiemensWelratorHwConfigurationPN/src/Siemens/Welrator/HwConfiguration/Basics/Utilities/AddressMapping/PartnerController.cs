/*
 * Shows the partner of a transfer area through one adapter, created on the first read and marked
 * read-only, so the details view cannot edit it.
 */
using System;
using Siemens.Automation.Basics.DataBinding;
using Siemens.Welrator.HwConfiguration.Basics.Basics.Actions;

namespace Siemens.Welrator.HwConfiguration.Basics.Utilities.AddressMapping
{
    /// <summary>The partner (the controller on the other side) of a transfer area (control <c>{prefix}Partner{suffix}</c>), shown read-only.</summary>
    public abstract class PartnerController : DetailsPropertyControllerBase
    {
        /// <summary>
        /// Null until the first read of PropertyAdapterInternal, then reused.
        /// </summary>
        private ThinPropertyAdapter m_PropertyAdapter;

        protected PartnerController(string prefix, string suffix, IDetailsControllerBase detailsController)
            : base(prefix, "Partner", suffix, typeof(string), detailsController)
        {
        }

        protected override IPropertyAdapter PropertyAdapterInternal
        {
            get
            {
                // ReadOnly is set right after creation and before the adapter is returned, so no
                // caller ever gets a writable one.
                if (m_PropertyAdapter == null)
                {
                    m_PropertyAdapter = CreateHandledPropertyAdapter(null);
                    m_PropertyAdapter.ReadOnly = true;
                }
                return m_PropertyAdapter;
            }
        }
    }
}
