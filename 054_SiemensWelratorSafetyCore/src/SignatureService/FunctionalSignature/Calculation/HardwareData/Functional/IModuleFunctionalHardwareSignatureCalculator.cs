/*
 * Computes uint functional hardware signatures for a single module, for an instance data block, or
 * across all modules of a CPU. Both all-modules overloads also return per-block signatures through
 * an out dictionary. One of them additionally takes a coded tree.
 */
using System.Collections.Generic;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.Trees.Coded;

namespace Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Calculation.HardwareData.Functional
{
    interface IModuleFunctionalHardwareSignatureCalculator
    {
        uint CalculateForAllModules(IFCpu cpu, ICodedTree codeTree, out IDictionary<IFBlock, uint> blockSignatures);
        
        uint CalculateForModule(IFModule module);

        uint CalculateForIdb(IFInstanceDataBlock dataBlock);

        uint CalculateForAllModules(IFCpu cpu, out IDictionary<IFBlock, uint> blockSignatures);

        string ToString();
    }
}
