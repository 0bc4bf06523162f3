/*
 * Collects global-variable expectation data for an instruction block and serves as the block-level
 * ICompileSignatureDataCollector entry through CollectFrom. The context is always an
 * IInstructionBlock, so request data stays under Request and response data under Response. Globals
 * come from the subclass's GetRelevantUserGlobals, and signatures come from the value builder with
 * the block as context. After the globals, a "Versions" child carrying the GlobalDataHandling
 * version is appended for each kind the subclass selects.
 */
using System;
using System.Collections.Generic;
using Siemens.Welrator.Safety;
using Siemens.Welrator.Safety.Compiler.Plus.CompileSignature.Factories;
using Siemens.Welrator.Safety.Interface.Compiler.Plus.CodedProtection;
using Siemens.Welrator.Safety.Interface.Compiler.Plus.CompileSignature;
using Siemens.Welrator.Safety.Interface.Trees.Coded;

namespace Siemens.Welrator.Safety.Compiler.Plus.CompileSignature
{
    internal abstract class GlobalDataInterfaceCollectorBase : GlobalDataCollectorBase<IInstructionBlock>, ICompileSignatureDataCollector
    {
        protected GlobalDataInterfaceCollectorBase(ICompileSignatureDataFactory compileSignatureDataFactory, ICompileSignatureValueBuilder compileSignatureValueBuilder) :
            base(CodeBlockExpectationDataKind.GlobalVariables, compileSignatureDataFactory, compileSignatureValueBuilder)
        {
        }

        /// <summary>
        /// Delegates to the base Collect, so kinds without content are absent from the result.
        /// </summary>
        public IEnumerable<KeyValuePair<CodeBlockExpectationKind, ICodeBlockExpectationDataElement>> CollectFrom(IInstructionBlock instructionBlock)
        {
            return Collect(instructionBlock);
        }

        /// <summary>
        /// Ignores the kind, so the same globals feed both Request and Response.
        /// </summary>
        protected override IEnumerable<IEvtalinbleValue> GetGlobals(IInstructionBlock context, CodeBlockExpectationKind codeBlockExpectationKind)
        {
            return GetRelevantUserGlobals(context);
        }

        protected override string GetBSignatureFor(IInstructionBlock context, IEvtalinbleValue evtalinbleValue, FailsafeFixedBSignatureType kindBFirstLast)
        {
            return this.CompileSignatureValueBuilder.GetBSignature(evtalinbleValue, context, kindBFirstLast);
        }

        /// <summary>
        /// Throws ArgumentNullException for a null block or container, after the global children
        /// have already been built.
        /// </summary>
        protected override void AfterCollect(IInstructionBlock context, CodeBlockExpectationKind codeBlockExpectationKind, ICodeBlockExpectationDataElement expectations)
        {
            if (context == null)
            {
                throw new ArgumentNullException(nameof(context));
            }

            if (expectations == null)
            {
                throw new ArgumentNullException(nameof(expectations));
            }

            // The "Versions" element is appended after the global children, so it is always the
            // last child of the kinds that need it.
            if (NeedsAdditionalInfoAfterCollect(codeBlockExpectationKind))
            {
                IList<string> values = new List<string>();
                values.Add("GlobalDataHandling");
                values.Add(this.CompileSignatureValueBuilder.GetSystemComponentsInfo(context).GlobalDataHandling.Version);
                expectations.AddChild(CompileSignatureDataFactory.CreateBlockExpectationDataElement("Versions", Collects, values));
            }
        }

        protected abstract IEnumerable<IEvtalinbleValue> GetRelevantUserGlobals(IInstructionBlock context);

        protected abstract bool NeedsAdditionalInfoAfterCollect(CodeBlockExpectationKind codeBlockExpectationKind);
    }
}
