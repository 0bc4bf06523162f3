using System.Security;

namespace Siemens.Welrator.Safety.Common.KnowHowProtection.Worker
{
    /// <summary>
    /// Interface for classes that handle know-how protection.
    /// </summary>
    internal interface IProtectionWorker
    {
        /// <summary>
        /// Locks an F-Block.
        /// </summary>
        /// <param name="password"> The password to use. </param>
        void Lock(SecureString password);

        /// <summary>
        /// Tries to unlock an F-Block.
        /// </summary>
        /// <param name="password"> The password to use. </param>
        /// <returns> Returns true when the F-Block is unlocked after executing this method. </returns>
        bool UnLock(SecureString password);

        /// <summary>
        /// Enables know-how protection.
        /// </summary>
        /// <param name="password"> The password to use. </param>
        void EnableProtection(SecureString password);

        /// <summary>
        /// Disables know-how protection.
        /// </summary>
        /// <param name="password"> The password to use. </param>
        void DisableProtection(SecureString password);
    }
}
