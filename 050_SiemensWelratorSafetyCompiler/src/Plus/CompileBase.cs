/*
 * Base for the compile variants that need developer settings, access control and know-how
 * protection on top of the shared compile data. DisposableCompileBase.Compile reaches the sealed
 * DispCompileInternal, which forwards to the subclass's CompileInternal, so a subclass implements
 * only that method. The protected helpers let a subclass test the compile type, log in to check
 * access, unlock locked compiler-generated F blocks, and list the unlocked user-protected plain
 * source blocks of the F program.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using Siemens.Automation.Basics.Extensions;
using Siemens.Automation.DomainServices;
using Siemens.Welrator.Lang.BlockHandling.DOLExternal;
using Siemens.Welrator.Safety.Compiler.Common;
using Siemens.Welrator.Safety.Compiler.Plus.Datas;
using Siemens.Welrator.Safety.Compiler.Plus.Factory;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.FOM.FBlockExtensions;
using Siemens.Welrator.Safety.Interface.KnowHowProtection;
using AccessControl = Siemens.Automation.CommonServices.AccessControl;

namespace Siemens.Welrator.Safety.Compiler.Plus
{
    internal abstract class CompileBase : DisposableCompileBase
    {
        protected abstract CompileReturnValue CompileInternal();

        /// <summary>
        /// failsafeDevSetting and failsafeAccessControl must not be null. failsafeKnowHowProtection
        /// is stored without a check and is only dereferenced when
        /// UnlockCompileGeneratedSystemBlocks finds a block to unlock.
        /// </summary>
        protected CompileBase(CompileType compileType, IFCompileData fCompileData, IPlusCompileBlFactory plusCompilerBlFactory, IFailsafeDevSetting failsafeDevSetting, IFailsafeAccessControl failsafeAccessControl, IFailsafeKnowHowProtection failsafeKnowHowProtection) :
            base(fCompileData, plusCompilerBlFactory)
        {
            if (failsafeDevSetting == null)
            {
                throw new ArgumentNullException("failsafeDevSetting");
            }
            if (failsafeAccessControl == null)
            {
                throw new ArgumentNullException("failsafeAccessControl");
            }

            FailsafeDevSetting = failsafeDevSetting;
            CompileType = compileType;
            FailsafeAccessControl = failsafeAccessControl;
            FailsafeKnowHowProtection = failsafeKnowHowProtection;
        }


        #region Protected Properties
        protected CompileType CompileType { get; private set; }

        protected IFailsafeDevSetting FailsafeDevSetting { get; private set; }

        protected IFailsafeAccessControl FailsafeAccessControl { get; private set; }

        protected IFailsafeKnowHowProtection FailsafeKnowHowProtection { get; private set; }

        /// <summary>
        /// IsFullCompile and IsDeltaCompile both compare against the stored CompileType, so for a
        /// value that is neither Full nor Delta both are false.
        /// </summary>
        protected bool IsFullCompile
        {
            get { return CompileType == CompileType.Full; }
        }

        protected bool IsDeltaCompile
        {
            get { return CompileType == CompileType.Delta; }
        }

        /// <summary>
        /// Logs in on every read; access holds for any right except Denied and Undefined.
        /// </summary>
        protected bool UserHasAccess
        {
            // Each read performs a fresh Login against the F CPU and working context, so two reads
            // can differ if the granted right changes.
            get
            {
                var accessRight = FailsafeAccessControl.Login(FCompileData.FCpu, FCompileData.ViewWorkingContext);
                return accessRight != AccessControl.AccessRight.Denied && accessRight != AccessControl.AccessRight.Undefined;
            }
        }

        protected bool IsCompileResultValid
        {
            get { return FCompileData.IsCompileResultValid; }
        }

        protected IFProgram FProgram
        {
            get { return FCompileData.FProgram; }
        }
        #endregion

        /// <summary>
        /// Takes every F block that is locked and whose extension is compiler generated and not
        /// plain-code user know-how protected, and unlocks each through FailsafeKnowHowProtection.
        /// User-protected blocks stay locked even when compiler generated.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected void UnlockCompileGeneratedSystemBlocks()
        {
            FProgram.GetAllFBlocks().Where(CanBeUnlocked).ForEach(fBlock => FailsafeKnowHowProtection.UnlockBlock(fBlock));
        }

        private bool CanBeUnlocked(IFBlock fBlock)
        {
            return IsSystemModifiable(fBlock.FBlockExtension) && fBlock.IsLocked;
        }

        private bool IsSystemModifiable(IFBlockExtension fBlockExtension)
        {
            return fBlockExtension.Origin == BlockOrigin.CompilerGenerated && !fBlockExtension.IsPlainCodeBlockUserKnowHowProtected;
        }

        /// <summary>
        /// Sealed so the dispatch from Compile cannot be replaced again; subclasses supply
        /// CompileInternal instead.
        /// </summary>
        protected sealed override CompileReturnValue DispCompileInternal()
        {
            return CompileInternal();
        }

        /// <summary>
        /// ToArray evaluates the filter once, so the returned set of blocks stays fixed even if
        /// blocks are locked or unlocked while the caller iterates.
        /// </summary>
        protected IEnumerable<IFPlainSourceBlock> GetUnlockedUserKnowHowProtectedBlocks()
        {
            return FProgram.GetAllFExtensionBlocks().OfType<IFPlainSourceBlock>().Where(t=> t.IsPlainCodeBlockUserKnowHowProtectedAndUnLocked).ToArray();
        }
    }
}
