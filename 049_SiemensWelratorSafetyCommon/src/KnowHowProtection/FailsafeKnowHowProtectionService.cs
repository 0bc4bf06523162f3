/*
 * Applies, removes, locks and unlocks know-how protection on failsafe blocks. Each operation asks
 * the resolved IKnowHowProtectionFactory for a password determiner and hands it to
 * ExecuteProtection. The determiner either wraps a user-supplied password, or is block-based with
 * a flag for system-library creation, or is the Distributed Safety migration determiner.
 * ExecuteProtection runs inside the block's TimeStamps.LockoutChanges scope. There it creates a
 * protection worker for the block, fetches the password from the determiner and passes both to the
 * chosen worker call. The factory itself is registered in OnPostAttach.
 */
using System;
using System.Security;
using Siemens.Automation.ObjectFrame;

using Siemens.Automation.ObjectFrame.Services;

using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.Safety.Common.KnowHowProtection.Factory;
using Siemens.Welrator.Safety.Common.KnowHowProtection.PasswordIdentifierDeterminer;
using Siemens.Welrator.Safety.Common.KnowHowProtection.Worker;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.Compiler.Classic;
using Siemens.Welrator.Safety.Interface.KnowHowProtection;
using Siemens.Welrator.Safety.Interface.KnowHowProtection.Processes;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.FOM.Internal;
using IFBlock = Siemens.Welrator.Safety.Interface.FOM.IFBlock;

namespace Siemens.Welrator.Safety.Common.KnowHowProtection
{
    /// <summary>
    ///     Failsafe knowhow password handling service.
    /// </summary>
    internal class FailsafeKnowHowProtectionService : AbstractDlc, IFailsafeKnowHowProtection
    {
        private FailsafeKnowHowProtectionService()
        {
            //Must not be instantiated.
        }

        /// <summary>
        /// Registers KnowHowProtectionFactory as the IKnowHowProtectionFactory that the Resolve
        /// calls in this class look up.
        /// </summary>
        protected override void OnPostAttach()
        {
            Register<IKnowHowProtectionFactory, KnowHowProtectionFactory>();
        }

        #region Implement interface IFailsafeKnowHowProtection

        public void SetKnowHowProtection(IFBlock fBlock, SecureString userPassword)
        {
            if (fBlock == null)
            {
                throw new ArgumentNullException(nameof(fBlock));
            }

            if (userPassword == null)
            {
                throw new ArgumentNullException(nameof(userPassword));
            }

            var passwordDeterminer = CreateUserPasswordDeterminer(fBlock, userPassword);

            ExecuteProtection(fBlock, passwordDeterminer, (worker, s) => worker.EnableProtection(s));
        }

        public void RemoveKnowHowProtection(IFBlock fBlock, SecureString userPassword)
        {
            if (fBlock == null)
            {
                throw new ArgumentNullException(nameof(fBlock));
            }

            if (userPassword == null)
            {
                throw new ArgumentNullException(nameof(userPassword));
            }

            // A block that is not user know-how protected is left untouched and no exception is
            // raised, so removing protection twice is a silent no-op.
            if (fBlock.ProtectionMode == ProtectionMode.UserKnowHowProtected)
            {
                var passwordDeterminer = CreateUserPasswordDeterminer(fBlock, userPassword);

                ExecuteProtection(fBlock, passwordDeterminer, (worker, s) => worker.DisableProtection(s));
            }
        }

        public void RemoveKnowHowProtection(IFBlock fBlock)
        {
            if (fBlock == null)
            {
                throw new ArgumentNullException(nameof(fBlock));
            }

            if (fBlock.ProtectionMode == ProtectionMode.UserKnowHowProtected)
            {
                // Without a user password, the block-based determiner is used with the
                // system-library flag off, the same as in SetKnowHowProtection(IFBlock), LockBlock
                // and the password-less UnlockBlock.
                var passwordDeterminer = CreatePasswordDeterminer(fBlock, false);

                ExecuteProtection(fBlock, passwordDeterminer, (worker, s) => worker.DisableProtection(s));
            }
        }

        public void SetProtectionDuringCreateSysLib(IIECPLObject block)
        {
            if (block == null)
            {
                throw new ArgumentNullException(nameof(block));
            }

            // The library block is first wrapped as an IFBlock over its core object; the true flag
            // tells the determiner that this runs during system-library creation.
            var fBlock = FailsafeObjectFactory.Create<IFBlock>(block.CoreObject);
            var passwordDeterminer = CreatePasswordDeterminer(fBlock, true);

            ExecuteProtection(fBlock, passwordDeterminer, (worker, s) => worker.EnableProtection(s));
        }

        public void LockBlock(IFBlock fBlock)
        {
            ExecuteProtection(fBlock, CreatePasswordDeterminer(fBlock, false), GetLockOrEnableProtectionFunc(fBlock));
        }

        public bool UnlockBlock(IFBlock fBlock, SecureString password)
        {
            // Returns the worker's UnLock result; the user password path does not consult
            // RequiresUnlocking first.
            return ExecuteProtection(fBlock, CreateUserPasswordDeterminer(fBlock, password), (worker, s) => worker.UnLock(s));
        }

