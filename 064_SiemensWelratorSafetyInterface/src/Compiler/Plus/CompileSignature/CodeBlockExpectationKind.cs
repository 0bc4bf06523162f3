namespace Siemens.Welrator.Safety.Interface.Compiler.Plus.CompileSignature;

/// <summary>
/// Explicit 0 and 1; keep them stable.
/// </summary>
public enum CodeBlockExpectationKind
{
    Input = 0,
    Output = 1,
    // Members the safety parts name that this copy lacked (values follow the last one; a spelling of a member it has names that member).
    F_In = 2,
    F_Out = 3,
    INPUT = Input,
    OUTPUT = Output,
    Request = 4,
    Response = 5,
}
