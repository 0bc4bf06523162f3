using System.Collections.Generic;
using Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.BSignature.Interface;
using Siemens.Welrator.Safety.Interface.CompileInterface;
using Siemens.Welrator.Safety.Interface.FOM;

namespace Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.TreeProtectors
{
    /// <summary>
    /// Contains helper methods for the handling of chained calls.
    /// </summary>
    internal interface ICallChains
    {
        /// <summary>
        /// Returns the B-signatures of all multi-instance member accesses executed in the last call chain of the currently 
        /// visited FB (until the FB's return instruction is reached).
        /// This includes the current member access.
        /// </summary>
        IEnumerable<IBSignature> GetLastCallChainBSigsFor(IFInstanceDataBlock dataBlock);

        /// <summary>
        /// Returns the B-signature for the multi-instance member FB that currently executed a chained call.
        /// </summary>
        IBSignature GetBSigForChainedMultiInstanceMemberFB(ICompileInterfaceMember dataMember);
    }
}
