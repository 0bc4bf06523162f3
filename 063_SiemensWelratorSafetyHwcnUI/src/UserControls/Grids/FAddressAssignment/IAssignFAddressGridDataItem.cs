/*
 * One row of the F-address assignment grid, linked into a parent/child tree with a hierarchy level
 * and a collapse state. Each row carries the configured item it stands for and its failsafe
 * device. It also holds an assign checkbox and a confirm checkbox, each with state, enabled and
 * visible flags, plus online-state and identification texts. Methods toggle the checkboxes, write
 * them into grid cells, refresh the row after a PLC change, and lock and hide it.
 */
using System.Collections.Generic;
using System.Windows.Forms;
using Siemens.Automation.UI.Controls.Grid;
using Siemens.Welrator.Safety.Hwcn.BusinessLogic.Devices;
using Siemens.Welrator.Safety.Hwcn.UI.UserControls.Grids.Common;

namespace Siemens.Welrator.Safety.Hwcn.UI.UserControls.Grids.FAddressAssignment
{
	internal interface IAssignFAddressGridDataItem
	{
		IAssignFAddressGridDataItem Parent { get; }
		IList<IAssignFAddressGridDataItem> Children { get; }

		int HierarchyLevel { get; }

		/// <summary>
		///   gets the real (configured) data item that is represented by this AssignFAddressGridDataItem
		/// </summary>
		object DataItem { get; }

		bool IsCollapsed { get; set; }
		/// <summary>
		/// CheckState has a third value, Indeterminate, besides Checked and Unchecked.
		/// </summary>
		CheckState AssignCheckboxState { get; set; }
		bool AssignCheckboxEnabled { get; set; }
		bool AssignCheckboxVisible { get; set; }


		CheckState ConfirmCheckboxState { get; set; }
		bool ConfirmCheckboxEnabled { get; set; }
		bool ConfirmCheckboxVisible { get; set; }


		string ModuleOnlineStateIcon { get; set; }
		string ModuleOnlineStateText { get; set; }
		string ModuleOnlineStateTooltip { get; set; }

		IFailsafeNoDilDevice FailsafeNoDilDevice { get; }


		string ModuleIdentificationText { get; set; }
		string ModuleIdentificationTooltip { get; set; }

		void InitializeConfirmCheckboxForModule();

		/// <summary>
		/// The flag picks whether the identification text is based on the serial number.
		/// </summary>
		void SetModuleIdentificationText(bool identificationBySerialNumber);

		void UpdateItemAfterPlcChange(bool identifyBySerialNumber);

		void ToggleConfirmCheckbox();
		void ToggleAssignCheckbox();

		/// <summary>
		/// Each of these two methods pushes the row's own checkbox values into the cell passed in.
		/// </summary>
		void UpdateAssignCell(Cell cell);
		void UpdateConfirmCell(Cell cell);

		void DisableAndUncheckCheckboxesAndRemoveFromView();
	} 
}
