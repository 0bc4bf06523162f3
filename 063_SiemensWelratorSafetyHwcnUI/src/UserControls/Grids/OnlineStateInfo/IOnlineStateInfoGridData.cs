/*
 * Contract for the grid that shows online-state messages per failsafe module. It covers success or
 * failure, online/offline differences, errors, and a not-connected notice. It also builds the grid
 * and refreshes it from a container.
 */
using System;
using System.Collections;
using Siemens.Welrator.Safety.Hwcn.BusinessLogic.Devices;

namespace Siemens.Welrator.Safety.Hwcn.UI.UserControls.Grids.OnlineStateInfo
{
	internal interface IOnlineStateInfoGridData : IDisposable
	{
		void CreateGrid();

		void ShowOnlineStateInfoMsg(IFailsafeNoDilModule failsafeNoDilModule, bool success);
		void ShowOnlineStateOnlineOfflineDifferencesInfoMsg(IFailsafeNoDilModule failsafeNoDilModule, string messageType);
		void ShowErrorMessage(IFailsafeNoDilModule failsafeNoDilModule, string messageType);
		void ShowOnlineStateNotConnectedInfoMsg();

		void Refresh(ArrayList container);
	}
}
