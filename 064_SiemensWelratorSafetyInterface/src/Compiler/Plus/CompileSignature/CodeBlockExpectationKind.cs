namespace Siemens.Welrator.Safety.Interface.Compiler.Plus.CompileSignature;

/// <summary>
/// Explicit 0 and 1; keep them stable.
/// </summary>
public enum CodeBlockExpectationKind
{
    Input = 0,
    Output = 1,
}
