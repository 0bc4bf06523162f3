using System.Collections.Generic;

namespace Siemens.Welrator.Safety.Interface.Trees.Coded
{
    /// <summary>
    /// Used with Insert to place an instruction relative to an existing one.
    /// </summary>
    internal enum InsertionPosition
    {
        Before,
        After
    }

    /// <summary>
    /// Offers both index-based insertion and insertion relative to a search instruction.
    /// </summary>
    internal interface IInstructionCollection : IEnumerable<IInstruction>, IInstructionComposite
    {
        void Add(IInstruction instruction);
        void Insert(int position, IInstruction instruction);
        /// <summary>
        /// Places toInsert before or after search; how a missing search instruction is handled
        /// depends on the implementation.
        /// </summary>
        void Insert(InsertionPosition position, IInstruction search, IInstruction toInsert);
        void Remove(IInstruction instruction);
        void Clear();
    }
}
