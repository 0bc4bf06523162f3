/*
 * Inserts block propagation either at the start or at the end of a block, with both steps reading
 * the same IPropagationCreatorData.
 */
using Siemens.Welrator.Safety.Interface.Trees.Coded;

namespace Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.TreeProtectors.Propagation
{
    internal interface IBlockPropagationInserter
    {
        void InsertBlockPropagationAtBegin(IPropagationCreatorData m_Data);

        /// <summary>
        /// Only the end variant receives the instruction block as an explicit argument.
        /// </summary>
        void InsertBlockPropagationAtEnd(IPropagationCreatorData m_Data, IInstructionBlock instructionBlock);
    }
}
