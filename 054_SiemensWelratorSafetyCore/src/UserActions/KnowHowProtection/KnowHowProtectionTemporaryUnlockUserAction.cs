/*
 * Opens a locked block temporarily using the password, by supplying the hooks of
 * KnowHowProtectionBlockOpenBase. OpenPlain registers the plain source block with the block change
 * listener again, reversing the UnRegister done by the lock action. OpenCoded unlocks the coded
 * block with the password and throws if that fails. ResetOverallSignature runs the base reset
 * inside a transaction unless the plain block is in read-only persistence.
 */
using System;
using System.Security;
using JetBrains.Annotations;
using Siemens.Automation.Basics.Objects;
using Siemens.Automation.CommonServices;
using Siemens.Automation.CommonServices.Undo;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.ConsistencyCheckService;
using Siemens.Welrator.Safety.Interface.Controls;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.FOM.FBlockExtensions;
using Siemens.Welrator.Safety.Interface.KnowHowProtection;
using Siemens.Welrator.Safety.Interface.SignatureService;
using Siemens.Welrator.Safety.Interface.Restorer.FailsafeFOM;

namespace Siemens.Welrator.Safety.Core.UserActions.KnowHowProtection
{
    /// <summary>
    /// Unlocks/Opens a locked plain or coded block and resets the overall signature.
    /// If the plain block is renamed, a transaction is opend that also contains a history tracking 
    /// marking the block as modified.
    /// </summary>
    internal class KnowHowProtectionTemporaryUnlockUserAction : KnowHowProtectionBlockOpenBase
    {
        /// <summary>
        /// Passed to UnlockBlock; the constructor rejects null.
        /// </summary>
        private readonly SecureString m_Password;
        private readonly IBlockChangeListener m_BlockChangeListener;

        public KnowHowProtectionTemporaryUnlockUserAction(IFBlock block, 
                                                          SecureString password, 
                                                          [NotNull] IFailsafeKnowHowProtection failsafeKnowHowProtection, 
                                                          [NotNull] IOverallSignatureEvent overallSignatureEvent, 
                                                          [NotNull] IFeedbackService feedbackService, 
                                                          [NotNull] IFailsafeSignatureService signatureService, 
                                                          [NotNull] ICommandProcessor commandProcessor, 
                                                          [NotNull] IBlockChangeListener blockChangeListener, 
                                                          [NotNull] IUndoManager undoManager)
            : base(block, failsafeKnowHowProtection, overallSignatureEvent, feedbackService, signatureService, commandProcessor, undoManager)
        {
            if (password == null)
            {
                throw new ArgumentNullException(nameof(password));
            }

            m_Password = password;
            m_BlockChangeListener = blockChangeListener;
        }

        /// <summary>
        /// True only for an IFPlainBlock extension that is plain code block user know-how
        /// protected.
        /// </summary>
        protected override bool IsProtectionRelevant => PlainBlock.FBlockExtension is IFPlainBlock && PlainBlock.FBlockExtension.IsPlainCodeBlockUserKnowHowProtected;

        protected override void OpenPlain(IFPlainSourceBlock iFPlainSourceBlock)
        {
            // Registering makes the listener track changes to the plain source block again until
            // it is locked.
            m_BlockChangeListener.Register(iFPlainSourceBlock);
        }

        protected override void OpenCoded(IFCodedBlock codedBlock)
        {
            // A false result becomes an InvalidOperationException, for example "Unlock for block X
            // was not successful!" for a coded block named X.
            if (!FailsafeKnowHowProtection.UnlockBlock(codedBlock.FBlock, m_Password))
            {
                throw new InvalidOperationException("Unlock for block " + codedBlock.Name + " was not successful!");
            }
        }

        /// <summary>
        /// In read-only persistence the || short-circuits, so the base reset is skipped and true is
        /// returned. Otherwise the result of ExecuteInsideTransaction is returned.
        /// </summary>
        protected override bool ResetOverallSignature()
        {
            // Wraps the base reset as the transaction's action; the bool that the base reset
            // returns is discarded.
            void innerAction()
            {
                base.ResetOverallSignature();
            }

            // The transaction description is looked up by the resource name
            // UnlockRenamedUserKhpBlockCommandDescription in UserActionResources.
            return PlainBlock.IsInReadOnlyPersistence || ExecuteInsideTransaction(nameof(UserActionResources.UnlockRenamedUserKhpBlockCommandDescription), typeof(UserActionResources),
                       innerAction);
        }
    }
}
