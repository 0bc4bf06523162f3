/*
 * Binds a boolean checkbox to the PnPROFIEnergyUse attribute of a virtual submodule. The submodule
 * comes from the first address container for Name, or from the local submodule by position number
 * when there is none. The adapter is built lazily and cached. It is enabled only if the object
 * three parent links above the submodule has PnIoIDevicePROFIEnergySupported set. Reads give false
 * while the interface submodule is missing or deleted, and writes set the attribute directly.
 */
using System;
using System.Linq;
using Siemens.Automation.Basics;
using Siemens.Automation.Basics.DataBinding;
using Siemens.Automation.CommonServices;
using Siemens.Automation.ObjectFrame;
using System.ComponentModel;
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.Basics.Basics.Actions;
using Siemens.Welrator.HwConfiguration.Basics.Utilities;
using Siemens.Welrator.HwConfiguration.Basics.Utilities.AddressMapping;
using Siemens.Welrator.HwConfiguration.Basics.Utilities.Addresses;
using Siemens.Welrator.HwConfiguration.PNFunctions.Common;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.IDevice.Details
{
    /// <summary>
    /// Controller for the checkbox for PROFIenergy
    /// </summary>
    internal class IDevicePROFIEnergyController : DetailsPropertyControllerBase
    {
        /// <summary>
        /// Cached after the first access, so the enabled state is fixed from then on.
        /// </summary>
        private IPropertyAdapter m_PropertyAdapter;

        internal IDevicePROFIEnergyController(IDetailsControllerBase detailsController) : base("PROFIEnergyCheckbox", typeof(bool), detailsController)
        {
        }

        protected override IPropertyAdapter PropertyAdapterInternal
        {
            get
            {
                if (m_PropertyAdapter == null)
                {
                    // The adapter is bound directly to the submodule's object, so a virtual
                    // submodule must be resolvable the first time the adapter is requested.
                    IConfigBase virtualSubmodul = GetVirtualSubmodul();
                    ThinPropertyAdapter result = new ThinPropertyAdapter(virtualSubmodul, virtualSubmodul.CoreObject);

                    result.PropertyName = Name;
                    result.PropertyType = Type;
                    // The converter matches Type, so string input from the UI converts to bool.
                    result.TypeConverter = TypeDescriptor.GetConverter(Type);
                    result.GetHandler = new GetPropertyCallback(GetHandler);
                    result.SetHandler = new SetPropertyCallback(SetHandler);

                    // Three ParentObject steps up from the virtual submodule; the support flag is
                    // read on that ancestor.
                    IConfigObject deviceItem = virtualSubmodul.LinkAccess.ParentObject
                        .LinkAccess.ParentObject
                        .LinkAccess.ParentObject;
                    bool profienergySupported = deviceItem.AttributeAccess.GetAnyAttribute<bool>(
                        "PnIoIDevicePROFIEnergySupported",
                           new AttributeAccessCode(),
                           false);

                    // A missing attribute defaults to false, which leaves the checkbox disabled.
                    result.Enable = profienergySupported;

                    m_PropertyAdapter = result;
                }

                return m_PropertyAdapter;
            }
        }

        protected void SetHandler(PropertyAdapterBase adapter, object propertyValue)
        {
            IConfigBase virtualSubmodul = GetVirtualSubmodul();
            // If no submodule can be resolved, the write is silently ignored.
            if (virtualSubmodul == null) return;

            // propertyValue must be a boxed bool; null or any other type makes this unboxing
            // throw.
            bool value = (bool)propertyValue;
            virtualSubmodul.AttributeAccess.SetAnyAttribute<bool>("PnPROFIEnergyUse", value);
        }

        protected object GetHandler(PropertyAdapterBase adapter)
        {
            bool value = false;
            ICoreObject coreObject = DetailsController?.InterfaceSubmodule?.CoreObject;
            // When the interface submodule is missing or deleted, the getter returns false without
            // resolving the virtual submodule.
            if (coreObject != null && !coreObject.IsDeleted)
            {
                IConfigBase virtualSubmodul = GetVirtualSubmodul();
                // Unlike SetHandler, a live interface with no resolvable virtual submodule is
                // treated as an error here.
                if (virtualSubmodul == null) throw new ArgumentException("The virtual-submodul is null");
                value = virtualSubmodul.AttributeAccess.GetAnyAttribute<bool>(
                    "PnPROFIEnergyUse",
                    new AttributeAccessCode(), false);
            }
            return value;
        }

        private IConfigBase GetVirtualSubmodul()
        {
            // FirstOrDefault gives null when no container matches Name, which selects the
            // position-number fallback.
            IPropertyContainer pc = DetailsController.GetAddressObjectsByPropertyAdapterNamePC(Name).FirstOrDefault();
            IConfigBase ibaseVirtualSubmodul = null;
            if (pc == null)
            {
                ibaseVirtualSubmodul = DetailsController.GetLocalSubmoduleByPositionnumber();
            }
            else
            { 
                ibaseVirtualSubmodul = (IConfigBase)pc.GetAddresseeConfigObject(true);
            }
            return ibaseVirtualSubmodul;
        }

        protected override void DescriptionProvider(PropertyAdapterBase propertyAdapter, ICommand command, out MultiLanguageString simpleDescription,
            out MultiLanguageString detailedDescription, out MultiLanguageString tooltipText)
        {
            if (command == null)
            {
                simpleDescription = "default";
                detailedDescription = "default";
                tooltipText = "default";
            }
            else
            {
                // The null check only matters in this branch, because the other branch never reads
                // propertyAdapter.
                if (propertyAdapter == null)
                {
                    throw new ArgumentNullException(nameof(propertyAdapter));
                }

                if (propertyAdapter.PropertyName == Name)
                {
                    // The undo label combines the modify template, the PROFIenergy text, the
                    // transfer-area text and the submodule name; ?. keeps a missing submodule from
                    // throwing here.
                    simpleDescription = new MultiLanguageString("Undo_Modify", typeof(Siemens.Welrator.HwConfiguration.PNFunctions.PNFunctions),
                          new MultiLanguageString("TextPROFIEnergyUse", typeof(PnVirtualDeviceDialogController)),
                          new MultiLanguageString("Undo_IDeviceTransferArea", typeof(Siemens.Welrator.HwConfiguration.PNFunctions.PNFunctions)),
                          AttributeUtilities.GetName(DetailsController.GetLocalSubmoduleByPositionnumber()?.CoreObject));
                    detailedDescription = "ReturnDetailedDescription";
                    tooltipText = "ReturnTooltipText";

                }
                else
                {
                    simpleDescription = "default";
                    detailedDescription = "default";
                    tooltipText = "default";
                }
            }
        }
    }
}
