/*
 * Lets the transfer-area name of an I-Device be read and edited. The getter reuses the base
 * adapter but recomputes its read-only flag on every access from the possible type elements of the
 * address map controller. Reads and writes both resolve the adapter's core object to a config
 * object through the interface submodule's facade; writes go through
 * IDeviceUtility.SetTransferAreaName with the I-Device use subslot and then refresh all controls.
 * DescriptionProvider supplies the undo text for a rename.
 */
using System;
using Siemens.Automation.Basics;
using Siemens.Automation.Basics.DataBinding;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.HwConfiguration.Basics.Basics.Actions;
using Siemens.Welrator.HwConfiguration.Basics.Utilities;
using Siemens.Welrator.HwConfiguration.Basics.Utilities.AddressMapping;
using Siemens.Welrator.HwConfiguration.PNFunctions.Common;
using Siemens.Welrator.HwConfiguration.Basics.Basics;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.IDevice.Details
{
	/// <summary>
	/// Edit name of the ProcessImageInput / Output
	/// </summary>
	class IDeviceNameController : NameController
	{
		/// <summary>
		/// Source of PossibleTypeElements for the read-only check.
		/// </summary>
		private IAddressMapController m_AddressMapController;

		/// <summary>
		/// Creates a new instance of the <c>IDeviceNameController</c> class.
		/// </summary>
		internal IDeviceNameController(IDetailsControllerBase detailsController, ICoreObject module,
			IAddressMapController addressMapController)
			: base(detailsController, module)
		{
			m_AddressMapController = addressMapController;
		}

		protected override IPropertyAdapter PropertyAdapterInternal
		{
			get
			{
				ThinPropertyAdapter externalPropertyAdapter =
					base.PropertyAdapterInternal as ThinPropertyAdapter;
				// Set on each access and not cached, so a change in the read-only state shows the
				// next time the adapter is fetched.
				externalPropertyAdapter.ReadOnly = IDeviceUtility.IsAttributeReadOnly(this.DetailsController, m_AddressMapController.PossibleTypeElements, this.Name);
				return externalPropertyAdapter;
			}
		}

		protected override object GetHandler(PropertyAdapterBase adapter)
		{
			if (adapter == null)
			{
				throw new ArgumentNullException("adapter");
			}

			// Returns an empty string when Name cannot be read.
			return this.DetailsController.InterfaceSubmodule.HwcnBasicsFacade
				.GetConfigObject(adapter.CoreObject).AttributeAccess.GetAnyAttribute<string>(
					"Name",
					new AttributeAccessCode(),
					string.Empty);
		}

		protected override void SetHandler(PropertyAdapterBase adapter, object propertyValue)
		{
			// A null value returns before the adapter check, so a null value with a null adapter
			// does not throw.
			if (propertyValue == null)
			{
				return;
			}
			if (adapter == null)
			{
				throw new ArgumentNullException("adapter");
			}
			IConfigObject configObj = this.DetailsController.InterfaceSubmodule.HwcnBasicsFacade
				.GetConfigObject(adapter.CoreObject);
			if (configObj != null)
			{
				IDeviceUtility.SetTransferAreaName(configObj,
				propertyValue, this.DetailsController.InterfaceSubmodule.GetIDeviceUseSubslot());
				// The refresh runs only when a config object was found.
				this.DetailsController.UpdateAllControls();
			}
		}

		protected override void DescriptionProvider(PropertyAdapterBase propertyAdapter, Automation.CommonServices.ICommand command, out MultiLanguageString simpleDescription, out MultiLanguageString detailedDescription, out MultiLanguageString tooltipText)
		{
			// Without a command every text is the literal default, as it is for any adapter whose
			// name differs from this controller's.
			if (command == null)
			{
				simpleDescription = "default";
				detailedDescription = "default";
				tooltipText = "default";
				return;
			}
			if (propertyAdapter.PropertyName == this.Name)
			{
				// The rename undo text embeds the adapter's current PropertyValue.
				simpleDescription = new MultiLanguageString("Undo_Rename", typeof(Siemens.Welrator.HwConfiguration.PNFunctions.PNFunctions),
									new MultiLanguageString("Heading_TransferArea", typeof(PnVirtualDeviceDialogController)),
									propertyAdapter.PropertyValue);
				detailedDescription = "ReturnDetailedDescription";
				tooltipText = "ReturnTooltipText";
				return;
			}
			simpleDescription = "default";
			detailedDescription = "default";
			tooltipText = "default";
		}
	}
}
