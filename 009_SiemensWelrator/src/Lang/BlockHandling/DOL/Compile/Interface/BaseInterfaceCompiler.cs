/*
 * Compiles the block interface of an IECPL object and reports whether it finished without errors.
 * When asked, Compile first registers with the object's ident manager in Make mode, checks idents
 * and hands the resulting operand updates to AdaptNetworks inside a context chosen by
 * CreateContextForAdaptIdents. It then runs the interface compile and logs every message.
 * Subclasses change the context, the offset-recalculation rule and AdaptNetworks, which here
 * consumes only the entry keyed 0 and removes it so overrides see the remaining keys.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Siemens.Welrator.Lang.Build.DOLInternal.TIA.EntityCompiler;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Workflow;
using Siemens.Welrator.PlcLanguages.Public.BlockInterface;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.Lang.Compiler.DOLInternal;

using Siemens.Welrator.PlcLanguages.Utilities;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Workflow;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.MakeWorkflow;
using Siemens.Welrator.Lang.PLInternal.BlockInterface;
using Siemens.Welrator.Lang.BlockInterface.Services;
using Siemens.Welrator.Lang.BlockHandling.DOLInternal.CompileSupport;
using Siemens.Welrator.Lang.Build.DOLInternal.MakeWorkflow.Logging;
using Siemens.Automation.ObjectFrame.SmartUpdate;
using Siemens.Automation.Opns.ObjectModel;

namespace Siemens.Welrator.Lang.BlockHandling.DOL.Compile.Interface
{
    /// <summary>
    /// Base interface compiler for blocks and types.
    /// </summary>
    internal class BaseInterfaceCompiler : IEntityInterfaceCompiler
    {
        protected IBLBlockInterfaceInternal BlockInterface { get; }
        protected IIECPLObject IecplObject { get; }

        public BaseInterfaceCompiler(IIECPLObject iecplObject)
        {
            this.IecplObject = iecplObject ?? throw new ArgumentNullException(nameof(iecplObject));
            // The cast assumes the block interface implements the internal interface; otherwise
            // construction throws InvalidCastException.
            this.BlockInterface = (IBLBlockInterfaceInternal)this.IecplObject.BlockInterface;
        }

        /// <summary>
        /// Compile the interface.
        /// </summary>
        public bool Compile(bool executeCheckAndAdapt, ICompileLogger compileLogger, bool rebuildAll, bool resetExtensionMemory)
        {
            if (compileLogger is null)
            {
                throw new ArgumentNullException(nameof(compileLogger));
            }

            if (executeCheckAndAdapt)
            {
                // The cookie is disposed right after adaptation, so the Make registration lasts
                // only for the check-and-adapt step.
                using (IIdentManagerCookie cookie = this.IecplObject.IdentManager.Register(IdentManagerRegisterMode.Make))
                {
                    this.AdaptToChangedIdents((IIdentManager)cookie.IdentManager);
                }
            }

            // ToList forces the interface compile to run here, before the messages are examined.
            var compileMessages = ((IBlockInterfaceParallelCompileSupport)this.IecplObject.BlockInterface).CompileInterface(rebuildAll, resetExtensionMemory).ToList();
            // The helper returns true when any message is an error, so the result is negated: true
            // means compiled without errors.
            return !GetErrorsAndLogBlockInterfaceMessages(compileMessages, compileLogger);
        }

        private bool GetErrorsAndLogBlockInterfaceMessages(IEnumerable<ICompileMessage> compileMessages, ICompileLogger compileLogger)
        {
            var error = false;
            var messages = compileMessages.ToList();
            if (!messages.Any())
            {
                return error;
            }

            foreach (var compileMessage in messages)
            {
                // Every message is logged even after an error is found; the flag only records that
                // at least one occurred.
                if (!error && compileMessage.Error)
                {
                    error = true;
                }

                compileMessage.AddTo(compileLogger, null);
            }
            return error;
        }

        private void AdaptToChangedIdents(IIdentManager identManager)
        {
            IList<IdentCheckResult> identChecksForInterface = identManager.CheckIdentsForMake(false);
            // With no ident checks there is nothing to adapt, so neither the context nor
            // AdaptNetworks is created.
            if (identChecksForInterface.Count == 0)
            {
                return;
            }

            // The context stays open across both AdaptIdents and AdaptNetworks; in this class it
            // does nothing.
            using (CreateContextForAdaptIdents())
            {
                Dictionary<int, List<OperandUpdateInfo>> dictIdentChecksForRefIds = identManager.AdaptIdents(identChecksForInterface);
                this.AdaptNetworks(dictIdentChecksForRefIds);
            }
        }

        protected virtual IDisposable CreateContextForAdaptIdents()
        {
            return OnDispose.DoNothing();
        }

        protected virtual bool RequiresOffsetRecalculation()
        {
            // Offsets are recalculated only when the interface has none yet.
            return !this.BlockInterface.HasOffsets;
        }

        protected virtual void AdaptNetworks(Dictionary<int, List<OperandUpdateInfo>> adaptedIdents)
        {
            // Key 0 carries the updates for the block interface itself; if it is absent nothing
            // changes, offsets included, and the dictionary is left as is.
            if (!adaptedIdents.TryGetValue(0, out var blockOperandUpdates))
            {
                return;
            }

            this.BlockInterface.AdaptIdents(blockOperandUpdates);
            if (this.RequiresOffsetRecalculation())
            {
                this.BlockInterface.ReCalculateOffsets();
            }
            // Removing key 0 after use leaves only the other keys for overrides that call this
            // method first.
            adaptedIdents.Remove(0);
        }
    }
}
