namespace Siemens.Welrator.Safety.Interface.Compiler.Plus.CodedProtection;

/// <summary>
/// Explicit values; keep them stable.
/// </summary>
public enum FailsafeFixedBSignatureType
{
    First = 0,
    Last = 1,
    Temp = 2,
}
