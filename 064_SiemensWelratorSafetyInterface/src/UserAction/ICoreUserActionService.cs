using System.Collections.Generic;
using System.Security;
using Siemens.Automation.CommonServices;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interfaces;

namespace Siemens.Welrator.Safety.Interface.UserAction
{
    /// <summary>
    /// Interface for safety user action factory access.
    /// </summary>
    public interface ICoreUserActionService
    {
        #region LoadType registration

        /// <summary>
        /// Returns a user action which marks the specified cpu as not safety registered.
        /// </summary>
        /// <param name="fCpu">The concerned safety cpu</param>
        /// <returns>The respective user action.</returns>
        IUserAction CreateUnRegisterSafetyLoadTypeUserAction(IFCpu fCpu);

        /// <summary>
        /// Returns a user action which marks the specified cpu as safety registered.
        /// </summary>
        /// <param name="fCpu">The concerned safety cpu</param>
        /// <returns>The respective user action.</returns>
        IUserAction CreateRegisterSafetyLoadTypeUserAction(IFCpu fCpu);

        #endregion

        #region Default block range

        /// <summary>
        /// Returns a user action which calculates the standard block ranges
        /// of the cpu and resets the user blocks if they don't fit.
        /// </summary>
        /// <param name="fCpu">The cpu. Must be a safety cpu.</param>
        /// <returns>The user action</returns>
        IUserAction CreateCalculateDefaultBlockRangesUserAction(IFCpu fCpu);

        /// <summary>
        /// Calculates the block ranges of the standard safety blocks for the project
        /// default CPU.
        /// </summary>
        /// <param name="fCpu">The cpu. Must be a safety cpu.</param>
        /// <returns>The user action</returns>
        IUserAction CreateCalculateSafetyMainBlockRangesUserAction(IFCpu fCpu);

        #endregion

        #region Know-How-Protection

        /// <summary>
        /// Checks if the blocks are know-how-protected or open.
        /// </summary>
        /// <param name="fBlocks">The safety block collections to be checked.</param>
        /// <param name="invokeType">Determines whether the command was called from the editor banner or the "Check programming error" function</param>
        /// <returns>
        /// Returns TRUE if the blocks are not know-how-protected or if the user chose
        /// to continue anyway (only in normal mode). Returns FALSE if the blocks are
        /// know-how-protected and a call resp. the user doesn't want to continue.
        /// </returns>
        IUserFunction<bool> CreateKnowHowProtectionPreExecutionAction(IEnumerable<IFBlock> fBlocks, IFeedbackContext feedbackContext, KnowHowProtectionInvokeType invokeType);

        /// <summary>
        /// Creates an user action which makes a safety block transparent again.
        /// </summary>
        /// <param name="fBlocks">The safety block collection to be made transparent</param>
        /// <param name="invokeType">Determines whether the command was called from the editor banner or the "Check programming error" function</param>
        IUserAction CreateKnowHowProtectionPostExecutionAction(IEnumerable<IFBlock> fBlocks, KnowHowProtectionInvokeType invokeType);

        /// <summary>
        /// Returns an user action which protects the given block with the given password.
        /// </summary>
        /// <param name="password">The password.</param>
        /// <param name="fBlock">The block which shall be know-how-protected.</param>
        /// <returns>The related user action.</returns>
        IUserAction CreateKnowHowProtectionProtectAction(SecureString password, IFBlock fBlock);

        /// <summary>
        /// Returns an user action which unprotects the given block with the given password.
        /// </summary>
        /// <param name="password">The password.</param>
        /// <param name="fBlock">The block which should be unprotected.</param>
        /// <returns>The related user action.</returns>
        IUserFunction<bool> CreateKnowHowProtectionUnprotectAction(SecureString password, IFBlock fBlock);

        /// <summary>
        /// Creates an user action which allows to change the password of an already protected block.
        /// </summary>
        /// <param name="oldPassword">The currently used password.</param>
        /// <param name="newPassword">The new password.</param>
        /// <param name="fBlock">The concerned safety block.</param>
        /// <returns>The related user action.</returns>
        IUserAction CreateKnowHowProtectionChangePasswordAction(
            SecureString oldPassword, SecureString newPassword, IFBlock fBlock);

        /// <summary>
        /// Creates an user action which allows to lock a safety block.
        /// </summary>
        /// <param name="block">The concerned safety block.</param>
        /// <returns>The related user action</returns>
        IUserAction CreateKnowHowProtectionLockUserAction(IFBlock block);

        /// <summary>
        /// Creates an user action which allows to temporary unlock a safety block.
        /// </summary>
        /// <param name="block">The concerned safety block.</param>
        /// <param name="password">The used password.</param>
        /// <returns>The user action.</returns>
        IUserFunction<bool> CreateKnowHowProtectionTemporaryUnlockUserAction(IFBlock block, SecureString password);

        #endregion

        #region Signatures

        /// <summary>
        /// Creates an user function which resets the Signature for the Blocks, which are not used in F-system
        /// but are used by previous versions F-system (V5.3, V5.4 and V13)
        /// and also sets the User defined SSNR in Signature Part1 as "0".
        /// Used for the reproducible compilation
        /// </summary>
        /// <param name="fCpu">The cpu in which the Signature for the Used blocks got reset
        /// and also a user defined SSNR in Signature Part1 needs to reset as "0"</param>
        /// <returns>Returns an object containing the result of this function</returns>
        IUserAction CreateResetSignatureForNotFUsedBlocksUserAction(IFCpu fCpu);

        #endregion
    }
}
