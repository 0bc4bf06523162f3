/*
 * Decides whether a caller block may call a callee block and returns a ClassifierResult. Check
 * reports a missing block or core object as NotDetermined and allows every call while the PLCopen
 * calling-restrictions development setting is active. Otherwise it picks classic or plus rules
 * from the caller's PLC. Both rule sets use the internal classifier to sort each block into F or
 * standard, and they refuse standard-to-F and F-to-standard calls, with exceptions. The plus rules
 * let an F block call a standard block that serves as a runtime group's pre- or post-processor.
 * The classic rules let a standard block call a main safety block or an STL F block.
 */
using System;
using System.Linq;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.BusinessLogic;
using Siemens.Welrator.Lang.BlockHandling.DOLExternal;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.FOM.FBlockExtensions;
using Siemens.Welrator.Safety.Interface.FOM.Internal;
using Siemens.Welrator.Safety.Interface.Utilities;
using Siemens.Welrator.Safety.Interfaces;
using Siemens.Welrator.Safety.Tia.FClassifier.InternalClassifier;

namespace Siemens.Welrator.Safety.Tia.FClassifier.AuthorizationChecks
{
    /// <summary>
    /// This implementation checks whether the blocks authorised to call each other.
    /// </summary>
    internal class HasCallerAuthorizationToCallCheck : IAuthorizationCheck
    {
        private readonly IFailsafeDevSetting m_FailsafeDevSetting;
        private readonly IInternalClassifier m_InternalClassifier;
        private readonly IFailsafeObjectFactory m_FailsafeObjectFactory;
        /// <summary>
        /// Set only by the four-argument constructor. IsMainSafety reads it to find each runtime
        /// group's main safety block.
        /// </summary>
        private readonly IClassifierRuntimegroupLogic m_RuntimegroupClassifier;

        /// <summary>
        /// Only the developer setting and the internal classifier are null-checked; the object
        /// factory is stored as given.
        /// </summary>
        public HasCallerAuthorizationToCallCheck(IFailsafeDevSetting failsafeDevSetting, IInternalClassifier internalClassifier, IFailsafeObjectFactory failsafeObjectFactory)
        {
            if (failsafeDevSetting == null)
                throw new ArgumentNullException(nameof(failsafeDevSetting));
            if (internalClassifier == null)
                throw new ArgumentNullException(nameof(internalClassifier));

            m_FailsafeDevSetting = failsafeDevSetting;
            m_InternalClassifier = internalClassifier;
            m_FailsafeObjectFactory = failsafeObjectFactory;
        }

        public HasCallerAuthorizationToCallCheck(IFailsafeDevSetting failsafeDevSetting, IInternalClassifier internalClassifier, IClassifierRuntimegroupLogic runtimegroupClassifier, IFailsafeObjectFactory failsafeObjectFactory) : 
            this(failsafeDevSetting, internalClassifier, failsafeObjectFactory)
        {
            if (runtimegroupClassifier is null)
                throw new ArgumentNullException(nameof(runtimegroupClassifier));

            m_RuntimegroupClassifier = runtimegroupClassifier;
        }

        public ClassifierResult Check(IBlock caller, IBlock callee)
        {
            if (caller == null || callee == null
                || caller.CoreObject == null || callee.CoreObject == null)
                return ClassifierResult.NotDetermined;

            // While this setting is active, no call rule is applied, so every pair that has core
            // objects is reported as allowed.
            if (m_FailsafeDevSetting.IsDeveloperSettingActive(DevelopmentSettings.PLCopenCallingRestrictions))
                return ClassifierResult.PropertyAvailable;

            // The rule set is chosen from the caller's core object alone; the callee's PLC is not
            // consulted.
            if (IecplUtilities.IsClassicPLC(caller.CoreObject))
                return CheckClassicCallRules(caller, callee);

            return CheckPlusCallRules(caller, callee);
        }

        /// <summary>
        /// For example, an F block calling a standard block gives PropertyNotAvailable unless
        /// IsFobProcessingBlockCall accepts it. A standard block calling an F block is always
        /// refused here. F-to-F and standard-to-standard calls pass.
        /// </summary>
        private ClassifierResult CheckPlusCallRules(IBlock caller, IBlock callee)
        {
            if (IsStandardBlockCallingFBlock(caller, callee))
                return ClassifierResult.PropertyNotAvailable;

            if (IsFBlockCallingStandardBlockExceptFobProcessingBlockCall(caller, callee))
                return ClassifierResult.PropertyNotAvailable;

            return ClassifierResult.PropertyAvailable;
        }

        private ClassifierResult CheckClassicCallRules(IBlock caller, IBlock callee)
        {
            // The TryCreate result is ignored. failsafeCallee stays null when the callee cannot be
            // created as ICommonBlockBase, and a null callee counts as non-STL below.
            m_FailsafeObjectFactory.TryCreate<ICommonBlockBase>(callee.CoreObject, out var failsafeCallee);
            // A standard caller reaching an F callee is exempt only if the callee is a runtime
            // group's main safety block or an STL block. Otherwise a function-block caller gets
            // NotAvailable and any other caller gets PropertyNotAvailable.
            if (IsStandardBlockCallingFBlock(caller, callee) && !IsMainSafety(callee.CoreObject)
                && (failsafeCallee is null || failsafeCallee.Language != ProgrammingLanguage.Stl))
            {
                if (caller.Blocktype == Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.BlockClass.FunctionBlock)
                    return ClassifierResult.NotAvailable;
                else
                    return ClassifierResult.PropertyNotAvailable;
            }

            // Unlike the plus rules, the classic rules make no processing-block exception for F
            // callers.
            if (IsFBlockCallingStandardBlock(caller, callee))
                return ClassifierResult.PropertyNotAvailable;

            return ClassifierResult.PropertyAvailable;
        }

