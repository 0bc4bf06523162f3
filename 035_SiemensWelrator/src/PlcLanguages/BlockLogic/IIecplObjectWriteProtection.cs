using System.Security;
using Siemens.Welrator.Lang.Infrastructure.ComponentContracts;

namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
    /// <summary>
    /// Interface defining write protection related services.
    /// </summary>
    [PublicUse]
    public interface IIecplObjectWriteProtection
    {
        /// <summary>
        /// Gets a value indicating whether this block can be write protected.
        /// </summary>
        /// <value>true</value>
        bool WriteProtectable
        {
            // This is get-only, so the interface gives callers no way to make a block protectable;
            // it can only be queried before calling the password methods.
            get;
        }

        /// <summary>
        /// Gets a value indicating whether this block is write protected in the app context.
        /// <para>This property is set if this block is in the write protected state.</para>
        /// </summary>
        bool WriteProtected
        {
            // There is no setter. Through this interface the state changes only via
            // EnableWriteProtection and DisableWriteProtection, which each need the password and
            // expect the block not to be open.
            get;
        }

        /// <summary>
        /// Gets a value indicating whether this block has a write protection password defined.
        /// </summary>
        /// <value>true</value>
        bool WriteProtectionPasswordDefined
        {
            // This is separate from WriteProtected. DefineWriteProtectionPassword sets a password
            // without protecting the block, so a block can have a password defined while
            // WriteProtected is still false. Reading both flags is needed to tell apart having no
            // password, having only a password, and being protected.
            get;
        }

        /// <summary>
        /// Defines the block's write protection password but the block is not yet write protected.
        /// <para>The block must be open and not yet modified.</para>
        /// </summary>
        /// <param name="password">The password.</param>
        /// <returns>True if write protected password has been set.</returns>
        /// <remarks>The <b>UnlockHandling</b> (putting to clean up manager) must be done by the client of this method.
        /// This means - does not only call UnlockHandling on this interface, but also on the CoreObject object as provided by this interface.</remarks>
        bool DefineWriteProtectionPassword(SecureString password);

        /// <summary>
        /// Changes the write protection password on the write protected block.
        /// </summary>
        /// <param name="currentPassword">The current password.</param>
        /// <param name="newPassword">The new password securestring object.</param>
        /// <returns>
        /// True if the operation succeeded - false otherwise.
        /// </returns>
        bool ChangeWriteProtectionPassword(SecureString currentPassword, SecureString newPassword);

        /// <summary>
        /// Enables the write protection on this block.
        /// <para>The block must not be open and still contains the write password.</para>
        /// </summary>
        /// <param name="password">The password.</param>
        /// <returns>True if the block was write protected - false otherwise.</returns>
        /// <remarks>The <b>UnlockHandling</b> (putting to clean up manager) must be done by the client of this method.
        /// This means - does not only call UnlockHandling on this interface, but also on the CoreObject object as provided by this interface.</remarks>
        bool EnableWriteProtection(SecureString password);

        /// <summary>
        /// Disables the write protection on this block.
        /// <para>The block must not be open.</para>
        /// </summary>
        /// <param name="password">The password.</param>
        /// <returns>True if the write protection password was removed - false otherwise.</returns>
        /// <remarks>The <b>LockHandling</b> (removing from clean up manager) must be done by the client of this method.
        /// This means - does not only call LockHandling on this interface, but also on the CoreObject object as provided by this interface.</remarks>
        bool DisableWriteProtection(SecureString password);
    }
}
