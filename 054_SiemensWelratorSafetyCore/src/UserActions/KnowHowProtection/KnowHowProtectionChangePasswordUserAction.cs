/*
 * Changes the password of a know-how protected coded block by removing the protection with the old
 * password and setting it again with the new one. Both passwords are required at construction. The
 * change runs only on a first run, not during undo or redo.
 */
using System;
using System.Security;
using Siemens.Automation.CommonServices;
using Siemens.Automation.CommonServices.Undo;
using Siemens.Welrator.Safety.Interface.ConsistencyCheckService;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.FOM.FBlockExtensions;
using Siemens.Welrator.Safety.Interface.KnowHowProtection;

namespace Siemens.Welrator.Safety.Core.UserActions.KnowHowProtection
{
  class KnowHowProtectionChangePasswordUserAction : KnowHowProtectionCodedUserActionBase
  {
    private readonly SecureString m_OldPassword;
    private readonly SecureString m_NewPassword;

    public KnowHowProtectionChangePasswordUserAction(IFBlock block, SecureString oldPassword, 
                                                     SecureString newPassword, 
                                                     IFailsafeKnowHowProtection failsafeKnowHowProtection,
                                                     IOverallSignatureEvent overallSignatureEvent, 
                                                     ICommandProcessor commandProcessor, 
                                                     IUndoManager undoManager)
      : base(block, failsafeKnowHowProtection, overallSignatureEvent, commandProcessor, undoManager)
    {
      // Null passwords are rejected here, after the base constructor has checked the block and
      // services.
      if (oldPassword == null)
      {
        throw new ArgumentNullException(nameof(oldPassword));
      }
      if (newPassword == null)
      {
        throw new ArgumentNullException(nameof(newPassword));
      }

      m_OldPassword = oldPassword;
      m_NewPassword = newPassword;
    }

    protected override void OnDo(IFCodedBlock codedBlock)
    {
      if (!IsUndoOrRedo)
      {
        // Removal comes first, so the block is unprotected when the new password is set; if
        // removal throws, the new password is never applied.
        FailsafeKnowHowProtection.RemoveKnowHowProtection(codedBlock.FBlock, m_OldPassword);
        FailsafeKnowHowProtection.SetKnowHowProtection(codedBlock.FBlock, m_NewPassword);
      }
    }
  }
}
