using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Welrator.HwConfiguration.Basics.Utilities;
using Siemens.Automation.Basics.DataBinding;
using Siemens.Welrator.HwConfiguration.BusinessLogic.Constants;
using Siemens.Automation.Basics;
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.Basics.Basics.Actions;
using Siemens.Welrator.HwConfiguration.Basics.Utilities.Addresses;
using Siemens.Welrator.HwConfiguration.Basics.Utilities.AddressMapping;
using AttributeValues = Siemens.Welrator.HwConfiguration.BusinessLogic.Constants.AttributeValues;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.IDevice.Details
{
	/// <summary>
	/// Transfer-area IO type editor; the value offered is always Input or Output, and a change is
	/// written to a different attribute depending on whether the virtual submodule currently has an
	/// IO type.
	/// </summary>
	class IDeviceIOTypeController : IOTypeController
	{
		private IPropertyAdapter m_PropertyAdapter;

		/// <summary>
		/// Creates a new instance of the <c>IDeviceIOTypeController</c> class
		/// </summary>
		/// <param name="prefix">Prefix of the controls member name (e.g. superordinate field member name)</param>
		/// <param name="suffix">Suffix of the control member name (e.g. field member name)</param>
		/// <param name="detailsController">the details controller of the controller</param>
		/// <param name="iqCurrentMnemonicString">implementation of the <see cref="IQCurrentMnemonicString"/> interface.</param>
		internal IDeviceIOTypeController(string prefix, string suffix, IDetailsControllerBase detailsController, IQCurrentMnemonicString iqCurrentMnemonicString)
			: base(prefix, suffix, detailsController, iqCurrentMnemonicString)
		{
		}

		/// <summary>
		/// Gets the property adapter of the IO type. It is read-only when the transfer area has no IO type
		/// or the communication of the interface submodule is read-only.
		/// </summary>
		protected override IPropertyAdapter PropertyAdapterInternal
		{
			get
			{
				// The adapter is built once and cached, so the read-only flag reflects the state
				// at first access and is not re-evaluated afterwards.
				if (m_PropertyAdapter == null)
				{
					ThinPropertyAdapter thinPropertyAdapter = this.CreateThinPropertyAdapter(null);
					thinPropertyAdapter.GetHandler = GetHandler;
					thinPropertyAdapter.SetHandler = SetHandler;

					// Only the first address object registered under this adapter name is
					// considered; with none, the adapter stays writable because the read-only
					// check is skipped.
					IPropertyContainer propertyContainer = this.DetailsController.GetAddressObjectsByPropertyAdapterNamePC(
					this.Name).FirstOrDefault();
					IConfigBase virtualSubmodule = (IConfigBase)propertyContainer?.GetAddresseeConfigObject(true);

					if (virtualSubmodule != null)
					{
						// Read-only when the virtual submodule has no IO type yet or the interface
						// submodule's address-mapping communication cannot be changed.
						thinPropertyAdapter.ReadOnly =
							IDeviceUtility.GetIoType(virtualSubmodule) == AttributeValues.IoType.Null
							|| AddressMappingUtility.IsAMCommunicationReadOnly(this.DetailsController.InterfaceSubmodule);
					}
					m_PropertyAdapter = thinPropertyAdapter;
				}
				return m_PropertyAdapter;
			}
		}

		/// <summary>
		/// Specializes the <see cref="M:Siemens.Welrator.HwConfiguration.Basics.Utilities.AddressMapping.IOTypeController.GetHandler(Siemens.Welrator.HwConfiguration.Basics.Basics.Actions.PropertyAdapterBase)" /> method.
		/// </summary>
		/// <param name="adapter">The adapter.</param>
		/// <returns>
		/// The IO type available for the respective interface submodule as Input or Output
		/// </returns>
		protected override object GetHandler(PropertyAdapterBase adapter)
		{
			// The choice list is filled lazily on the first read and then kept on the adapter, so
			// repeated reads do not add duplicate entries.
			if (adapter.NamedValues == null)
			{
				adapter.NamedValues = new List<NamedValue>();
				adapter.NamedValues.Add(new NamedValue(IQCurrentMnemonicString.Input, IQCurrentMnemonicString.Input));
				adapter.NamedValues.Add(new NamedValue(IQCurrentMnemonicString.Output, IQCurrentMnemonicString.Output));
			}
			IPropertyContainer propertyContainer = this.DetailsController.GetAddressObjectsByPropertyAdapterNamePC(
			this.Name).FirstOrDefault();

			if (propertyContainer != null)
			{
				IConfigBase virtualSubmodule =
				(IConfigBase)propertyContainer.GetAddresseeConfigObject(true);

				// Enable is refreshed on every read, unlike the cached read-only flag, so it
				// tracks a virtual submodule losing or gaining its IO type.
				adapter.Enable =
				!(IDeviceUtility.GetIoType(virtualSubmodule) == AttributeValues.IoType.Null);

				// The address object's IO type is passed as its integer value to get the
				// Input/Output display name.
				int src = (int)
				propertyContainer.GetIoType();
				return base.IqNameFromIoType(src);
			}
			// With no address object, an empty string is shown rather than a default direction.
			return "";
		}

		/// <summary>
		/// Specializes the <see cref="M:Siemens.Welrator.HwConfiguration.Basics.Utilities.AddressMapping.IOTypeController.SetHandler(Siemens.Welrator.HwConfiguration.Basics.Basics.Actions.PropertyAdapterBase,System.Object)" /> method.
		/// </summary>
		/// <param name="adapter">The adapter.</param>
		/// <param name="propertyValue">The property value.</param>
		protected override void SetHandler(PropertyAdapterBase adapter, object propertyValue)
		{
			MultiLanguageString multiLanguageString = propertyValue as MultiLanguageString;
			// With no address object, FirstOrDefault returns null and nothing is written.
			IConfigBase configBase = (IConfigBase)this.DetailsController.GetAddressObjectsByPropertyAdapterNamePC(this.Name).
			   FirstOrDefault()?.GetAddresseeConfigObject(true);
			if (configBase == null)
			{
				return;
			}
			// With no IO type set yet, the choice goes to the forward attribute instead of
			// "IoType", so the submodule's IO type itself stays unset.
			if (IDeviceUtility.GetIoType(configBase) == AttributeValues.IoType.Null)
			{
				configBase.AttributeAccess.SetAnyAttribute<int>("PnVirtualSubmoduleGuiForwardIoType", (int)base.IoTypeFromIqName(multiLanguageString));
			}
			else
			{
				configBase.AttributeAccess.SetAnyAttribute<int>("IoType", (int)base.IoTypeFromIqName(multiLanguageString));
			}
			// All controls are refreshed because the IO type decides which length attribute and
			// which values the other fields show.
			base.DetailsController.UpdateAllControls();
		}

		/// <summary>
		/// Specializes the <see cref="M:Siemens.Welrator.HwConfiguration.Basics.Utilities.AddressMapping.IOTypeController.DescriptionProvider(Siemens.Welrator.HwConfiguration.Basics.Basics.Actions.PropertyAdapterBase,Siemens.Automation.CommonServices.ICommand,Siemens.Automation.Basics.MultiLanguageString@,Siemens.Automation.Basics.MultiLanguageString@,Siemens.Automation.Basics.MultiLanguageString@)" /> method.
		/// </summary>
		/// <param name="propertyAdapter">The property adapter.</param>
		/// <param name="command">The command.</param>
		/// <param name="simpleDescription">The simple description.</param>
		/// <param name="detailedDescription">The detailed description.</param>
		/// <param name="tooltipText">The tooltip text.</param>
		protected override void DescriptionProvider(PropertyAdapterBase propertyAdapter, Siemens.Automation.CommonServices.ICommand command, out MultiLanguageString simpleDescription, out MultiLanguageString detailedDescription, out MultiLanguageString tooltipText)
		{
			// Without a command there is nothing to undo, so placeholder texts are returned.
			if (command == null)
			{
				simpleDescription = "default";
				detailedDescription = "default";
				tooltipText = "default";
				return;
			}
			// Undo text names the edited field and the local submodule; this needs a local
			// submodule at the current position number, otherwise it throws.
			if (propertyAdapter.PropertyName == this.Name)
			{
				simpleDescription = new MultiLanguageString("Undo_Modify", typeof(Siemens.Welrator.HwConfiguration.PNFunctions.PNFunctions),
					new MultiLanguageString("TextIoType", typeof(PnVirtualDeviceDialogController)),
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
	}
}
