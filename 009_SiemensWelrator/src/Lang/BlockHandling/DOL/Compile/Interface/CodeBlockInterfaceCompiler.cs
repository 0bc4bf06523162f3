/*
 * Extends the base interface compiler for code blocks. Ident adaptation runs inside an
 * ActivateUnitCompiler context for the block, and after the base class has applied and removed the
 * interface updates, the remaining updates are pushed into the compile units with matching RefID.
 * The strongest timestamp change triggered by any unit decides which timestamp is set on the block
 * and whether the block is marked modified.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Siemens.Welrator.Lang.BlockHandling.DOLExternal;
using Siemens.Welrator.Lang.BlockHandling.DOLInternal.CompileSupport;
using Siemens.Welrator.Lang.Build.DOLInternal.MakeWorkflow.Logging;
using Siemens.Welrator.Lang.Build.DOLInternal.TIA.EntityCompiler;
using Siemens.Welrator.Lang.Compiler.DOLInternal;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Workflow;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.MakeWorkflow;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.PLInterface;
using Siemens.Welrator.PlcLanguages.Utilities;
using Siemens.Welrator.PlcLanguages.Public.BlockInterface;

namespace Siemens.Welrator.Lang.BlockHandling.DOL.Compile.Interface
{
    /// <summary>
    /// Interface compiler for code blocks.
    /// </summary>
    internal class CodeBlockInterfaceCompiler : BaseInterfaceCompiler
    {
        private readonly ICodeBlock m_CodeBlock;

        public CodeBlockInterfaceCompiler(IIECPLObject iecplObject) : base(iecplObject)
        {
            // The base constructor has already rejected null, so only a wrong type reaches this
            // check.
            this.m_CodeBlock = iecplObject as ICodeBlock;
            if (this.m_CodeBlock == null)
            {
                throw new ArgumentException("iecplObject must be of type ICodeBlock");
            }
        }

        protected override void AdaptNetworks(Dictionary<int, List<OperandUpdateInfo>> adaptedIdents)
        {
            // Order matters: the base call removes key 0, so AdaptCompileUnits sees only compile
            // unit keys.
            base.AdaptNetworks(adaptedIdents);
            this.AdaptCompileUnits(adaptedIdents);

        }

        protected override IDisposable CreateContextForAdaptIdents()
        {
            return new ActivateUnitCompiler(this.m_CodeBlock);
        }

        private void AdaptCompileUnits(IDictionary<int, List<OperandUpdateInfo>> identsChanged)
        {
            // An empty dictionary means no unit changes and leaves the timestamps untouched.
            if (identsChanged.Count == 0)
            {
                return;
            }

            // Starts at CompileChecksum and can rise to Compile or Make; once Make is reached it
            // is never lowered.
            var currentChange = Timestamps.CompileChecksum;

            IIECPLTimeStamps timeStamps = this.m_CodeBlock.TimeStamps;
            // Timestamp changes are locked out while the units update; the chosen value is set
            // only after the lock is released.
            using (timeStamps.LockoutChanges())
            {
                foreach (ICompileUnit compileUnit in this.m_CodeBlock.CompileUnits)
                {
                    // Units whose RefID has no entry are skipped.
                    if (identsChanged.TryGetValue(compileUnit.RefID, out List<OperandUpdateInfo> adaptedIdents))
                    {
                        var makeForbidden = compileUnit.UpdateMake(
                            adaptedIdents?.ToArray() ?? Array.Empty<OperandUpdateInfo>(), false);
                        // Example: a unit that forbids make with only BlockStructureNotUpdated
                        // reasons gives Compile; a later unit with any other reason raises it to
                        // Make, and no later unit can change it again.
                        if (makeForbidden    &&
                            adaptedIdents   != null &&
                            currentChange   != Timestamps.Make)
                        {
                            // In case of BlockStructureNotUpdated only we do not want to set +make!
                            currentChange = adaptedIdents.Any(d => d.Reason != SyntaxCheckReason.BlockStructureNotUpdated)
                                ? Timestamps.Make
                                : Timestamps.Compile;
                        }
                    }
                }
            }

            // Any level above CompileChecksum marks the block modified, while the timestamp is set
            // in every case, CompileChecksum included.
            if (currentChange != Timestamps.CompileChecksum)
            {
                this.m_CodeBlock.CurrentChangeState = ChangeState.Modified;
            }

            timeStamps.Set(currentChange);
        }
    }
}
