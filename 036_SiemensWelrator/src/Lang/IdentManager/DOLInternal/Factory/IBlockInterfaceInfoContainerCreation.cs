/*
 * Creates block interface info idents. The code block operand and the parameter infos are built by
 * the two smaller factory methods, then passed to CreateBlockInterfaceInfo together with the block
 * class and a creation id. That call returns a result holding the ident and an evaluation of the
 * attempt.
 */
namespace Siemens.Welrator.Lang.IdentManager.DOLInternal.Factory {
    using System.Collections.Generic;
    using Siemens.Welrator.Lang.BlockInterface.DOLExternal;
    using Siemens.Welrator.Lang.CrossReference.DOLExternal;
    using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
    using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;

    public interface IBlockInterfaceInfoContainerCreation {
        /// <summary>
        /// Try to create Ident IBlockInterfaceInfo for given parameters.
        /// </summary>
        IBlockInterfaceInfoCreationResult CreateBlockInterfaceInfo(CrossRefLocation crossReference, ICodeBlockOperand codeBlockIdent, IEnumerable<IBlockParameterInfo> blockParameterInfos, BlockClass codeBlockType, long creationId);

        IBlockParameterInfo CreateBlockParameterInfo(Section blockInterfaceSection, string parameterName, ISplSwType operandType, bool isRequired);
        
        ICodeBlockOperand CreateCodeBlockOperand(CrossRefLocation crossReference, Automation.ObjectFrame.ICoreObject codeBlock);
    }

    /// <summary>
    /// Pairs the ident from a creation attempt with the evaluation that describes how the attempt
    /// ended.
    /// </summary>
    public interface IBlockInterfaceInfoCreationResult {
        IBlockInterfaceInfo BlockInterfaceInfoIdent { get; }

        BlockInterfaceCreationEvaluation Evaluation { get; }
    }

    /// <summary>
    /// The first four members take the implicit values 0 to 3 and the rest are set explicitly to 4
    /// through 8, so every member is distinct; for example
    /// CreationFailedBecauseOf_NotMatchingIdentManagerContextObject_FromCodeBlockToCurrent is 3 and
    /// DifferentIdentManagerSelected is 4.
    /// </summary>
    public enum BlockInterfaceCreationEvaluation {
        IdentCreated,
        CreationFailedBecauseOfCodeBlockIdent,
        CreationFailedBecauseOfInvalidCodeBlockType,
        CreationFailedBecauseOf_NotMatchingIdentManagerContextObject_FromCodeBlockToCurrent,
        // Members the PLC languages name that this copy lacked (values follow the last one).
        DifferentIdentManagerSelected = 4,
        InterfaceNotCreatable = 5,
        NoCodeBlockIdentAvailable = 6,
        NotBlockInterface = 7,
        Success = 8,
    }
}
