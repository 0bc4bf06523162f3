using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Lang.Infrastructure.ComponentContracts;
using System.Security;

namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
    /// <summary>
    /// Interface defining protection related services.
    /// </summary>
    [PublicUse]
    public interface IIecplObjectProtection
    {
        /// <summary>
        /// Gets the value indicating whether this block is unlocked.
        /// <para>This property is set if this block is in the unlocked state, which means the block is not under block protection or has been unlocked.</para>
        /// </summary>
        bool IsUnlocked { get; }

        /// <summary>
        /// Gets the protection mode for this block.
        /// </summary>
        ProtectionMode Protection { get; }

        /// <summary>
        /// Activates protection on this block.
        /// </summary>
        /// <param name="password">The password.</param>
        /// <returns>True if the operation succeeded - false otherwise.</returns>
        /// <remarks>The <b>ProtectHandling</b> (adding an entry to the object manager) must be done by the client of this method.
        /// This means - does not only call SetProtectionMode on this interface, but also on the CoreObject object as provided by this interface,
        /// because <see cref="ProtectionForCoreObjectsHook"/> is not registered (see <seealso cref="ProtectionForCoreObjectsHookHelper.Register()"/>).
        /// </remarks>
        bool EnableProtection(SecureString password);

        /// <summary>
        /// Activates protection on this block.
        /// </summary>
        /// <param name="identifiedPassword">The identifiedPassword.</param>
        /// <returns>True if the operation succeeded - false otherwise.</returns>
        /// <remarks>The <b>ProtectHandling</b> (adding an entry to the object manager) must be done by the client of this method.
        /// This means - does not only call SetProtectionMode on this interface, but also on the CoreObject object as provided by this interface,
        /// because <see cref="ProtectionForCoreObjectsHook"/> is not registered (see <seealso cref="ProtectionForCoreObjectsHookHelper.Register()"/>).
        /// </remarks>
        bool EnableProtection(IdentifiedSecureString identifiedPassword);

        /// <summary>
        /// Changes the password on the block.
        /// </summary>
        /// <param name="currentPassword">The current password.</param>
        /// <param name="newPassword">The new password securestring object.</param>
        /// <returns>
        /// True if the operation succeeded - false otherwise.
        /// </returns>
        /// <remarks>This method requires that the block has password-based protection.
        /// The block need not be open.</remarks>
        bool ChangePassword(SecureString currentPassword, SecureString newPassword);

        /// <summary>
        /// Changes the password on the block.
        /// </summary>
        /// <param name="currentPassword">The current password.</param>
        /// <param name="newPassword">The password and message identifier pair.</param>
        /// <returns>
        /// True if the operation succeeded - false otherwise.
        /// </returns>
        bool ChangePassword(SecureString currentPassword, IdentifiedSecureString newPassword);

        /// <summary>
        /// Deactivates protection on this block.
        /// </summary>
        /// <param name="password">The password.</param>
        /// <returns>True if the operation succeeded - false otherwise.</returns>
        /// <remarks>The <b>UnprotectHandling</b> (removing an entry from the object manager) must be done by the client of this method.
        /// This means - does not only call SetProtectionMode on this interface, but also on the CoreObject object as provided by this interface,
        /// because <see cref="ProtectionForCoreObjectsHook"/> is not registered (see <seealso cref="ProtectionForCoreObjectsHookHelper.Register()"/>).
        /// </remarks>
        bool DisableProtection(SecureString password);

        /// <summary>
        /// Unlocks this block for modification.
        /// <para>The block must be open and it's state is set to PasswordUnlocked if succeeded.</para>
        /// </summary>
        /// <param name="password">The password.</param>
        /// <param name="checkPassword">if set to <c>true</c> [check password].</param>
        /// <returns>True if the block was unlocked - false otherwise.</returns>
        /// <remarks>The <b>UnlockHandling</b> (putting to clean up manager) must be done by the client of this method.
        /// This means - does not only call UnlockHandling on this interface, but also on the CoreObject object as provided by this interface.</remarks>
        bool Unlock(SecureString password, bool checkPassword = true);

        /// <summary>
        /// Unlocks this block for modification.
        /// <para>The block must be open and the protection will be updated to version 6x if it is still in the initial version of this block type.</para>
        /// </summary>
        /// <param name="password">The password.</param>
        /// <param name="checkPassword">if set to <c>true</c> [check password].</param>
        /// <returns>True if the block was unlocked - false otherwise.</returns>
        /// <remarks>The <b>UnlockHandling</b> (putting to clean up manager) must be done by the client of this method.
        /// This means - does not only call UnlockHandling on this interface, but also on the CoreObject object as provided by this interface.</remarks>
        bool UnlockWithoutUpgradeForActionWithoutTransactionHack(SecureString password, bool checkPassword = true);

        /// <summary>
        /// Locks this block for modification again.
        /// <para>The block must be open and it's state reverted to PasswordProtected if succeeded.</para>
        /// </summary>
        /// <remarks>The <b>LockHandling</b> (removing from clean up manager) must be done by the client of this method.
        /// This means - does not only call LockHandling on this interface, but also on the CoreObject object as provided by this interface.</remarks>
        void Lock();
    }
}
