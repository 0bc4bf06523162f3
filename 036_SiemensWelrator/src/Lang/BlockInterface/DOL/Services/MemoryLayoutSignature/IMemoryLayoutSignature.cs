using Siemens.Welrator.Lang.Common.Interfaces;

namespace Siemens.Welrator.Lang.BlockInterface.DOL.Services.MemoryLayoutSignature
{
    /// <summary>
    /// Represents a memory layout signature.
    /// </summary>
    [ThreadSafe]
    public interface IMemoryLayoutSignature
    {
        /// <summary>
        /// The signature of the caller memory layout fixed off block read only section.
        /// </summary>
        IMemoryLayoutSignatureDescription CallerSignature { get; }

        /// <summary>
        /// The signature of the memory layout fixed off block read only section.
        /// This signature could be different to the caller signature  (e.g. derived instances)
        /// </summary>
        IMemoryLayoutSignatureDescription StructureSignature { get; }

        /// <summary>
        /// Current usage mode of the memory layout signature.
        /// </summary>
        MemoryLayoutSignatureMode Mode { get; }
    }

    /// <summary>
    /// Represents a memory layout signature description.
    /// This could be a mix of caller, callee and structure signature.
    /// </summary>
    [ThreadSafe]
    public interface IMemoryLayoutSignatureDescription
    {
        /// <summary>
        /// Gets a value indicating whether this signature is valid.
        /// </summary>
        bool IsValid { get; }

        /// <summary>
        /// The memory layout signature as byte array.
        /// </summary>
        byte[] Signature { get; }

        /// <summary>
        /// The memory layout signature as value.
        /// </summary>
        ulong SignatureValue { get; }
    }

    /// <summary>
    /// Defines a memory layout signature reset interface.
    /// </summary>
    [ThreadSafe]
    public interface IMemoryLayoutSignatureReset
    {
        /// <summary>
        /// Activates signature usage by invalidating signatures if signature is inactive.
        /// </summary>
        void ActivateSignatureUsage();
    }
}
