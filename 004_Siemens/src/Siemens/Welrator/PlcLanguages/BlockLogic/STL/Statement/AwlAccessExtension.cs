using Siemens.Welrator.PlcLanguages.PLInterface;
using Siemens.Welrator.PlcLanguages.BlockLogic.STL;

namespace Siemens.Welrator.PlcLanguages.BlockLogic.STL.Statement
{
    /// <summary>
    /// Extensions methods for <see cref="AwlAccess"/>.
    /// </summary>
    static class AwlAccessExtension
    {
        /// <summary>
        /// Determines wheter the given access is a register indirect memory address.
        /// </summary>
        /// <param name="access">the access to analyse</param>
        /// <returns>true if its a regiser indirect access and false otherwise</returns>
        public static bool IsRegisterIndirectAccess(this AwlAccess access)
        {
            // Depends on the AwlAccess members from RegisterIndirect to RegisterIndirectLocal
            // being consecutive; a value added inside that range is also treated as register
            // indirect.
            return access >= AwlAccess.RegisterIndirect && access <= AwlAccess.RegisterIndirectLocal;
        }

        /// <summary>
        /// Determines wheter the given access is a memory indirect memory address.
        /// </summary>
        /// <param name="access">the access to analyse</param>
        /// <returns>true if its a memory indirect access and false otherwise</returns>
        public static bool IsMemoryIndirectAccess(this AwlAccess access)
        {
            // The same range rule applies from MemoryIndirect to MemoryIndirectLocalWithOffset, so
            // changing the enum order changes the result.
            return access >= AwlAccess.MemoryIndirect && access <= AwlAccess.MemoryIndirectLocalWithOffset;
        }

        /// <summary>
        /// Determines wheter the given access is an indirect memory address.
        /// </summary>
        /// <param name="access">the access to analyse</param>
        /// <returns>true if its an indirect access and false otherwise</returns>
        public static bool IsIndirectAccess(this AwlAccess access)
        {
            // True for either indirect kind; every other access is direct.
            return access.IsRegisterIndirectAccess() || access.IsMemoryIndirectAccess();
        }
    }
}
