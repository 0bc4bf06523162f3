using Siemens.Welrator.Safety.Hwcn.BusinessLogic.Devices;

namespace Siemens.Welrator.Safety.Hwcn.UI.UserControls.Grids.FAddressAssignment
{
	/// <summary>
	/// Values for one failsafe module row. Order number, addresses and type are read-only here,
	/// while names, slot and state texts can be set.
	/// </summary>
	internal interface IAssignFAddressItem
	{
		/// <summary>
		/// The failsafe peripheral module that is represented by this item.
		/// </summary>
		IFailsafeNoDilDevice FailsafeNoDilDevice { get; }

		/// <summary>
		/// Whether the checkboxes can be set or wether they are locked
		///
		/// e.g. after a successful assignment, the checkboxes are locked because they don't have to be checked any more
		/// </summary>
		bool CheckboxesSetAllowed { get; }

		/// <summary>
		/// Identification and online state each come as text plus tooltip, set together.
		/// </summary>
		string ModuleIdentificationText { get; set; }
		string ModuleIdentificationTooltip { get; set; }

		string ModuleOnlineStateIcon { get; set; }
		string ModuleOnlineStateText { get; set; }
		string ModuleOnlineStateTooltip { get; set; }

		string FailsafeIcon { get; set; }
		string OrderNumber { get; }
		string FBaseId { get; }
		string FSourceAddress { get; }
		string FDestinationAddress { get; }
		string Type { get; }
		string DeviceName { get; set; }
		string Slot { get; set; }
		string RackName { get; set; }
	}
}