        private bool IsStandardBlockCallingFBlock(IBlock caller, IBlock callee)
        {
            var isCallerStandardBlock = !IsFBlock(caller.CoreObject);
            var isCalleeFBlock = IsFBlock(callee.CoreObject);
            return isCallerStandardBlock && isCalleeFBlock;
        }

        private bool IsFBlockCallingStandardBlock(IBlock caller, IBlock callee)
        {
            var isCallerFBlock = IsFBlock(caller.CoreObject);
            var isCalleeStandardBlock = !IsFBlock(callee.CoreObject);
            return isCallerFBlock && isCalleeStandardBlock;
        }

        private bool IsFBlockCallingStandardBlockExceptFobProcessingBlockCall(IBlock caller, IBlock callee)
        {
            return IsFBlockCallingStandardBlock(caller, callee) && !IsFobProcessingBlockCall(caller, callee);
        }

        /// <summary>
        /// Accepts the call only if every step holds: the caller is an IFCodeBlock on an IFCpu and
        /// has a block extension, IsStandardBlockAllowed passes, the callee is an IStandardBlock,
        /// and the callee is some runtime group's pre- or post-processor. The first step that fails
        /// returns false.
        /// </summary>
        private bool IsFobProcessingBlockCall(IBlock caller, IBlock callee)
        {
            var isCallerAvailable = m_FailsafeObjectFactory.TryCreate<IFCodeBlock>(caller.CoreObject, out var callerFCodeBlock);
            if (!isCallerAvailable)
                return false;

            var isCallerCpuAvailable = callerFCodeBlock.Cpu is IFCpu;
            if (!isCallerCpuAvailable)
                return false;
            var callerFCpu = callerFCodeBlock.Cpu as IFCpu;

            if (!callerFCodeBlock.HasBlockExtension)
                return false;

            var isStandardBlockAllowed = IsStandardBlockAllowed(callee, callerFCpu, callerFCodeBlock);
            if (!isStandardBlockAllowed)
                return false;

            var isCalleeCodeBlock = m_FailsafeObjectFactory.TryCreate<ICodeBlockBase>(callee.CoreObject, out var calleeCodeBlock);
            var isCalleeStandardBlock = isCalleeCodeBlock && calleeCodeBlock is IStandardBlock;
            if (!isCalleeStandardBlock)
                return false;

            var isOrganizingBlockConfigured = IsProcessingBlock(callerFCpu.FailsafeProgram, calleeCodeBlock);
            return isOrganizingBlockConfigured;
        }

        /// <summary>
        /// The caller may call a standard block if its extension group is ProcessingBlocks. It may
        /// also do so if it is a runtime group's safety main caller and the callee is that group's
        /// pre- or post-processor, matched by name. Only the first group whose main caller name
        /// matches is checked.
        /// </summary>
        private static bool IsStandardBlockAllowed(IBlock callee, IFCpu fCpu, IFCodeBlock callerFCodeBlock)
        {
            var callerRuntimegroup = fCpu.FailsafeProgram.Runtimegroups.FirstOrDefault(x => x.MainBlocks.SafetyMainCaller.BlockName == callerFCodeBlock.Name);
            var isMainOrganizationBlock = callerRuntimegroup != null &&
                ((callerRuntimegroup.MainBlocks.HasPostProcessor && callerRuntimegroup.MainBlocks.PostProcessor.Name == callee.Name)
                 || (callerRuntimegroup.MainBlocks.HasPreProcessor && callerRuntimegroup.MainBlocks.PreProcessor.Name == callee.Name));
            return callerFCodeBlock.FBlockExtension.Group == BlockGroup.ProcessingBlocks || isMainOrganizationBlock;
        }

        /// <summary>
        /// Compares the callee by Equals against every runtime group's pre- and post-processor and
        /// returns true on the first match. An empty group list gives false.
        /// </summary>
        private static bool IsProcessingBlock(IFProgram fProgram, ICodeBlockBase calleeStandardBlock)
        {
            var mainBlocks = fProgram.Runtimegroups.Select(t => t.MainBlocks);
            foreach (var singleMainBlockSet in mainBlocks)
            {
                var preProcessor = singleMainBlockSet.PreProcessor;
                if (preProcessor != null && preProcessor.Equals(calleeStandardBlock))
                    return true;

                var postProcessor = singleMainBlockSet.PostProcessor;
                if (postProcessor != null && postProcessor.Equals(calleeStandardBlock))
                    return true;
            }

            return false;
        }

        /// <summary>
        /// Only PropertyAvailable counts as F; NotDetermined or any other result makes the block
        /// count as standard.
        /// </summary>
        private bool IsFBlock(ICoreObject blockCoreObject)
        {
            return m_InternalClassifier.IsInDomain(blockCoreObject) == ClassifierResult.PropertyAvailable;
        }

        /// <summary>
        /// Returns false for a block that cannot be created as IFBlock. Otherwise it compares
        /// block.Id with the main safety block of each runtime group on the block's target, and a
        /// null main safety block never matches.
        /// </summary>
        private bool IsMainSafety(ICoreObject block)
        {
            if(!m_FailsafeObjectFactory.TryCreate<IFBlock>(block, out var fBlock))
                return false;

            var runtimeGroups = m_RuntimegroupClassifier.GetRuntimegroups(block.GetTarget());
            foreach (var runtimeGroup in runtimeGroups)
            {
                var mainSafety = m_RuntimegroupClassifier.GetMainSafety(block.GetTarget(), runtimeGroup);
                if (mainSafety is not null && mainSafety.Id == block.Id)
                    return true;
            }

            return false;
        }
    }
}
