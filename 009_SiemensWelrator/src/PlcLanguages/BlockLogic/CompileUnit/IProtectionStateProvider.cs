using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.PlcLanguages.KnowHowProtection;

namespace Siemens.Welrator.PlcLanguages.BlockLogic.CompileUnit
{
    /// <summary>
    /// Interface for provider for protection.
    /// </summary>
    internal interface IProtectionStateProvider
    {
        /// <summary>
        /// Indicates if the block is protected, but user is signed in for this protection.
        /// </summary>
        bool IsUnlocked { get; }

        /// <summary>
        /// Protection type of the block.
        /// </summary>
        ProtectionMode Protection { get; }

        /// <summary>
        /// Password of the block. This should be a temporary decrypted cleartext password.
        /// </summary>
        string Password { get; }

        /// <summary>
        /// Crypt session of the protected block; SessionChanged is raised when it changes.
        /// </summary>
        IBlockCryptSession Session { get; }

        event System.Action SessionChanged;
    }
}
