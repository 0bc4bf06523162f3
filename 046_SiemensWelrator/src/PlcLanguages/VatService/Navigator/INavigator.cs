/*
 * Declares navigator contracts. ITableInfo extends IVarTableInfo with an object-frame id, its
 * lines and a consistency flag. INavigator extends IVatServiceNavigator with lookups from a core
 * object to table infos or to table core objects.
 */
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.HwConfiguration.BusinessLogic.Acf.Devices;
using System.Collections.Generic;

namespace Siemens.Welrator.PlcLanguages.VatService.Navigator
{
	internal interface ITableInfo : IVarTableInfo
	{
		ObjectId CoreobjectId { get; }
		IEnumerable<ILineInfo> Lines { get; }
		bool IsConsistent { get; }
	}

	internal interface INavigator : IVatServiceNavigator
	{
		IEnumerable<ITableInfo> GetTableInfos(ICoreObject target);
		IEnumerable<ICoreObject> GetTableCoreObjects(ICoreObject controllerTarget);
	}
}
