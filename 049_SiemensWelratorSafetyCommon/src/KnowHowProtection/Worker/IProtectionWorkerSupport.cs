using System.Security;
using Siemens.Welrator.PlcLanguages.BlockLogic;

namespace Siemens.Welrator.Safety.Common.KnowHowProtection.Worker
{
    /// <summary>
    /// Interface for OPMA handling
    /// </summary>
    internal interface IProtectionWorkerSupport
    {
        /// <summary>
        /// Enables know-how protection for a given F-CFC-Block.
        /// </summary>
        /// <param name="protectionService"> The protection service to use </param>
        /// <param name="securePassword"> The password to use. </param>
        void EnableProtection(IIecplObjectProtection protectionService, SecureString securePassword);

        /// <summary>
        /// Locks a given F-Block.
        /// </summary>
        /// <param name="protectionService"> The protection service to use. </param>
        /// <param name="password"> The password to use. </param>
        void Lock(IIecplObjectProtection protectionService, SecureString password);

        /// <summary>
        /// True, if protection can be disabled.
        /// Always true for F-CFC-Blocks due to OverwriteProtection
        /// </summary>
        bool CanBeDisabled { get; }
    }
}
