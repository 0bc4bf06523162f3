/*
 * For a failsafe CPU, reports its plant network view online state and lists the offline core
 * objects it targets.
 */
using System.Collections.Generic;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Safety.Interface.FOM;

namespace Siemens.Welrator.Safety.UI
{
	internal interface IHfCapableOnlineStateChangeProvider
	{
		SafetyPnvStates GetSafetyPnvOnlineState(IProgrammableDevice fCpu);
		IList<ICoreObject> GetOfflineTargets(IProgrammableDevice fCpu);
	}
}
