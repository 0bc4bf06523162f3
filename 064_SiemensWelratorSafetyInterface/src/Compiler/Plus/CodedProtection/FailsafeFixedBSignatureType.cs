namespace Siemens.Welrator.Safety.Interface.Compiler.Plus.CodedProtection;

/// <summary>
/// Explicit values; keep them stable.
/// </summary>
public enum FailsafeFixedBSignatureType
{
    First = 0,
    Last = 1,
    Temp = 2,
    // Members the safety parts name that this copy lacked. The first and last B-signature are named F and L in the
    // signature names (ParameterNameConventions.GetFixedBSignatureType, BSignatureData.ToString), so BFirst, F and
    // Free name First and BLast names Last; the others take free values after the last one.
    BFirst = First,
    F = First,
    Free = First,
    BLast = Last,
    Addend = 3,
    BSignatureDynamic = 4,
    BSignatureStatic = 5,
    B_SIGNATURE_PROGRAM = 6,
    B_SIGNATURE_PROGRAM_TEST = 7,
    Constant = 8,
    CorrectionEnd = 9,
    CorrectionNext = 10,
    D = 11,
    Direct = 12,
    Documentation = 13,
    First15Bits = 14,
    GlobalContext = 15,
    In = 16,
    InOutParameter = 17,
    InputDataBlock = 18,
    InputLength = 19,
    IntPrecalculatedBSignature = 20,
    InterfaceSignature = 21,
    Last1Bits = 22,
    LastInput = 23,
    Multiplicand = 24,
    None = 25,
    NotRelevantInput = 26,
    Out = 27,
    OutParameter = 28,
    Output = 29,
    OutputData = 30,
    OutputDataBlock = 31,
    OutputLength = 32,
    Qualifier = 33,
    RealPrecalculatedBSignature = 34,
    ResultType = 35,
    Standard = 36,
    Subinstance = 37,
    SystemDriverRangeA = 38,
    bZero = 39,
}
