/*
 * Declares collection of IShsModule instances for an F-CPU; the result has the type DumpLogFile
 * takes.
 */
using Siemens.Welrator.Safety.Interface.FOM;
using System.Collections.Generic;

namespace Siemens.Welrator.Safety.Core.SignatureService.SafetyHardwareSignature
{
    internal interface IShsModuleCollector
    {
        IEnumerable<IShsModule> Collect(IFCpu fCpu);
    }
}
