/*
 * Runs the pre-compile step for f-blocks before they are compiled. DispCompileInternal first asks
 * the failsafe access control for a login, but only when every selected object is an f-block. It
 * then rejects the compile if any typed know-how protected block is unlocked but not in edit mode.
 * Only after both checks pass does it remove the stored plain and coded know-how protection
 * information of the unlocked user know-how protected plain source blocks. The step has no compile
 * filter and reports true for CheckOverallCompileResult.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Automation.CommonServices.AccessControl;
using Siemens.Automation.DomainServices;
using Siemens.Welrator.Safety.Compiler.Plus.CompileFilter;
using Siemens.Welrator.Safety.Compiler.Plus.Datas;
using Siemens.Welrator.Safety.Compiler.Plus.Factory;
using Siemens.Welrator.Safety.Compiler.Plus.PreCompile.PreCompileConditionChecks;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.FOM.FBlockExtensions;
using Siemens.Welrator.Safety.Interface.KnowHowProtection;

namespace Siemens.Welrator.Safety.Compiler.Plus.BlockCompile
{
    /// <summary>
    /// Takes care of the PreCompiling that has to happen for f-blocks. The precondition for this
    /// is that there are f-blocks in the selected objects for this compile action.
    /// </summary>
    internal class PreBlockCompile : DisposableCompileBase
    {
        private readonly IUserKnowHowProtectionStorageService m_UserKnowHowProtectionStorageService; 
        /// <summary>
        /// When true, the edit-mode precheck is skipped and the removal runs even with unlocked
        /// typed blocks outside edit mode.
        /// </summary>
        private readonly bool m_DisableCheck;
        private readonly IFailsafeAccessControl m_FailsafeAccessControl;

        /// <summary>
        /// Creates a new instance for PreBlockCompile.
        /// </summary>
        /// <param name="fCompileData">Information for the compilation.</param>
        /// <param name="plusCompilerBlFactory">Factory for creating instances inside the compiler</param>
        /// <param name="userKnowHowProtectionStorageService">Know-how protection storage service</param>
        /// <param name="failsafeAccessControl">The failsafeAccessControl</param>
        /// <param name="disableCheck">Disable precompiling for signatures in edit mode for k.h. blocks.</param>
        public PreBlockCompile(IFCompileData fCompileData, IPlusCompileBlFactory plusCompilerBlFactory, IUserKnowHowProtectionStorageService userKnowHowProtectionStorageService, IFailsafeAccessControl failsafeAccessControl, bool disableCheck)
            : base(fCompileData, plusCompilerBlFactory)
        {
            // The access control is checked before the storage service, so with both null the
            // exception names failsafeAccessControl.
            if (failsafeAccessControl == null)
            {
                throw new ArgumentNullException("failsafeAccessControl");
            }
            m_FailsafeAccessControl = failsafeAccessControl;
            if (userKnowHowProtectionStorageService == null)
            {
                throw new ArgumentNullException("userKnowHowProtectionStorageService");
            }
            m_UserKnowHowProtectionStorageService = userKnowHowProtectionStorageService;
            m_DisableCheck = disableCheck;
        }

        protected override bool CheckOverallCompileResult { get { return true; } }

        public override FCompileFilterBase FCompileFilter
        {
            get
            {
                // Reading the filter throws instead of returning null, while FCompileFilterType
                // reports CompileFilterType.No for this step.
                throw new NotSupportedException("PreBlockCompile does not have a compile filter.");
            }
        }

        public override CompileFilterType FCompileFilterType
        {
            get
            {
                return CompileFilterType.No;
            }
        }

        protected override CompileReturnValue DispCompileInternal()
        {
            // The login is only attempted when the selection holds nothing but f-blocks; with a
            // mixed selection the step goes on without asking for access.
            if (IsPureFailsafeBlockMultiSelection() && !HasUserAccess())
            {
                // No logout in the case of multiselect and user is not allowed to compile
                return CompileReturnValue.OnlyReadableDatablocksWereCompiled;
            }

            IEnumerable<IFBlockExtension> fBlockExtensions =
                FCompileData.FBlocksToCompile.Select(t => t.FBlockExtension);
            // Deferred query whose filter is only evaluated when it is materialized in the removal
            // loop.
            IEnumerable<IFPlainSourceBlock> blocksCompiled =
                fBlockExtensions.OfType<IFPlainSourceBlock>().Where(t => t.IsPlainCodeBlockUserKnowHowProtectedAndUnLocked);

            // ToList evaluates the edit-mode check once, so Any and the feedback loop see the same
            // blocks.
            IEnumerable<Interface.FOM.IFBlock> temporaryUnlockedKhpBlocks = FCompileData.FBlocksToCompile.Where(CheckEditModeForTemporaryUnlockedTypedKhpBlock.IsTypedUnlockedKhpBlockAndNotInEditMode).ToList();
            // Every offending block gets its own feedback entry before the failure is returned,
            // and no know-how information has been removed at this point.
            if (temporaryUnlockedKhpBlocks.Any() && !m_DisableCheck)
            {
                foreach (var fBlock in temporaryUnlockedKhpBlocks)
                {
                    ProgressFeedback.Send(CheckEditModeForTemporaryUnlockedTypedKhpBlock.CreateFeedbackEntry(FCompileData.FCpu, fBlock));
                }
                return CompileReturnValue.PrecheckFailureHasKhEditBlockNotInEditMode;
            }

            // ToList evaluates the know-how filter for every block before the first removal
            // changes any storage.
            foreach (IFPlainSourceBlock fPlainBlock in blocksCompiled.ToList())
            {
                m_UserKnowHowProtectionStorageService.RemoveKnowHowProtectionInformationPlainAndCoded(fPlainBlock);
            }

            return CompileReturnValue.Success;
        }

        private bool HasUserAccess()
        {
            AccessRight accessRight = m_FailsafeAccessControl.Login(FCompileData.FCpu, FCompileData.ViewWorkingContext);
            // Any right other than NoAccess and ReadAccess counts as access.
            return accessRight != AccessRight.NoAccess && accessRight != AccessRight.ReadAccess;
        }

        private bool IsPureFailsafeBlockMultiSelection()
        {
            // Compares counts only: 3 selected objects and 3 f-blocks give true, 3 selected
            // objects with 2 f-blocks give false, and a single selected f-block also gives true.
            return FCompileData.CompileData.SelectedObjectsToCompile.Count == FCompileData.FBlocksToCompile.Count();
        }
    }
}
