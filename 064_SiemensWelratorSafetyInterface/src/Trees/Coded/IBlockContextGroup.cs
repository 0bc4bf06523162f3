using System.Collections.Generic;

namespace Siemens.Welrator.Safety.Interface.Trees.Coded
{
    /// <summary>
    /// The ArrayReferenceContextGroup is represents a context that has some kind of dynamic individuality.
    /// Currently there are only two use-cases: The ContextGroup is codesigned to be used by several categories of
    /// contexts.
    /// 1: DynamicArrayReferences (Minor some)
    /// 2: Artificial Global Contexts (Programs or Functions (CalcCRC, CalcRunTime and other categories))
    /// </summary>
    internal partial interface IBlockContextGroup : IEnumerable<IGlobalContextGroup>
    {
        /// <summary>
        /// Block whose global context groups this set enumerates.
        /// </summary>
        IInstructionBlock Block { get; }

        bool HasGlobalContext { get; }
        bool HasPropagationExpectation { get; }
        /// <summary>
        /// Array element count after normalization, used for the merged record.
        /// </summary>
        uint NormalizedArrayElementCount { get; }
        IGlobalContextLocalAccessRecord AccessRecord { get; }
    }
}
