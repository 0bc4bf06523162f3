using Siemens.Welrator.PlcLanguages.PLInterface;

namespace Siemens.Welrator.PlcLanguages.BlockLogic.STL
{
    /// <summary>
    /// Register-indirect and memory-indirect are checked separately; IsIndirectAccess applies to
    /// accesses through a pointer.
    /// </summary>
    public interface IAwlAccessExtension
    {
        /// <summary>
        /// Returns true of the access is through a pointer, false otherwise.
        /// </summary>
        bool IsRegisterIndirectAccess(AwlAccess access);

        /// <summary>
        /// Returns true of the access is through a memory pointer, false otherwise.
        /// </summary>
        bool IsMemoryIndirectAccess(AwlAccess access);

        /// <summary>
        /// Returns true of the access is through a pointer, false otherwise.
        /// </summary>
        bool IsIndirectAccess(AwlAccess access);
    }
}
