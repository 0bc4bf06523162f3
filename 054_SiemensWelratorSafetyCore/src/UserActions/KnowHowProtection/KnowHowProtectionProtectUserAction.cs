/*
 * Applies password-based user know-how protection to the coded block and records consistency
 * information for it. Any existing protection is removed and the new protection is set with the
 * password. Inside one disposable plain/coded consistency cache, the coded block's information is
 * stored, and then storage for the plain block is finished. Undo and redo skip all of this.
 */
using System;
using System.Security;
using JetBrains.Annotations;
using Siemens.Automation.CommonServices;
using Siemens.Automation.CommonServices.Undo;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.ConsistencyCheckService;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.FOM.FBlockExtensions;
using Siemens.Welrator.Safety.Interface.KnowHowProtection;


namespace Siemens.Welrator.Safety.Core.UserActions.KnowHowProtection
{
    /// <summary>
    /// Sets KnowHow Protection for a block and stores signature for validation.
    /// </summary>
    internal class KnowHowProtectionProtectUserAction : KnowHowProtectionCodedUserActionBase
    {
        /// <summary>
        /// Passed unchanged to SetKnowHowProtection; the constructor rejects null.
        /// </summary>
        private readonly SecureString m_Password;
        private readonly IUserKnowHowProtectionStorageService m_KnowHowProtectionStorageService;

        public KnowHowProtectionProtectUserAction(IFBlock fBlock, 
                                                  SecureString password, 
                                                  [NotNull] IFailsafeKnowHowProtection failsafeKnowHowProtection,
                                                  [NotNull] IOverallSignatureEvent overallSignatureEvent,
                                                  [NotNull] ICommandProcessor commandProcessor,
                                                  [NotNull] IUndoManager undoManager,
                                                  [NotNull] IUserKnowHowProtectionStorageService knowHowProtectionStorageService)
            : base(fBlock, failsafeKnowHowProtection, overallSignatureEvent, commandProcessor, undoManager)
        {
            // Only the password gets a runtime null check here; the other parameters carry only
            // NotNull annotations.
            if (password == null)
            {
                throw new ArgumentNullException(nameof(password));
            }

            m_Password = password;
            m_KnowHowProtectionStorageService = knowHowProtectionStorageService;
        }

        protected override void OnDo(IFCodedBlock codedBlock)
        {
            // On undo or redo this method does nothing.
            if (!IsUndoOrRedo)
            {
                // Removal runs before setting on the same FBlock, so the block ends up with the
                // protection built from m_Password.
                FailsafeKnowHowProtection.RemoveKnowHowProtection(codedBlock.FBlock);
                FailsafeKnowHowProtection.SetKnowHowProtection(codedBlock.FBlock, m_Password);
                // Both store calls share one cache, which is disposed after the plain block is
                // finished, also when a store call throws.
                using (var plainCodedConsistencyCache = m_KnowHowProtectionStorageService.CreatePlainCodedConsistencyCache())
                {
                    // The plain source block comes from PlainBlock, not from codedBlock; its
                    // CodedBlock property is what gets stored.
                    var plainSourceBlock = PlainBlock.GetFBlockExtension<IFPlainSourceBlock>();
                    m_KnowHowProtectionStorageService.StoreKnowHowProtectionInformationOfCoded(plainSourceBlock.CodedBlock, plainCodedConsistencyCache);
                    // Runs after the coded block's information has gone into the same cache.
                    m_KnowHowProtectionStorageService.FinishStoreKnowHowProtectionInformationOfPlain(plainSourceBlock, plainCodedConsistencyCache);
                }
            }
        }
    }
}
