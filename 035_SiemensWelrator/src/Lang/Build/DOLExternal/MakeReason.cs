using Siemens.Welrator.Lang.Infrastructure.ComponentContracts;

namespace Siemens.Welrator.Lang.Build.DOLExternal
{
    /// <summary>
    /// Defines the reason for this make action.
    /// </summary>
    [PublicUse]
    public enum MakeReason : byte
    {
        /// <summary>
        /// Is currently not reasigned, just to first enum filed to continue enumeration of others.
        /// </summary>
        Unknown = 0,
        /// <summary>
        /// Type library generation.
        /// </summary>
        TypeLibraryGeneration = 1,
        // Members the callers name that this copy lacked.
        DataTypeCreation = 2,
        ScsImport = 3,
        WhileImport = 4,

    }
}
