/*
 * Handles checkboxes of a head module row and its failsafe modules. It sets the head's assign and
 * confirm states and updates single-selection modules. Through an out parameter, it reports which
 * ItemsSelection the confirm checkboxes form.
 */
using System;
using Siemens.Welrator.HwConfiguration.Basics.Basics;

namespace Siemens.Welrator.Safety.Hwcn.UI.UserControls.Grids.FAddressAssignment
{
	internal interface IHeadModuleGridDataItemCheckBoxHandler : IDisposable
	{
		AssignFAddressGridDataItem HeadGridDataItem { get; }
		void SetStateOfAssignCheckboxForHeadmodule(bool identifyBySerialNumber);
		void SetAssignCheckboxForNoDilFailsafeModule(IConfigBase callingModule);
		void SetConfirmCheckboxForHeadmodule(AssignFAddressGridData.ItemsSelection confirmCheckboxCheckedElements);
		void UpdateAssignCheckboxesForSingleSelectionModules();
		void CheckIfAllConfirmCheckBoxesAreChecked(out AssignFAddressGridData.ItemsSelection confirmItemsSelection);
	}
}
