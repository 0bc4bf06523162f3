/*
 * Supplies the length property adapter for one I-Device transfer area, choosing which
 * address-range attribute of which object it binds to and whether it may be edited. A proxy device
 * assigned outside the project gets a disabled adapter. Otherwise the adapter is built once and
 * cached: with no address object it comes from the local submodule; with one it is either a
 * read-only adapter over the virtual submodule, read by GetHandler, or an editable adapter from
 * IDeviceUtility. GetHandler reads through the cached adapter, so the getter must have run first.
 */
using System;
using Siemens.Automation.Basics.DataBinding;
using Siemens.Welrator.HwConfiguration.Basics.Basics.Actions;
using Siemens.Welrator.HwConfiguration.Basics.Utilities;
using Siemens.Welrator.HwConfiguration.BusinessLogic.Constants;
using System.Linq;
using Siemens.Welrator.HwConfiguration.Basics.Utilities.AddressMapping;
using Siemens.Welrator.HwConfiguration.Basics.Utilities.Addresses;
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using AttributeValues = Siemens.Welrator.HwConfiguration.BusinessLogic.Constants.AttributeValues;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.IDevice.Details
{
	class IDeviceLengthController : LengthController
	{
		/// <summary>
		/// Supplies PossibleTypeElements for the read-only check; set once in the constructor.
		/// </summary>
		private IAddressMapController m_AddressMapController;
		/// <summary>
		/// Once set, later accesses reuse this adapter unless the proxy check at the top of the
		/// getter applies.
		/// </summary>
		private IPropertyAdapter m_PropertyAdapter;

		/// <summary>
		/// Creates a new instance of the <c>IDeviceLengthController</c> class.
		/// </summary>
		internal IDeviceLengthController(string suffix, IDetailsControllerBase detailsController, IAddressMapController addressMapController)
			: base(suffix, detailsController)
		{
			m_AddressMapController = addressMapController;
		}

		/// <summary>
		/// Gets the property adapter from the respective command object.
		/// </summary>
		protected override IPropertyAdapter PropertyAdapterInternal
		{
			get
			{
				// Checked before the cache on every access, so the disabled adapter wins even
				// after another adapter was cached; the disabled adapter is created anew each time
				// and never stored.
				if (this.IsOutsideProjectProxyTA())
				{
					return new ThinPropertyAdapter(null, null) { Enable = false };
				}

				if (m_PropertyAdapter == null)
				{
					var propertyContainer = this.DetailsController.
					GetAddressObjectsByPropertyAdapterNamePC(this.Name).FirstOrDefault();

					if (propertyContainer == null)
					{
						// only executed when no address object is available
						var submodule = this.DetailsController.GetLocalSubmoduleByPositionnumber();
						if (submodule == null)
						{
							// The cache is still empty here, so null is returned and the next
							// access repeats the lookup.
							return m_PropertyAdapter;
						}
						// A stored value of 1, which is also the default when the attribute cannot
						// be read, selects InAddressRangeUI; any other value selects
						// OutAddressRangeUI.
						int previousIoType = submodule.AttributeAccess.GetAnyAttribute<int>("PnVirtualSubmoduleGuiForwardIoTypeStorage", new AttributeAccessCode(), 1);
						m_PropertyAdapter =
							MDDUtility.GetXddPropertyAdapter(
								submodule,
								previousIoType == 1 ? "InAddressRangeUI"
								 : "OutAddressRangeUI");
					}
					else
					{
						// Input selects the input range attribute; every other IO type, Null
						// included, selects the output one.
						string attributeName =
							propertyContainer.GetIoType() == AttributeValues.IoType.Input
							? "InAddressRangeUI"
							: "OutAddressRangeUI";

						var virtualSubmodule = propertyContainer.
						GetAddresseeConfigObject(true);

						bool isReadonly = AddressMappingUtility.IsReadonlyAttribute(attributeName, virtualSubmodule,
						 this.DetailsController.InterfaceSubmodule, m_AddressMapController.PossibleTypeElements);

						// System HMI interfaces are shown read-only whatever isReadonly says.
						if (Subtype.IsSystemHMI(this.DetailsController.InterfaceSubmodule) ||
							isReadonly)
						{
							ThinPropertyAdapter thinPropertyAdapter = new ThinPropertyAdapter(
								virtualSubmodule,
								virtualSubmodule.ConfigObject.CoreObject);
							thinPropertyAdapter.PropertyName = attributeName;
							thinPropertyAdapter.PropertyType = typeof(int);
							thinPropertyAdapter.ReadOnly = true;
							// Only this branch routes reads through GetHandler; the other adapters
							// come from MDDUtility or IDeviceUtility.
							thinPropertyAdapter.GetHandler = GetHandler;
							m_PropertyAdapter = thinPropertyAdapter;
						}
						else
						{
							m_PropertyAdapter = IDeviceUtility.GetXddPropertyAdapter(
								AddressMappingUtilityAddressAttribute.Byte, propertyContainer);
						}
					}
				}
				return m_PropertyAdapter;
			}
		}

		protected override object GetHandler(PropertyAdapterBase adapter)
		{
			// Reads the attribute named by the cached adapter from that adapter's owner, returning
			// -1 if it cannot be read; the adapter passed in is not used.
			return ((IConfigObject)this.m_PropertyAdapter.PropertyOwner).
			   AttributeAccess.GetAnyAttribute<int>(this.m_PropertyAdapter.PropertyName,
			   new AttributeAccessCode(), -1);
		}

		private bool IsOutsideProjectProxyTA()
		{
			IConfigBase localSubmodule = this.DetailsController.GetLocalSubmoduleByPositionnumber();
			if (IDeviceUtility.BelongsToProxyDevice(localSubmodule) && IDeviceUtility.IsAssignedOutsideProject(localSubmodule))
			{
				return true;
			}
			return false;
		}

	}
}
