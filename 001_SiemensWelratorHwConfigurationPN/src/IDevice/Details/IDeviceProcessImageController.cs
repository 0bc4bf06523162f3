/*
 * Provides the process image property for an I-Device transfer area. Its read-only state comes
 * from IDeviceUtility.IsAttributeReadOnly with the possible type elements of the address map
 * controller and is evaluated fresh on every read of ReadOnly. The adapter getter copies that
 * value onto the base adapter each time it is fetched. DescriptionProvider builds the undo text
 * for a process image change, naming the local submodule at the position number.
 */
using Siemens.Welrator.HwConfiguration.Basics.Basics.Actions;
using Siemens.Welrator.HwConfiguration.Basics.Utilities;
using Siemens.Automation.Basics.DataBinding;
using Siemens.Automation.Basics;
using Siemens.Welrator.HwConfiguration.Basics.Utilities.AddressMapping;
using System;
using Siemens.Automation.CommonServices;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.IDevice.Details
{
	class IDeviceProcessImageController : ProcessImageController
	{
		private IAddressMapController m_AddressMapController;

		/// <summary>
		/// Creates a new instance of the <c>IDeviceProcessImageController</c> class.
		/// </summary>
		internal IDeviceProcessImageController(string prefix, string suffix, IDetailsControllerBase detailsController, IAddressMapController addressMapController)
			: base(prefix, suffix, detailsController)
		{
			m_AddressMapController = addressMapController;
		}

		protected override IPropertyAdapter PropertyAdapterInternal
		{
			get
			{
				ThinPropertyAdapter externalPropertyAdapter =
					base.PropertyAdapterInternal as ThinPropertyAdapter;
				if (externalPropertyAdapter != null)
				{
					// Reapplied on each access so the adapter follows the current read-only state.
					externalPropertyAdapter.ReadOnly = this.ReadOnly;
				}
				return externalPropertyAdapter;
			}
		}

		protected override void DescriptionProvider(PropertyAdapterBase propertyAdapter, Automation.CommonServices.ICommand command, out MultiLanguageString simpleDescription, out MultiLanguageString detailedDescription, out MultiLanguageString tooltipText)
		{
			if (command == null)
			{
				simpleDescription = "default";
				detailedDescription = "default";
				tooltipText = "default";
				return;
			}
			// Checked only once a command is present; without one the adapter is never touched.
			if (propertyAdapter == null)
			{
				throw new ArgumentNullException("propertyAdapter");
			}
			if (propertyAdapter.PropertyName == this.Name)
			{
				simpleDescription = new MultiLanguageString("Undo_Modify", typeof(Siemens.Welrator.HwConfiguration.PNFunctions.PNFunctions),
					new MultiLanguageString("TextProcessImage", typeof(PnVirtualDeviceDialogController)),
					new MultiLanguageString("Undo_IDeviceTransferArea", typeof(Siemens.Welrator.HwConfiguration.PNFunctions.PNFunctions)),
					this.DetailsController.GetLocalSubmoduleByPositionnumber().CoreObject.GetName());
				detailedDescription = "ReturnDetailedDescription";
				tooltipText = "ReturnTooltipText";
				return;
			}
			simpleDescription = "default";
			detailedDescription = "default";
			tooltipText = "default";
		}

		public override bool ReadOnly
		{
			get
			{
				// Not cached: each read queries IDeviceUtility again.
				return IDeviceUtility.IsAttributeReadOnly(this.DetailsController, m_AddressMapController.PossibleTypeElements, this.Name);
			}
		}
	}
}
