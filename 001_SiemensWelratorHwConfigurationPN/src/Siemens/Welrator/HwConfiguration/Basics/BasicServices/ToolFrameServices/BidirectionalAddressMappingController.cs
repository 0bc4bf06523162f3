using Siemens.Automation.Basics.DataBinding;
using Siemens.Welrator.HwConfiguration.Basics.Basics.Actions;
using Siemens.Welrator.HwConfiguration.Basics.Utilities.AddressMapping;

namespace Siemens.Welrator.HwConfiguration.Basics.BasicServices.ToolFrameServices
{
    /// <summary>
    /// The check box of the details of an address mapping that maps a transfer area in both directions
    /// (control <c>BidirectionalAddressMapping</c>).
    /// </summary>
    public abstract class BidirectionalAddressMappingController : DetailsPropertyControllerBase
    {
        private ThinPropertyAdapter m_PropertyAdapter;

        protected BidirectionalAddressMappingController(IDetailsControllerBase detailsController)
            : base(string.Empty, "BidirectionalAddressMapping", string.Empty, typeof(bool), detailsController)
        {
        }

        protected override IPropertyAdapter PropertyAdapterInternal => m_PropertyAdapter ?? (m_PropertyAdapter = CreateHandledPropertyAdapter(null));
    }
}
