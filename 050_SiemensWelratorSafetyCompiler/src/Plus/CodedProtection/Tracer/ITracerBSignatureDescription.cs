namespace Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.Tracer
{
    /// <summary>
    /// Description of a tracer B-Signature that is meant to be registered into a tracer description
    /// instance.
    /// </summary>
    internal interface ITracerBSignatureDescription
    {
        /// <summary>
        /// The name of the expression to write in the if-comment preceding the actual if-construct.
        /// </summary>
        string IfCommentName { get; }

        /// <summary>
        /// The name of the expression to encapsulate the actual expression (!0, 0, !DEADD).
        /// </summary>
        string BSignatureName { get; }
    }
}
