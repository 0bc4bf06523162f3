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
}
