/*
 * Protects plus F-blocks through the IIecplObjectProtection language service of the block the
 * F-block encapsulates. An IProtectionWorkerSupport decides how enabling and locking are
 * forwarded, and whether unlocking may disable protection outright. Protection is never disabled
 * on instance data blocks whose function block carries one of a fixed set of block names. The
 * working context scope is read once, in the constructor.
 */
using System;
using System.Collections.Generic;
using System.Security;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.PLInterface;

namespace Siemens.Welrator.Safety.Common.KnowHowProtection.Worker
{
    using System.Diagnostics.CodeAnalysis;
    using Siemens.Automation.ObjectFrame;
    using FBlockExtensions = global::Siemens.Welrator.Safety.Interface.FOM.FBlockExtensions;

    internal class PlusProtectionWorker : ProtectionWorkerBase
    {
        /// <summary>
        /// Function block names whose instance data blocks DisableProtection skips.
        /// </summary>
        private readonly HashSet<FBlockExtensions.BlockName> m_IgnoreBlockNames = new HashSet<FBlockExtensions.BlockName>
        {
            FBlockExtensions.BlockName.LIBRARY,
            FBlockExtensions.BlockName.MODULE_PATH,
            FBlockExtensions.BlockName.MODULE_PATH_PLUS,
            FBlockExtensions.BlockName.SAFETY_PATH,
            FBlockExtensions.BlockName.STLD,
            FBlockExtensions.BlockName.STSD
        };

        private readonly IIecplObjectProtection m_IecplObjectProtection;
        private readonly IProtectionWorkerSupport m_ProtectionSupport;

        public PlusProtectionWorker(IFBlock fBlock, string workingContextScope, IProtectionWorkerSupport workerSupport) : base(fBlock)
        {
            this.m_ProtectionSupport = workerSupport;
            // Exact, case-sensitive comparison; any other scope, including null, is not library
            // scope.
            this.IsLibraryScope = workingContextScope == "Library";

            IBlock encapsulatedBlock = this.FBlock.ExtractEncapsulatedBlock<IBlock>();

            // The encapsulated block must implement ILanguageServiceProvider, otherwise the cast
            // throws InvalidCastException at construction.
            this.m_IecplObjectProtection = (IIecplObjectProtection)
                (((ILanguageServiceProvider)encapsulatedBlock).GetLanguageService(typeof(IIecplObjectProtection)));
        }

        public override void EnableProtection(SecureString securePassword)
        {
            // In library scope the block's protection mode is reset to not protected before the
            // support enables protection.
            if (this.IsLibraryScope)
            {
                this.FBlock.ProtectionMode = ProtectionMode.NotProtected;
            }

            this.m_ProtectionSupport.EnableProtection(this.m_IecplObjectProtection, securePassword);
        }

        public override void Lock(SecureString password)
        {
            this.m_ProtectionSupport.Lock(this.m_IecplObjectProtection, password);
        }

        /// <summary>
        /// When CanBeDisabled is true and the block is not user-protected as plain code, protection
        /// is disabled and true is returned. Otherwise the service's Unlock result is returned, so
        /// the default ProtectionWorkerSupport always takes the Unlock path.
        /// </summary>
        public override bool UnLock(SecureString securePassword)
        {
            // ReSharper disable once PossibleNullReferenceException
            if (this.m_ProtectionSupport.CanBeDisabled && !this.FBlock.FBlockExtension.IsPlainCodeBlockUserKnowHowProtected)
            {
                this.DisableProtection(securePassword);
                return true;
            }

            return this.m_IecplObjectProtection.Unlock(securePassword, false);
        }

        public override void DisableProtection(SecureString securePassword)
        {
            // Excluded blocks are skipped and the call returns normally.
            if (!this.IsBlockExcludedFromDisableProtection())
            {
                this.m_IecplObjectProtection.DisableProtection(securePassword);
            }
        }

        private bool IsBlockExcludedFromDisableProtection()
        {
            if (this.FBlock is IFInstanceDataBlock instanceDataBlock)
            {
                // Only instance data blocks with an attached function block are checked, so a
                // block without one is never excluded.
                return instanceDataBlock.HasFunctionBlock && this.m_IgnoreBlockNames.Contains(instanceDataBlock.FunctionBlock.FBlockExtension.BlockName);
            }

            return false;
        }

        private bool IsLibraryScope { get; }
    }
}
