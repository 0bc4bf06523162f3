using Siemens.Welrator.PlcLanguages.BlockInterface.Ipi;

namespace Siemens.Welrator.PlcLanguages.BlockInterface.Ipi
{
    /// <summary>
    /// Supports resolving types across interface boundaries.
    /// </summary>
    internal interface IIpiTypeResolver
    {
        /// <summary>
        /// Gets the external type.
        /// </summary>
        /// <param name="typename">The typename.</param>
        /// <returns>The external type. or <see langword="null"/> if no external type was found.</returns>
        IpiMemberView GetExternalType(string typename);
    }
}
