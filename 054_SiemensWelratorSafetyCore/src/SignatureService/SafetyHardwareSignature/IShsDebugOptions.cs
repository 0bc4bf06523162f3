/*
 * Declares a log dump that takes the modules, the actual signature value, the start value and the
 * F-CPU.
 */
using Siemens.Welrator.Safety.Interface.FOM;
using System.Collections.Generic;

namespace Siemens.Welrator.Safety.Core.SignatureService.SafetyHardwareSignature
{
    internal interface IShsDebugOptions
    {
        void DumpLogFile(IEnumerable<IShsModule> shsModules, uint safetyHardwareSignatureActual, uint shsStartValue, IFCpu fCpu);
    }
}
