using System.Collections.Generic;

namespace Siemens.Welrator.Safety.Interface.Trees.Coded
{
    /// <summary>
    /// Used with Insert to place an instruction relative to an existing one.
    /// </summary>
    internal enum InsertionPosition
    {
        Before,
        After,
        // Members the safety parts name that this copy lacked (values follow the last one; a spelling of a member it has names that member).
        Above = 2,
        AfterCurrent = 3,
        Append = 4,
        BeforeCoded = 5,
        BeforeCurrent = 6,
        BeforeNewLine = 7,
        Behind = 8,
        Below = 9,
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
