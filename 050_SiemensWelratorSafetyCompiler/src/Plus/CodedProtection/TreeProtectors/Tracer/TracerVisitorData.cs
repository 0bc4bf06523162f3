/*
 * Immutable holder bundling a block's coded-protection extension, its instruction block and
 * whether it contains a jump label, each set once by the constructor and exposed read-only.
 */
using Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.BSignature.Interface;
using Siemens.Welrator.Safety.Interface.Trees.Coded;

namespace Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.TreeProtectors.Tracer
{
    internal class TracerVisitorData
    {
        public TracerVisitorData(ICodedProtectionBlockExtension blockExtension, IInstructionBlock block, bool containsJumpLabel)
        {
            BlockExtension = blockExtension;
            Block = block;
            ContainsJumpLabel = containsJumpLabel;
        }

        public ICodedProtectionBlockExtension BlockExtension { get; }
        public IInstructionBlock Block { get; }
        public bool ContainsJumpLabel { get; }
    }
}
