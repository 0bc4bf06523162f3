/*
 * Shared base for jump-correction wirings, which fill parameter values of a correction macro for a
 * called block. The public Wire overloads check their arguments and hand off to the abstract
 * DoWire pair that each derived wiring implements. The protected helpers give derived classes
 * typed parameter lookup, the data block behind a call and a block's coded protection extension.
 * The four factories come from one JumpCorrectionWiringFactories bundle given to the constructor
 * and are read-only afterwards.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Welrator.Safety.Compiler.Interfaces.Trees.Coded;
using Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.BSignature.Interface;
using Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.IdentifierMapping;
using Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.Interface.Trees.Coded;
using Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.TreeProtectors.Call;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.FOM.Supplements;
using Siemens.Welrator.Safety.Interface.Trees.Coded;
using Siemens.Welrator.Safety.Interface.Trees.Coded.Factory;

namespace Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.TreeProtectors.JumpLabelCorrectionElements
{
    internal abstract class JumpCorrectionWiringBase : IJumpCorrectionWiring
    {
        #region Properties

        /// <summary>
        /// Set only in the constructor; derived wirings use these factories to build the values
        /// they assign to macro parameters.
        /// </summary>
        protected IInterfaceValueFactory InterfaceValueFactory { get; }
        protected ICodedProtectionValueFactory CodedProtectionValueFactory { get; }
        protected IIdentifierMappingFactory IdentifierMappingFactory { get; }
        protected ISupplementCachingFailsafeObjectFactory SupplementCachingFailsafeObjectFactory { get; }

        #endregion

        #region Constructor

        /// <summary>
        /// Copies each factory reference out of the bundle, so reassigning bundle properties later
        /// does not affect this instance; a null bundle throws ArgumentNullException.
        /// </summary>
        protected JumpCorrectionWiringBase(JumpCorrectionWiringFactories jumpCorrectionWiringFactories)
        {
            if (jumpCorrectionWiringFactories == null)
            {
                throw new ArgumentNullException(nameof(jumpCorrectionWiringFactories));
            }

            InterfaceValueFactory = jumpCorrectionWiringFactories.InterfaceValueFactory;
            CodedProtectionValueFactory = jumpCorrectionWiringFactories.CodedProtectionValueFactory;
            IdentifierMappingFactory = jumpCorrectionWiringFactories.IdentifierMappingFactory;
            SupplementCachingFailsafeObjectFactory = jumpCorrectionWiringFactories.SupplementCachingFailsafeObjectFactory;
        }

        #endregion

        #region Interface

        /// <summary>
        /// A null correction macro, block, start state, end state or skipped-call list throws
        /// ArgumentNullException before any wiring happens; otherwise the four-argument DoWire
        /// runs.
        /// </summary>
        public void Wire(IMacroInstruction corrMacro, IBlockEvtalinble evtalinble, IDCorrSubState startState,
            IDCorrSubState endState, IEnumerable<IGenericInstruction> allSkippedCalls, ITracerCheckMacroInstruction jump)
        {
            if (corrMacro == null)
            {
                throw new ArgumentNullException(nameof(corrMacro));
            }

            if (evtalinble == null)
            {
                throw new ArgumentNullException(nameof(evtalinble));
            }

            if (startState == null)
            {
                throw new ArgumentNullException(nameof(startState));
            }

            if (endState == null)
            {
                throw new ArgumentNullException(nameof(endState));
            }

            if (allSkippedCalls == null)
            {
                throw new ArgumentNullException(nameof(allSkippedCalls));
            }

            DoWire(corrMacro, evtalinble, allSkippedCalls, jump);
        }

        /// <summary>
        /// Forwards straight to the three-argument DoWire, for callers that have no skipped-call
        /// list.
        /// </summary>
        public void Wire(IMacroInstruction dCorrMacro, IBlockEvtalinble evtalinble, ITracerCheckMacroInstruction jump)
        {
            DoWire(dCorrMacro, evtalinble, jump);
        }

        /// <summary>
        /// In every derived wiring shown, the four-argument overload only delegates to the
        /// three-argument one.
        /// </summary>
        protected abstract void DoWire(IMacroInstruction corrMacro, IBlockEvtalinble evtalinble, IEnumerable<IGenericInstruction> allSkippedCalls, ITracerCheckMacroInstruction jump);
        protected abstract void DoWire(IMacroInstruction corrMacro, IBlockEvtalinble evtalinble, ITracerCheckMacroInstruction jump);

        #endregion

        #region Helper

        /// <summary>
        /// Enumerable.Single throws InvalidOperationException when no parameter or more than one
        /// matches, so this suits only parameters that must exist exactly once.
        /// </summary>
        protected T GetParamater<T>(IMacroInstruction macroInstruction, Func<T, bool> predicate)
        {
            return GetParamaters(macroInstruction, predicate).Single();
        }

        /// <summary>
        /// Filters all macro parameters by runtime type T and then by the predicate; the sequence
        /// is lazy and re-evaluated on each enumeration.
        /// </summary>
        protected IEnumerable<T> GetParamaters<T>(IMacroInstruction macroInstruction, Func<T, bool> predicate)
        {
            return macroInstruction.AllParameters.OfType<T>().Where(predicate);
        }

        /// <summary>
        /// When the call uses a multi-instance, the instance data lives in the multi-instance
        /// block, so that block is returned instead of the data block.
        /// </summary>
        protected IOfflineBlockBase GetDataBlockOfCalledInstance(IBlockEvtalinble evtalinble)
        {
            if (!evtalinble.HasMultiInstance)
            {
                return evtalinble.DataBlock;
            }

            return evtalinble.MultiInstance.MultiInstanceBlock;
        }

        /// <summary>
        /// Obtains the extension through the supplement caching factory rather than building it
        /// directly.
        /// </summary>
        protected ICodedProtectionBlockExtension GetCodedProtectionBlockExtension(IOfflineBlockBase block)
        {
            return SupplementCachingFailsafeObjectFactory.Create<ICodedProtectionBlockExtension>(block);
        }

        #endregion
    }
}
