using Siemens.Welrator.Safety.Interface.FOM.FBlockExtensions;
using System.Collections.Generic;

namespace Siemens.Welrator.Safety.Interface.FOM
{
    /// <summary>
    /// The referenced blocks, with typed views filtered by category; which categories are filled
    /// depends on BlockReferenceType.
    /// </summary>
    public interface IFBlockReferences : IEnumerable<IFBlockReference>
    {
        /// <summary>
        /// The reference kinds this set was built for, such as blocks, UDTs or global accesses.
        /// </summary>
        BlockReferenceType BlockReferenceType { get; }

        /// <summary>
        /// Typed views over the same references, one per category.
        /// </summary>
        IEnumerable<IFBlock> AllUserFBlocks { get; }
        IEnumerable<IFPlainBlock> AllUserPlainFFcs { get; }
        IEnumerable<IFPlainBlock> AllUserPlainBlocks { get; }
        IEnumerable<IFInstructionReference> AllLibraryInstructions {get;}
        IEnumerable<IFPlainBlock> AllLibraryFcs { get; }
        IEnumerable<IUdt> AllUdtsWithParents { get; }
        IEnumerable<IUdt> TopLevelUdtsWithAllNestedChildrenOfTopLevelUdt { get; }
        /// <summary>
        /// Kept only for signature calculators V1 and V0; changing their contents changes the old
        /// signatures.
        /// </summary>
        IEnumerable<IUdt> LegacyForPlainSystemSignatureCalculatorV1_UdtsWithoutStructuredTagAccessReference { get; }
        IEnumerable<IUdt> LegacyForPlainSystemSignatureCalculatorV0_AllUdts { get; }
        IEnumerable<IFLibBlockReference> AllContainedLibraryInstructions { get; }

        /// <summary>
        ///     Returns objects which are based on the instructions (references) that are used by this block reference
        /// </summary>
        IEnumerable<IFBlock> AllFBlocksFor(bool isCoded);

        /// <summary>
        /// Trys to find the first <see cref="IFBlockReference"/> that has the given <see cref="refId"/>
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="refId"></param>
        /// <param name="fBlockReference"> <see cref="IFBlockReference"/> or <see cref="null"/> if not found</param>
        /// <returns>True in case of Success, otherwise false</returns>
        bool TryFindReferenceBy<T>(int refId, out T fBlockReference)
            where T : class, IFBlockReference;
    }
}
