namespace Siemens.Welrator.Safety.Interface.DataContracts;

/// <summary>
/// Types of a <see cref="GlobalContextGroupStorage"/>
/// Can be use to cast access to the specific values
/// </summary>
public enum GlobalContextGroupType
{
    /// <summary>
    /// Implicit values; the type decides which specific values a cast may access.
    /// </summary>
    CutPointGroup,
    JmpCutPointGroup,
    JmpCorrectionBlockCutPointGroup,
    LabelCutPointGroup,
    CallContextWithGlobalContext,
    CallContextWithPropagation,
    EmptyCallContext,
    LoopEndCorrectionBlockCutPointGroup,
    ArrayReferenceContextGroup,
    // Members the safety parts name that this copy lacked (values follow the last one; a spelling of a member it has names that member).
    CallWithGlobalContext = 9,
    CallWithPropagation = 10,
    CallWithoutGlobalContext = 11,
    CalledBlockGlobalArrayContextMemberCaller = 12,
    CalleeJumpLabel = 13,
    CorrJlBlock = 14,
    CorrLecBlock = 15,
    GLOBAL_CONTEXT_CALL_INSTANCE = 16,
    GLOBAL_CONTEXT_JUMP = 17,
    GLOBAL_CONTEXT_JUMP_CORRECTION = 18,
    General = 19,
    Jump = 20,
    JumpCorrection = 21,
    JumpCorrectionRange = 22,
    JumpIf = 23,
    JumpLabel = 24,
    JumpLabelCorrectionBlock = 25,
    JumpLabelCorrectionBlockStart = 26,
    JumpLabelOrFirstLoopEndInstruction = 27,
    Label = 28,
    LoopCorrection = 29,
    LoopEndCorrectionBlockStart = 30,
    MultiInstance = 31,
    NormalCall = 32,
    OffspringCall = 33,
    WithoutContext = 34,
}
