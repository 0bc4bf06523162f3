/*
 * Makes the AwlAccess classification checks available through the IAwlAccessExtension interface.
 * Each method forwards to the static extension of the same name, which tests whether the enum
 * value falls in a contiguous range of AwlAccess members. The adapter keeps no state.
 */
using Siemens.Welrator.PlcLanguages.PLInterface;
using Siemens.Welrator.PlcLanguages.BlockLogic.STL;

namespace Siemens.Welrator.PlcLanguages.BlockLogic.STL.Statement
{
    /// <summary>
    /// Extensions methods for <see cref="AwlAccess"/>.
    /// </summary>
    internal class AwlAccessExtensionAdapter : IAwlAccessExtension
    {
        #region IAwlAccessExtensions Members

        /// <summary>
        /// <see cref="IAwlAccessExtension.IsIndirectAccess(AwlAccess)"/>
        /// </summary>
        public bool IsIndirectAccess(AwlAccess access)
        {
            // True when the access falls in either the register indirect range or the memory
            // indirect range.
            return access.IsIndirectAccess();
        }

        /// <summary>
        /// <see cref="IAwlAccessExtension.IsMemoryIndirectAccess(AwlAccess)"/>
        /// </summary>
        public bool IsMemoryIndirectAccess(AwlAccess access)
        {
            return access.IsMemoryIndirectAccess();
        }

        /// <summary>
        /// <see cref="IAwlAccessExtension.IsRegisterIndirectAccess(AwlAccess)"/>
        /// </summary>
        public bool IsRegisterIndirectAccess(AwlAccess access)
        {
            return access.IsRegisterIndirectAccess();
        }

        #endregion
    }
}
