using Siemens.Welrator.Safety.Interface.FOM.FBlockExtensions;

namespace Siemens.Welrator.Safety.Interface.FailsafeLibrary
{
    /// <summary>
    /// Description of the parent block which may have child blocks
    /// </summary>
    internal interface ILibraryParentBlock
    {
        /// <summary>
        /// The instance which is parent block
        /// </summary>
        IFBlockExtension DerivedBlock { get; }

        /// <summary>
        /// Counter for handling if multible inner parameter of a parent block may use the same subblock but with different version
        /// </summary>
        int SubMinorVersion { get; }
    }
}
