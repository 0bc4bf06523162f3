/*
 * Creates the tree protectors for a coded tree and the D-signature call protection for one
 * instruction block.
 */
using Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.BSignature.Interface;
using Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.Tracer;
using Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.TreeProtectors;
using Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.TreeProtectors.DSignature;
using Siemens.Welrator.Safety.Interface.Trees.Coded;
using System.Collections.Generic;
using System.Runtime.Remoting.Lifetime;

namespace Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.Factory
{
    internal interface ITreeProtectorFactory
    {
        /// <summary>
        /// Returns a sequence, so one coded tree may get several protectors or none.
        /// </summary>
        IEnumerable<ITreeProtector> CreateTreeProtectors(ICodedTree codedTree);


        IDSignatureCallProtection CreateDSignatureMacroInterface(IInstructionBlock instructionBlock);

        
    }
}
