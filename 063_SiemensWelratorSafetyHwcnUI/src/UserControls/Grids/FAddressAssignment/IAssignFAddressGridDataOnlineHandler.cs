/*
 * Online side of the assignment grid: refreshes one device row's online fields, noting any
 * assignment error, or reads and identifies all rows, returning a bool.
 */
using System.Collections.Generic;
using Siemens.Welrator.Safety.Hwcn.BusinessLogic.Devices;

namespace Siemens.Welrator.Safety.Hwcn.UI.UserControls.Grids.FAddressAssignment
{
	internal interface IAssignFAddressGridDataOnlineHandler
	{
		void UpdateOnlineFieldsForDevice(bool identByImSerialNumber, IFailsafeNoDilDevice ndModule,
			IAssignFAddressGridDataItem moduleItem, bool errorDuringAssignment);
		bool UpdateOnlineDataAndIdentify(bool identByImSerialNumber, IList<IAssignFAddressGridDataItem> gridDataItems);
	}
}
