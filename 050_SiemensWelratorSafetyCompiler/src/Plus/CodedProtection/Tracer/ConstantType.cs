namespace Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.Tracer
{
    /// <summary>
    /// Specifies the different constant types in the tracer description.
    /// </summary>
    internal enum ConstantType
    {
        /// <summary>
        /// The constant kinds a tracer calculation can compute from one tracer description.
        /// </summary>
        K1,
        K2,
        K3,
        K4,
        K5,
        // Members the safety parts name that this copy lacked (values follow the last one; a spelling of a member it has names that member).
        Value1 = 5,
        Value2 = 6,
        Value3 = 7,
        Value4 = 8,
        Value5 = 9,
    }
}
