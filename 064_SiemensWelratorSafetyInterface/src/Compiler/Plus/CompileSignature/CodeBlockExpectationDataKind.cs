namespace Siemens.Welrator.Safety.Interface.Compiler.Plus.CompileSignature;

/// <summary>
/// No explicit values, so reordering changes the underlying numbers.
/// </summary>
public enum CodeBlockExpectationDataKind
{
    DSignatures,
    Calls,
    MultiCalls,
    LocalIdb,
    Globals,
    Interfaces,
    PropagationValue,
    GlobalCorrectionInstructions,
    Default,
    // Members the safety parts name that this copy lacked (values follow the last one; a spelling of a member it has names that member).
    CALL = 9,
    CorrectionInstruction = 10,
    DSignature = 11,
    GlobalVariables = 12,
    InterfaceSnapshot = 13,
    MultiCall = 14,
    PropagationExpectation = 15,
}
