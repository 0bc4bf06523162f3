/*
 * Contract for the view data behind the F-address assignment grid. It builds the grid, maps grid
 * rows to failsafe modules, and keeps checkboxes and online fields in step with the identification
 * mode, PLC changes and confirmation results. It also holds the target CPU and connection data
 * used for online reads. It raises one event requesting automated termination and another
 * reporting an invalid serial number.
 */
using System;
using System.Collections.Generic;
using Siemens.Automation.DomainServices;
using Siemens.Automation.UI.Controls.Grid;
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.Safety.Hwcn.BusinessLogic.Devices;
using Siemens.Welrator.Safety.Hwcn.UI.UserControls.Grids.Common;

namespace Siemens.Welrator.Safety.Hwcn.UI.UserControls.Grids.FAddressAssignment
{
	internal interface IAssignFAddressGridData : IViewData, IDisposable
	{
		event EventHandler AutomatedTerminationRequest;
		event EventHandler SerialNumberInvalidMessageInfo;

		void CreateGrid();

		/// <summary>
		/// Only the rows passed in are considered; the identifyBySerialNumber flag carries the
		/// current identification mode into the selection.
		/// </summary>
		IEnumerable<IFailsafeNoDilModule> GetSelectedFModules(IEnumerable<IAssignFAddressGridDataItem> gridDataItems, bool identifyBySerialNumber);

		void AdaptUiToChangedIdentificationMode(bool checkSerialNumber);

		void ReevaluateDeviceCheckboxesAfterConfirm(IEnumerable<IAssignFAddressGridDataItem> parentsToUpdate);

		void UpdateCheckboxesInUiForOneItem(IAssignFAddressGridDataItem assignFAddressGridDataItem);

		void UpdateUiAfterPlcChange();

		/// <summary>
		/// Reads online data for the given CPU and identifies modules; the bool reports the outcome
		/// to the caller.
		/// </summary>
		bool UpdateOnlineDataAndIdentify(bool identByImSerialNumber, IConfigBase cpu);

		void SetConnectionDataForDlc(string connType, TargetConnectionInfo targetInfo);

		bool HasModulesToAssign();

		bool HasModulesToIdentify();

		/// <summary>
		/// The errorDuringAssignment flag lets one device row show that its assignment failed.
		/// </summary>
		void UpdateOnlineFieldsForDevice(IFailsafeNoDilDevice noDilDevice, IAssignFAddressGridDataItem gridDataItem,
			bool errorDuringAssignment);

		void ChangeTargetCpuForConnection(IConfigBase targetCpu);

		IEnumerable<IAssignFAddressGridDataItem> GetGridDataItemsToAssign();
	}
}
