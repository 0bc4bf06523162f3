/*
 * Locks and temporarily unlocks the know-how protection of fail-safe blocks by running core user
 * actions. Blocks in a library working context, and blocks for which no fail-safe object can be
 * created, are skipped: Lock then does nothing and Unlock reports true.
 */
using Siemens.Automation.Basics;
using Siemens.Automation.ObjectFrame.BusinessLogic;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.FOM.Internal;
using Siemens.Welrator.Safety.Interfaces;
using Siemens.Welrator.Safety.Tia.FOM.Internal;
using System;
using System.Security;

namespace Siemens.Welrator.Safety.Tia.KnowHowProtection
{
    internal class KhpLockUnlockClientExtension : KnowHowProtectionClientExtensionBase, IKhpLockUnlockClientExtension
    {
        private KhpLockUnlockClientExtension()
        { }

        public void Lock(IBlock block)
        {
            if (block == null)
            { throw new ArgumentNullException(nameof(block)); }


            // Library elements are checked first, so no fail-safe object is created for them.
            if (!IsLibraryElement(block) && FailsafeObjectFactory.TryCreate(block.CoreObject, out IFBlock fBlock))
            {
                CoreUserActionService.CreateKnowHowProtectionLockUserAction(fBlock)
                    .Do();
            }
        }

        public bool Unlock(SecureString password, IBlock block)
        {
            if (password == null)
            { throw new ArgumentNullException(nameof(password)); }

            if (block == null)
            { throw new ArgumentNullException(nameof(block)); }

            if (IsLibraryElement(block))
            {
                return true;
            }

            // A block without a fail-safe object is reported as unlocked.
            if (!FailsafeObjectFactory.TryCreate(block.CoreObject, out IFBlock? fBlock))
            {
                return true;
            }

            // Only here does the result depend on the temporary unlock action, which receives the
            // password.
            return CoreUserActionService.CreateKnowHowProtectionTemporaryUnlockUserAction(fBlock, password)
                .Do();
        }

        private bool IsLibraryElement(IBlock block)
        {
            return block.GetWorkingContext().WorkingContextEnvironment == WorkingContextEnvironment.LibraryWorkingContext;
        }
    }
}
