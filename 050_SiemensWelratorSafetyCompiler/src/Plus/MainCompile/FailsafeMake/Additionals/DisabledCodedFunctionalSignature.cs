/*
 * Implements the coded functional signature service as a no-op. The signature calculation reports
 * false, the system signature and cache cleanup methods do nothing, a module hardware signature is
 * 0, and the all-modules lookup returns a new empty dictionary.
 */
using System.Collections.Generic;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.SignatureService;
using Siemens.Welrator.Safety.Interface.Trees.Coded;

namespace Siemens.Welrator.Safety.Compiler.Plus.MainCompile.FailsafeMake.Additionals
{
    internal class DisabledCodedFunctionalSignature : ICodedFunctionalSignatureService
    {
        /// <summary>
        /// Returns false without reading the CPU or the coded tree.
        /// </summary>
        public bool CalculateCodedFunctionalSignatures(IFCpu cpu, ICodedTree codedTree) { return false; }

        public void CalculateCodedSystemSignatures(IFCpu fCpu)
        {
        }

        public void UpdateCodedSystemSignature(IFCpu cpu)
        {
        }

        public uint CalculateModuleFunctionalHardwareSignature(IFInstanceDataBlock coverIdb)
        {
            return default;
        }

        public IDictionary<IFBlock, uint> CalculateAllModuleFunctionalHardwareSignatures(IFCpu cpu)
        {
            return new Dictionary<IFBlock, uint>();
        }

        public void CleanupCodedCompilerCacheData(IFCpu cpu)
        {
        }
    }
}
