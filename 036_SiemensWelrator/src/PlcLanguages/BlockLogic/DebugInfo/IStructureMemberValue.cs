using Siemens.Welrator.Lang.Types.DOLExternal.Tags;

namespace Siemens.Welrator.PlcLanguages.BlockLogic.DebugInfo
{
    /// <summary>
    /// Returns named values of individual members of struct or array.
    /// </summary>
    public interface IStructureMemberValue
    {
        /// <summary>
        /// Converts binary output to readable string.
        /// </summary>
        /// <returns>Comma separated named values preceded by "Not valid: " if not valid.</returns>
        string GetOutputString();

        /// <summary>
        /// Value refresh age -1..15. The counter is advanced if a new value is received.
        /// </summary>
        int Age { get; }

        /// <summary>
        /// The member value is valid for an outside memory block, outside the memory block bounds, or an inner memory block
        /// declared as 'struct &lt;type&gt; variant'.
        /// </summary>
        bool IsValid { get; }
    }
}
