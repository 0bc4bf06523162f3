/*
 * Returns, as sets, the IFModule instances referenced either in one runtime group's fob or in a
 * CPU's whole F-program, given the CPU's module set.
 */
using System.Collections.Generic;
using Siemens.Welrator.Safety.Interface.FOM;

namespace Siemens.Welrator.Safety.Compiler.Plus.FastCommissioningCheck.CheckTasks.ReferenceInconsistencyDetection
{
    internal interface IFioModuleReferenceDetector
    {
        HashSet<IFModule> DetectFModulesReferencedInFob(IFRuntimegroup rtg, HashSet<IFModule> fModulesOfFCpu);
        HashSet<IFModule> DetectFModulesReferencedInFProgram(IFCpu fCpu, HashSet<IFModule> fModulesOfFCpu);
    }
}
