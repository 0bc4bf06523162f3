/*
 * Shows, read-only, the subslot number of the virtual submodule behind the address of a details
 * row. The adapter is created once, but every read runs GetHandler, which looks the address up
 * again. The shown number therefore follows the current configuration rather than a value captured
 * when the adapter was created.
 */
using System.Linq;
using Siemens.Automation.Basics.DataBinding;
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.Basics.Basics.Actions;
using Siemens.Welrator.HwConfiguration.Basics.Utilities.Addresses;
using Siemens.Welrator.HwConfiguration.Basics.Utilities.AddressMapping;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.IDevice.Details
{
    /// <summary>
    /// The subslot of a transfer area in the details of an I-device: the subslot number ("PnSubslotNumber") of the
    /// virtual submodule of the address; read-only.
    /// </summary>
    internal class IDeviceVirtualSubSlotController : DetailsPropertyControllerBase
    {
        private ThinPropertyAdapter m_PropertyAdapter;

        internal IDeviceVirtualSubSlotController(string prefix, string suffix, IDetailsControllerBase detailsController)
            : base(prefix, "PnSubslotNumber", suffix, typeof(int), detailsController)
        {
        }

        protected override IPropertyAdapter PropertyAdapterInternal
        {
            get
            {
                if (m_PropertyAdapter == null)
                {
                    ThinPropertyAdapter result = CreateThinPropertyAdapter(null);
                    result.GetHandler = GetHandler;
                    result.ReadOnly = true;
                    m_PropertyAdapter = result;
                }
                return m_PropertyAdapter;
            }
        }

        protected override object GetHandler(PropertyAdapterBase adapter)
        {
            // Only the first address registered under this adapter's name is used, and the rest
            // are ignored.
            IPropertyContainer address = DetailsController.GetAddressObjectsByPropertyAdapterNamePC(Name).FirstOrDefault();
            IConfigBase virtualSubmodule = (IConfigBase)address?.GetAddresseeConfigObject(true);
            // When there is no address or no addressee object, 0 is shown, the same default that
            // is passed for the attribute.
            return virtualSubmodule == null ? 0 : virtualSubmodule.AttributeAccess.GetAnyAttribute("PnSubslotNumber", new AttributeAccessCode(), 0);
        }
    }
}
