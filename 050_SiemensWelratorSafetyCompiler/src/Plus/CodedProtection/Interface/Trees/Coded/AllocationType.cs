namespace Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.Interface.Trees.Coded
{
    /// <summary>
    /// Specifies which type of allocation should be used to access B-Signatures.
    /// </summary>
    internal enum AllocationType
    {
        /// <summary>
        /// The existing B-Signature of the associated interface member should be used for the B-Signature access.
        /// </summary>
        Current = 0,

        /// <summary>
        /// A new B-Signature of the associated interface member should be created for the B-Signature access.
        /// </summary>
        Create = 1,

    }
}
