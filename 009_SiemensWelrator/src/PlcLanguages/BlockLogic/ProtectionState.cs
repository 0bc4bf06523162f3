/*
 * Tracks the know-how protection state of one block in memory: the access right, the open mode
 * derived from it, and the crypt session of an unlocked block. Unlocking creates a crypt session,
 * requires every loaded lock/unlock client extension to agree, and then switches to full access.
 * Lock computes fingerprints and falls back to the right that the stored protection implies.
 * SetAccessRight replaces and disposes the session, raises SessionChanged and pushes the new open
 * mode, while MakeConsistentWithBlock resynchronises with the stored protection mode.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security;
using Siemens.Automation.Basics;
using Siemens.Automation.Basics.Extensions;
using Siemens.Automation.CommonServices.AccessControl;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.PlcLanguages.Fingerprints;
using Siemens.Welrator.PlcLanguages.KnowHowProtection;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;
using Siemens.Welrator.Safety.Interfaces;
using BlockCryptSession = Siemens.Welrator.PlcLanguages.BlockLogic.KnowHowProtection.BlockCryptSession;

namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
    internal sealed class ProtectionState : IProtectionState, IIecplObjectProtection, IUncheckedIecplObjectProtection
    {
        private readonly Block m_Block;
        /// <summary>
        /// This holds NoCryptSession rather than null when no unlock is active, and SetAccessRight
        /// refuses full access with it.
        /// </summary>
        private BlockCryptSession? m_BlockCryptSession;
        /// <summary>
        /// ToAccessRight yields only NoAccess or MemoryReset, so FullAccess comes solely from an
        /// explicit SetAccessRight, such as a successful unlock.
        /// </summary>
        private AccessRight m_AccessRight;
        /// <summary>
        /// The last open mode that was applied; it is compared with the new one to decide whether
        /// ident registration must be refreshed.
        /// </summary>
        private OpenMode m_OpenMode;

        //Fingerprint ids 
        private static readonly FingerprintId[] s_FingerprintsToExcludeDuringLock = new[] { FingerprintId.Interface };

        /// <summary>
        /// Read from the core object on every access, so Protection and Password come from the
        /// stored attributes rather than a cached copy.
        /// </summary>
        private ICoreAttributes CoreAttributes
        {
            get
            {
                return m_Block.CoreObject.GetCoreAttributes();
            }
        }

        /// <summary>
        /// Creates a ProtectionState for the given TIA block. On creation, the access right is set to what the given
        /// block specifies.
        /// </summary>
        /// <param name="block">TIA block for which to track protection state</param>
        public ProtectionState(Block block)
        {
            m_Block = block;
            // For example, a block stored with WriteProtection starts as MemoryReset, which gives
            // OpenMode.Protected, while an unprotected block starts as NoAccess and Editable.
            m_AccessRight = ToAccessRight(CoreAttributes.Protection);
            m_OpenMode = ToOpenMode(m_AccessRight);
            m_BlockCryptSession = BlockCryptSession.NoCryptSession;
        }

        /// <summary>
        /// Raised after the session is replaced or reset to NoCryptSession.
        /// </summary>
        internal event Action? SessionChanged;

        public IBlockCryptSession? Session => m_BlockCryptSession;

        public bool IsUnlocked
        {
            get
            {
                // NoAccess, which is the state of an unprotected block, does not count as
                // unlocked.
                return m_AccessRight == AccessRight.FullAccess || m_AccessRight == AccessRight.OpennessLight;
            }
        }

        internal AccessRight AccessRight => m_AccessRight;

        public ProtectionMode Protection
        {
            get
            {
                return CoreAttributes.Protection;
            }
        }

        public string? Password
        {
            get
            {
                return CoreAttributes.Password;
            }
        }

        public bool EnableProtection(SecureString password) => m_Block.EnableKnowHowProtection(password);
        public bool EnableProtection(IdentifiedSecureString identifiedPassword) => m_Block.EnableKnowHowProtection(identifiedPassword);

        public bool ChangePassword(SecureString currentPassword, SecureString newPassword) => m_Block.ChangePassword(currentPassword, newPassword);
        public bool ChangePassword(SecureString currentPassword, IdentifiedSecureString newPassword) => m_Block.ChangePassword(currentPassword, newPassword);

        /// <summary>
        /// Passes true as the last argument, where DisableProtectionUnchecked passes false for the
        /// same call.
        /// </summary>
        public bool DisableProtection(SecureString password) => m_Block.DisableKnowHowProtection(password, true);

        /// <summary>
        /// Performs the same unlock as Unlock but never runs a pending know-how-protection upgrade.
        /// </summary>
        public bool UnlockWithoutUpgradeForActionWithoutTransactionHack(SecureString password, bool checkPassword = true)
        {
            if (!UnlockKHP(password, checkPassword))
                return false;

            return true;
        }

        public bool Unlock(SecureString password, bool checkPassword = true)
        {
            if (!UnlockKHP(password, checkPassword))
                return false;

            var blockUpgradeService = m_Block.GetLanguageService<IBlockUpgradeService>();
            // A pending upgrade must succeed; if it fails, false is returned even though the block
            // already switched to full access above.
            if (blockUpgradeService != null && blockUpgradeService.HasKhpUpgradePending() && !blockUpgradeService.Upgrade())
                return false;

            return true;
        }

        private bool UnlockKHP(SecureString password, bool checkPassword)
        {
            // A null password always fails. An empty password fails only when the block has a
            // non-empty stored password.
            if (password == null)
                return false;

            if (password.Length == 0 && !string.IsNullOrEmpty(m_Block.CoreObject.GetCoreAttributes().Password))
                return false;

            var blockProtectionService = new BlockProtectionService(m_Block);
            var protectionInfo = ProtectionInfo.CreateFromBlock(m_Block);
            // The session is built for the version recorded in the block's protection info, and
            // checkPassword is passed through.
            var newSession = blockProtectionService.CreateCryptSession(protectionInfo, password, protectionInfo.Version, checkPassword);
            // On any error the new session is disposed, and the state is left as it was.
            if (newSession.ErrorState != BlockCryptSession.ErrorStates.NoError)
            {
                newSession.Dispose();
                return false;
            }

            var khpClientExtensions = GetKhpLockUnlockClientExtensions(m_Block.GetWorkingContext());
            // All stops at the first extension that returns false; with no extensions loaded the
            // result is true.
            bool unlocked = khpClientExtensions.All(x => x.Unlock(password, m_Block));
            if (!unlocked)
            {
                newSession.Dispose();
                return false;
            }

            // Only at this point does the state change; SetAccessRight disposes the previous
            // session.
            SetAccessRight(AccessRight.FullAccess, newSession);

            return true;
        }

        public void Lock()
        {
            // Nothing happens for a missing block or one that is being deleted or already deleted.
            if (m_Block.CoreObject == null || m_Block.CoreObject.IsDeleting || m_Block.CoreObject.IsDeleted)
                return;

            // Fingerprints are computed only for protected blocks whose working context is still
            // attached, and the Interface fingerprint is left out.
            if (Protection != ProtectionMode.None)
            {
                if (m_Block.BlockWorkingContext == null || m_Block.BlockWorkingContext.IsDetaching || m_Block.BlockWorkingContext.IsDetached)
                    return;

                var fingerprintContainer = m_Block.CoreObject.GetService<IFingerprintContainer>();
                if (fingerprintContainer != null)
                {
                    //Get all fingerprints, except the ones to be excluded and compute them
                    var allFingerprintIds =
                        fingerprintContainer.Fingerprints
                            .Select(d => d.Id)
                            .Except(s_FingerprintsToExcludeDuringLock)
                            .ToList();
                    fingerprintContainer.ComputeFingerprints(allFingerprintIds);
                }
            }

            //Switch access right
            var accessRight = ToAccessRight(Protection);

            //Lock or unlock open KHPs
            var khpClientExtensions = GetKhpLockUnlockClientExtensions(m_Block.GetWorkingContext());
            // Every extension is asked to lock, and no result is checked.
            khpClientExtensions.ForEach(t => t.Lock(m_Block));

            // The resulting right is NoAccess or MemoryReset, neither of which needs a real
            // session, so the guard in SetAccessRight passes.
            SetAccessRight(accessRight, BlockCryptSession.NoCryptSession);
        }

        public void SetKnowHowProtected(ProtectionMode protectionMode)
        {
            // Only the stored attribute is written; the access right and open mode change only
            // when MakeConsistentWithBlock or another switch runs.
            CoreAttributes.Protection = protectionMode;
        }

        private static IEnumerable<IKhpLockUnlockClientExtension> GetKhpLockUnlockClientExtensions(IWorkingContext workingContext)
        {
            // load additional functionality
            var dlcManager = workingContext.DlcManager;
            var filter = new DlcLoadFilter();
            filter.InterfaceIds = new string[] { typeof(IKhpLockUnlockClientExtension).FullName };
            // The sequence is lazy, so each enumeration calls Load again for every registered DLC.
            return dlcManager.FindDlcMetaInfos(filter).Select(t => workingContext.DlcManager.Load(t.ServiceId)).Cast<IKhpLockUnlockClientExtension>();
        }

        internal void SetAccessRight(AccessRight accessRight, BlockCryptSession session)
        {
            if (session == BlockCryptSession.NoCryptSession && accessRight == AccessRight.FullAccess)
            {
                throw new InvalidOperationException("AccessRight.FullAccess requires a real BlockCryptSession.");
            }

            // The fields are replaced before the events, so SessionChanged handlers and open-mode
            // listeners see the new right and session.
            m_AccessRight = accessRight;
            m_BlockCryptSession?.Dispose();
            m_BlockCryptSession = session;
            FireSessionChange();
            var currentOpenMode = ToOpenMode(m_AccessRight);
            SetOpenMode(currentOpenMode);
        }

        internal bool IsConsistentWithBlock()
        {
            ProtectionInfo protectionInfoBlock = ProtectionInfo.CreateFromBlock(m_Block);
            // Without a session, consistency means the access right matches what the stored
            // protection implies. With a session, the block's current protection info must equal
            // the key info the session holds.
            if (m_BlockCryptSession == BlockCryptSession.NoCryptSession)
            {
                //No unlock happened. We are checking if the AccessRight is consistent with the Block.
                AccessRight correspondingAccessRight = ToAccessRight(protectionInfoBlock.CurrentProtection);
                return m_AccessRight == correspondingAccessRight;
            }
            else
            {
                return protectionInfoBlock.IsEqual(m_BlockCryptSession.KeyInfo);
            }
        }

        internal void MakeConsistentWithBlock(bool inUpdateBL = true)
        {
            // ToAccessRight yields only NoAccess or MemoryReset, so the switch always takes the
            // first branch: the session is dropped and the FullAccess labels are reached through
            // the goto. An unlocked block therefore returns to MemoryReset, or to NoAccess if its
            // protection was removed.
            m_AccessRight = ToAccessRight(Protection);
            var currentOpenMode = ToOpenMode(m_AccessRight);

            switch (m_AccessRight)
            {
                case AccessRight.NoAccess:
                case AccessRight.MemoryReset:
                    m_BlockCryptSession?.Dispose();
                    m_BlockCryptSession = BlockCryptSession.NoCryptSession;
                    FireSessionChange();
                    // intended fall through
                    goto case AccessRight.FullAccess;

                case AccessRight.FullAccess:
                case AccessRight.OpennessLight:
                    // inUpdateBL is passed on to listeners; SetAccessRight always passes false.
                    SetOpenMode(currentOpenMode, inUpdateBL);
                    break;

                default:
                    throw new NotImplementedException();
            };
        }

        /// <summary>
        /// The caller must dispose the result to restore the original session and access right.
        /// Until then the state reads as NoAccess with no session, and no events fire.
        /// </summary>
        internal IDisposable GetTemporaryNoCryptSession() => new LoanedNoCryptState(this);

        private sealed class LoanedNoCryptState : IDisposable
        {
            private bool m_Disposed = false;
            private ProtectionState? m_State;
            private BlockCryptSession? m_OriginalSession;
            private readonly AccessRight m_OriginalAccessRight;

            internal LoanedNoCryptState(ProtectionState state)
            {
                m_State = state;
                // The original session is kept, not disposed, so that it can be put back.
                m_OriginalSession = state.m_BlockCryptSession;
                m_OriginalAccessRight = state.m_AccessRight;
                // The fields are set directly, bypassing SetAccessRight, so no session is
                // disposed, no event fires, and m_OpenMode stays unchanged.
                m_State.m_BlockCryptSession = BlockCryptSession.NoCryptSession;
                m_State.m_AccessRight = AccessRight.NoAccess;
            }

            public void Dispose()
            {
                Dispose(true);
            }

            private void Dispose(bool disposing)
            {
                // A second Dispose does nothing.
                if (m_Disposed)
                    return;

                if (disposing)
                {
                    // Restoring writes back the captured values and overwrites any change made to
                    // the state during the loan.
                    m_State!.m_BlockCryptSession = m_OriginalSession;
                    m_State.m_AccessRight = m_OriginalAccessRight;
                }

                // Set large fields to null.

                m_State = null;
                m_OriginalSession = null;

                m_Disposed = true;
            }

        }

        /// <summary>
        /// Same as DisableProtection except that false is passed as the last argument.
        /// </summary>
        public bool DisableProtectionUnchecked(SecureString password) => m_Block.DisableKnowHowProtection(password, false);

        #region Events

        public event EventHandler<OpenModeChangedEventArgs>? ProtectionOpenModeChanged;

        #endregion

        #region Conversion methods: ProtectionMode <-> Access- and OpenMode

        /// <summary>
        /// Every protection mode other than None maps to MemoryReset, and unknown values throw.
        /// </summary>
        private static AccessRight ToAccessRight(ProtectionMode currentProtection)
        {
            switch (currentProtection)
            {
                case ProtectionMode.None:
                    return AccessRight.NoAccess;
                case ProtectionMode.WriteProtection:
                case ProtectionMode.ReadWriteProtection:
                case ProtectionMode.ExecutionProtection:
                    return AccessRight.MemoryReset;
                default:
                    throw new NotImplementedException();
            }
        }

        /// <summary>
        /// Both NoAccess (an unprotected block) and FullAccess (an unlocked block) give Editable,
        /// and MemoryReset gives Protected; ProtectedInUse is never produced here.
        /// </summary>
        private static OpenMode ToOpenMode(AccessRight accessRight)
        {
            switch (accessRight)
            {
                case AccessRight.NoAccess:
                case AccessRight.FullAccess:
                    return OpenMode.Editable;
                case AccessRight.OpennessLight:
                    return OpenMode.ReadOnly;
                case AccessRight.MemoryReset:
                    return OpenMode.Protected;
                default:
                    throw new NotImplementedException();
            }
        }

        #endregion

        #region Change methods for basic attributes

        //WriteProtected handled by WriteProtectionState

        private void FireOpenModeChange(OpenMode currentOpenMode, bool inUpdateBL)
        {
            ProtectionOpenModeChanged?.Invoke(this, new OpenModeChangedEventArgs(currentOpenMode, inUpdateBL));
        }

        private void FireSessionChange()
        {
            SessionChanged?.Invoke();
        }

        #endregion

        #region OpenMode methods

        /// <summary>
        /// Ident registration is refreshed only when editability flips, but the property-changed
        /// events and ProtectionOpenModeChanged fire on every call.
        /// </summary>
        private void SetOpenMode(OpenMode currentOpenMode, bool inUpdateBL = false)
        {
            bool openModeChanged = IsOpenEditableChanged(currentOpenMode);
            m_OpenMode = currentOpenMode;


            if (openModeChanged)
            {
                // idents are may be skipped depending on open flags and identmgr needs to be updated accordingly
                m_Block.RefreshIdentManagerRegistration();
            }

            // Update block properties
            m_Block.PropertyAdapterDictionary?.FireAllPropertyChangedEvent();

            FireOpenModeChange(currentOpenMode, inUpdateBL);
        }

        /// <summary>
        /// Only crossing the Editable boundary counts: Protected to ReadOnly is no change, while
        /// Protected to Editable is one. An unknown previous mode throws.
        /// </summary>
        private bool IsOpenEditableChanged(OpenMode currentOpenMode)
        {
            bool openModeChanged;
            switch (m_OpenMode)
            {
                case OpenMode.Editable:
                    openModeChanged = currentOpenMode != OpenMode.Editable;
                    break;
                case OpenMode.ReadOnly:
                case OpenMode.Protected:
                case OpenMode.ProtectedInUse:
                    openModeChanged = currentOpenMode == OpenMode.Editable;
                    break;
                default:
                    throw new NotImplementedException();
            }

            return openModeChanged;
        }

        #endregion
    }
}
