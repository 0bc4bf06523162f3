/*
 * Hands out the add, remove, update and change services for a given CPU, plus one criteria mapping
 * that takes no CPU.
 */
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Runtime.FDriver.Common.BL;
using Siemens.Welrator.Safety.Runtime.FDriver.Common.Entities;

namespace Siemens.Welrator.Safety.Runtime.FDriver.Common.Factories
{
    internal interface IFDriverFactory
	{
		IPeripheryBlocksAdd GetPeripheryBlocksAdd(IFCpu fCpu);
		IPeripheryBlocksRemove GetPeripheryBlocksRemove(IFCpu fCpu);
		IPeripheryBlocksUpdate GetPeripheryBlocksUpdate(IFCpu fCpu);
		IPeripheryBlocksChange GetPeripheryBlocksChange(IFCpu fCpu);
		IDriverBlockCriteriaMapping DriverBlockCriteriaMapping { get; }
	}
}
