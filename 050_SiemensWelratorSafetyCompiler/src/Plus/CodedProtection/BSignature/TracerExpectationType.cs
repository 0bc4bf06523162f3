namespace Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.BSignature
{
    using System.Runtime.InteropServices;

    /// <summary>
    /// Hidden from COM; the values are implicit, so member order fixes the numbers.
    /// </summary>
    [ComVisible(false)]
    internal enum TracerExpectationType
    {
        IfBAkt,
        IfBThen,
        IfBElse,
        IfBCondition,
        IfBFi,
        // Members the safety parts name that this copy lacked (values follow the last one; a spelling of a member it has names that member).
        Constant = 5,
        ExpectTraceProtocolRuntime = 6,
        False = 7,
        Sequenced = 8,
        TracerAkt = 9,
        Tracer_Akt = 10,
        Tracer_E = 11,
        Tracer_R = 12,
        True = 13,
    }
}
