using Siemens.Welrator.Lang.Infrastructure.ComponentContracts;

namespace Siemens.Welrator.Lang.PlcLibrary.DOLExternal
{
    /// <summary>
    /// Result of validation.
    /// </summary>
    [PublicUse]
    public enum ValidationResult
    {
        /// <summary>
        /// Valid
        /// </summary>
        Valid,
        /// <summary>
        /// Compatible, but some changes will be done.
        /// </summary>
        Compatible,
        /// <summary>
        /// Unsupported old elements.
        /// </summary>
        Unsupported,
        /// <summary>
        /// Requires updated target.
        /// </summary>
        UnsupportedDependance,
        // Names the callers give the valid result.
        IsValid = Valid,
        SUCCESS = Valid,
        Latest = Valid,
        // Members the callers name that this copy lacked.
        DisabledVersion = 5,
        OK = Valid,
        UpToDate = Valid,
        OutOfDate = 7,
        // Members the callers name that this copy lacked.
        BlockNotFound = 8,
        Deviation = 9,
    }
}
