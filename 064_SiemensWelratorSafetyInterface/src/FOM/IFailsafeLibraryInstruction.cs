using Siemens.Welrator.Safety.Model;

namespace Siemens.Welrator.Safety.Interface.FOM
{
    /// <summary>
    /// Interface for failsafe library instruction elements<br/>
    /// <b>NOTE: Do not implement this interface in code outside the failsafe NET API</b>
    /// </summary>
    public interface IFailsafeLibraryInstruction : IFObject
    {
        /// <summary>
        /// Gets the name of the original instruction
        /// </summary>
        string OriginalName { get; }

        /// <summary>
        /// Gets the minor version of the instruction
        /// </summary>
        int SubMinorVersion { get; }

        /// <summary>
        /// Gets the display name of the used version
        /// </summary>
        string UsedVersion { get; }
    }
}
