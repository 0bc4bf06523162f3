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
        K5
    }
}
