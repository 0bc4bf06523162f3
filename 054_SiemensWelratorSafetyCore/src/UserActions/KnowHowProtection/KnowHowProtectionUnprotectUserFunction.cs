/*
 * Removes user know-how protection from a block, using the hooks of
 * KnowHowProtectionBlockOpenBase. IsProtectionRelevant is always true. OpenPlain drops the plain
 * source block's lookup table and then its stored know-how-protection information. OpenCoded
 * removes the coded block's stored information, removes its protection with the password, and then
 * sets protection again through the overload that takes no password.
 */
using System;
using System.Security;
using JetBrains.Annotations;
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
    /// Removes KnowHow Protection from a block by re-creating the original block with default values.
    /// </summary>
    /// <remarks>
    /// Can not use re-open because block is known how protected. 
    /// Therefore use "unlock" 
    /// and "remove" 
    /// and then create a block 
    /// with same name with default values.
    /// </remarks>
    internal class KnowHowProtectionUnprotectUserFunction : KnowHowProtectionBlockOpenBase
    {
        /// <summary>
        /// Used only to remove the coded block's protection; the constructor rejects null.
        /// </summary>
        private readonly SecureString m_Password;
        private readonly IUserKnowHowProtectionStorageService m_UserKnowHowProtectionStorageService;

        public KnowHowProtectionUnprotectUserFunction(IFBlock fBlock, 
                                                      SecureString password, 
                                                      [NotNull] IFailsafeKnowHowProtection failsafeKnowHowProtection,
                                                      [NotNull] IOverallSignatureEvent overallSignatureEvent,
                                                      [NotNull] IPlainCodedLinkLogic plainCodedLinkLogic,
                                                      [NotNull] IFeedbackService feedbackService,
                                                      [NotNull] IFailsafeSignatureService signatureService,
                                                      [NotNull] ICommandProcessor commandProcessor,
                                                      [NotNull] IUserKnowHowProtectionStorageService userKnowHowProtectionStorageService,
                                                      [NotNull] IUndoManager undoManager)
            : base(fBlock, failsafeKnowHowProtection, overallSignatureEvent, feedbackService, signatureService, commandProcessor, undoManager)
        {
            if (password == null)
            {
                throw new ArgumentNullException(nameof(password));
            }

            // plainCodedLinkLogic is checked for null but not kept in a field; nothing in this
            // class uses it afterwards.
            if (plainCodedLinkLogic == null)
            {
                throw new ArgumentNullException(nameof(plainCodedLinkLogic));
            }

            // feedbackService is already passed to the base before this check runs.
            if (feedbackService == null)
            {
                throw new ArgumentNullException(nameof(feedbackService));
            }

            m_Password = password;
            m_UserKnowHowProtectionStorageService = userKnowHowProtectionStorageService;
        }

        /// <summary>
        /// Always true, so unlike the temporary unlock this applies whether or not the block is
        /// user know-how protected.
        /// </summary>
        protected override bool IsProtectionRelevant => true;

        protected override void OpenPlain(IFPlainSourceBlock plainSourceBlock)
        {
            // Removes the lookup table first, then the stored information, both for the same plain
            // source block.
            m_UserKnowHowProtectionStorageService.RemoveKnowHowProtectionLookuptableFromPlain(plainSourceBlock);
            m_UserKnowHowProtectionStorageService.RemoveKnowHowProtectionInformationOfPlain(plainSourceBlock);
        }

        protected override void OpenCoded(IFCodedBlock codedBlock)
        {
            // The cast throws InvalidCastException for a coded block that is not an
            // IFCodedSystemBlock.
            m_UserKnowHowProtectionStorageService.RemoveKnowHowProtectionInformationOfCoded((IFCodedSystemBlock)codedBlock);
            // Stored information is removed before protection, and removing protection requires
            // m_Password.
            FailsafeKnowHowProtection.RemoveKnowHowProtection(codedBlock.FBlock, m_Password);
            // Sets protection through the overload without a password, right after removal on the
            // same FBlock.
            FailsafeKnowHowProtection.SetKnowHowProtection(codedBlock.FBlock);
        }
    }
}
