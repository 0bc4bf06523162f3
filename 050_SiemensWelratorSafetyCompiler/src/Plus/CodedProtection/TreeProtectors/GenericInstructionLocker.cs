/*
 * Locks every IGenericInstruction yielded by enumerating an instruction block, leaving other
 * instructions untouched. FilterMode reports AllBlocks, so the protector asks to be applied to
 * every block.
 */
using System.Linq;
using Siemens.Welrator.Safety.Interface.Trees.Coded;

namespace Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.TreeProtectors
{
    /// <summary>
    /// Locks all GenericInstructions
    /// </summary>
    internal class GenericInstructionLocker : ITreeProtector
    {
        public void Protect(IInstructionBlock instructionBlock)
        {
            foreach (IGenericInstruction genericInstruction in instructionBlock.OfType<IGenericInstruction>())
            {
                genericInstruction.Lock();
            }
        }

        public TreeFilterMode FilterMode
        {
            get { return TreeFilterMode.AllBlocks; }
        }
    }
}