        public bool UnlockBlock(IOfflineBlockBase block)
        {
            if (block == null)
            {
                throw new ArgumentNullException(nameof(block));
            }

            // Blocks not in an F language return false without any worker call. For F blocks, the
            // as-cast feeds the IFBlock overload, which throws ArgumentNullException if the block
            // is not an IFBlock.
            return block.IsFLanguage() && UnlockBlock(block as IFBlock);
        }

        public bool UnlockBlock(IFBlock fBlock)
        {
            if (fBlock == null)
            {
                throw new ArgumentNullException(nameof(fBlock));
            }

            // Returning early avoids creating a worker and fetching a password; false here means
            // nothing was done.
            if (RequiresUnlocking(fBlock) == false)
            {
                return false;
            }

            return this.ExecuteProtection(fBlock, this.CreatePasswordDeterminer(fBlock, false), (worker, s) => worker.UnLock(s));
        }

        public void SetKnowHowProtection(IFBlock fBlock)
        {
            if (fBlock == null)
            {
                throw new ArgumentNullException(nameof(fBlock));
            }

            var passwordDeterminer = CreatePasswordDeterminer(fBlock, false);

            ExecuteProtection(fBlock, passwordDeterminer, (worker, s) => worker.EnableProtection(s));
        }

        public void SetProtectionDuringDistributedSafetyMigration(IFCodeBlock codeBlock)
        {
            if (codeBlock == null)
            {
                throw new ArgumentNullException(nameof(codeBlock));
            }

            // The migrated blocks all share the password of the Distributed Safety migration.
            var passwordDeterminer = Resolve<IKnowHowProtectionFactory>().CreateDistributedSafetyMigrationPasswordDeterminer(codeBlock);

            ExecuteProtection(codeBlock, passwordDeterminer, (worker, s) => worker.EnableProtection(s));
        }
        #endregion

        /// <summary>
        /// Chooses EnableProtection only when ProtectionMode is NoProtection and IsPlusBlock is
        /// true; every other block is locked. For example, NoProtection with IsPlusBlock false
        /// locks, and so does Locked with IsPlusBlock true.
        /// </summary>
        private Action<IProtectionWorker, SecureString> GetLockOrEnableProtectionFunc(IFBlock fBlock)
        {
            if (fBlock.ProtectionMode != ProtectionMode.NoProtection
                ||
                !fBlock.IsPlusBlock)
            {
                return (worker, s) => worker.Lock(s);
            }

            return (worker, s) => worker.EnableProtection(s);
        }

        #region Password

        private IPasswordIdentifierDeterminer CreateUserPasswordDeterminer(IFBlock fBlock, SecureString userPassword)
        {
            return Resolve<IKnowHowProtectionFactory>().CreateUserPasswordDeterminer(fBlock, userPassword);
        }

        private IPasswordIdentifierDeterminer CreatePasswordDeterminer(IFBlock fBlock, bool isInsideCreateSysLib)
        {
            return Resolve<IKnowHowProtectionFactory>().CreatePasswordDeterminer(fBlock, isInsideCreateSysLib);
        }

        #endregion Password

        private void ExecuteProtection(IFBlock fBlock, IPasswordIdentifierDeterminer passwordDeterminer, Action<IProtectionWorker, SecureString> protectionAction)
        {
            // The worker is created, and the password is fetched, only inside the lockout scope;
            // the scope is disposed even if the action throws.
            using (fBlock.TimeStamps.LockoutChanges())
            {
                var worker = Resolve<IKnowHowProtectionFactory>().CreateProtectionWorker(fBlock);
                protectionAction(worker, passwordDeterminer.GetKnowHowProtectionPassword());
            }
        }

        private bool RequiresUnlocking(IFBlock fBlock)
        {
            // True when the block is user know-how protected, or Locked with no block extension,
            // or has an extension reporting its plain code block as both user-protected and
            // locked. For example, a Locked block whose extension flag is false gives false.
            return fBlock.ProtectionMode == ProtectionMode.UserKnowHowProtected
                   || (fBlock.HasBlockExtension == false && fBlock.ProtectionMode == ProtectionMode.Locked)
                   || (fBlock.HasBlockExtension && fBlock.FBlockExtension.IsPlainCodeBlockUserKnowHowProtectedAndLocked);
        }

        /// <summary>
        /// Same steps as the void overload, but returns the worker call's result, which the
        /// UnlockBlock paths pass back to their callers.
        /// </summary>
        private bool ExecuteProtection(IFBlock fBlock, IPasswordIdentifierDeterminer passwordDeterminer, Func<IProtectionWorker, SecureString, bool> protectionFunc)
        {
            using (fBlock.TimeStamps.LockoutChanges())
            {
                var worker = Resolve<IKnowHowProtectionFactory>().CreateProtectionWorker(fBlock);

                return protectionFunc(worker, passwordDeterminer.GetKnowHowProtectionPassword());
            }
        }
    }
}
