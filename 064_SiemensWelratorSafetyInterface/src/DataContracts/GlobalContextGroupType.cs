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
}
