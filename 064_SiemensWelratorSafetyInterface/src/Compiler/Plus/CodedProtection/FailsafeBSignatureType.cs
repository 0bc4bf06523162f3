namespace Siemens.Welrator.Safety.Interface.Compiler.Plus.CodedProtection;

/// <summary>
/// The explicit values may be stored, so keep them stable.
/// </summary>
public enum FailsafeBSignatureType
{
    InterfaceItem = 0,
    Instance = 1,
    MultiInstance = 2,
    NotExistingPlainVariable = 3,
    Array = 4,
    IfStructure = 5,
    PropagationExpectation = 6,
    // Kinds the F plug-in (060) tells apart, after the highest value (stored values stay as they are).
    ArrayElement = 7,
    Deferred = 8,
    Equidistant = 9,
    EquidistantPropagation = 10,
    IfContentTracer = 11,
    TracerSignature = 12,
    // The safety compiler's (050) names: a block interface member's signature (the user and library
    // descriptor determiners give it for a data member), the propagation expectation, the tracer;
    // the kinds it tells apart besides, after the highest value.
    Data = InterfaceItem,
    Regular = InterfaceItem,
    Propagation = PropagationExpectation,
    Tracer = TracerSignature,
    Trc = TracerSignature,
    Fixed = 13,
    Constant = 14,
    Temp = 15,
    Temps = Temp,
    FB = 16,
    Option = 17,
}
