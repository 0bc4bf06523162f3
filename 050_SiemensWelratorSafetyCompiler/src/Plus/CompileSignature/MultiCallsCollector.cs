/*
 * Builds multi-call expectation data for instruction blocks that contain a jump label, one child
 * element per call. Both CollectFrom overloads gather call references through GetAllMultiCalls,
 * which yields nothing unless the relevant parent block contains a jump label, then create one
 * Input and one Output parent element and pass each call to Collect. Collect looks up the called
 * block's coded protection extension and adds to one parent a child holding only the resolved
 * identifier, and to the other a child that also carries call-check identifier, call-check B
 * signature and, when given, the instance signature. Collect throws for calls not marked as
 * direct.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.BSignature.Interface;
using Siemens.Welrator.Safety.Compiler.Plus.CompileSignature.Factories;
using Siemens.Welrator.Safety.Interface.Compiler.Plus.CompileSignature;
using Siemens.Welrator.Safety.Interface.Compiler.Plus.CodedProtection;
using Siemens.Welrator.Safety.Interface.CompileInterface;
using Siemens.Welrator.Safety.Interface.FOM.Supplements;
using Siemens.Welrator.Safety.Interface.Trees.Coded;

namespace Siemens.Welrator.Safety.Compiler.Plus.CompileSignature
{
    internal class MultiCallsCollector : ICompileSignatureDataCollector, ICompileSignatureCallDataCollector
    {
        private readonly ICompileSignatureDataFactory m_CompileSignatureDataFactory;
        private readonly ICompileSignatureValueBuilder m_CompileSignatureValueBuilder;
        /// <summary>
        /// Supplies the coded protection extension of each called block.
        /// </summary>
        private readonly ISupplementCachingFailsafeObjectFactory m_FailsafeObjectFactory;

        public MultiCallsCollector(ICompileSignatureDataFactory compileSignatureDataFactory,
            ICompileSignatureValueBuilder compileSignatureValueBuilder,
            ISupplementCachingFailsafeObjectFactory failsafeObjectFactory)
        {
            if (compileSignatureDataFactory == null)
                throw new ArgumentNullException(nameof(compileSignatureDataFactory));
            if (compileSignatureValueBuilder == null)
                throw new ArgumentNullException(nameof(compileSignatureValueBuilder));
            if (failsafeObjectFactory == null)
                throw new ArgumentNullException(nameof(failsafeObjectFactory));

            m_CompileSignatureDataFactory = compileSignatureDataFactory;
            m_CompileSignatureValueBuilder = compileSignatureValueBuilder;
            m_FailsafeObjectFactory = failsafeObjectFactory;
        }

        public CodeBlockExpectationDataKind Collects => CodeBlockExpectationDataKind.MultiCall;

        public IEnumerable<KeyValuePair<CodeBlockExpectationKind, ICodeBlockExpectationDataElement>>
            CollectFrom(IInstructionBlock instructionBlock)
        {
            var expectations = new Dictionary<CodeBlockExpectationKind, ICodeBlockExpectationDataElement>();

            // Fetch multicalls
            var multiCalls = GetAllMultiCalls(instructionBlock.CallContext, instructionBlock).ToArray();
            // A block without a jump label yields no calls here, so it gets an empty dictionary
            // with neither key.
            if (!multiCalls.Any())
                return expectations;

            InitializeInputOutputElements(expectations, out var inputElement, out var outputElement);

            // map callable to calls 
            var multicallCallables = new HashSet<ICallable>(
                instructionBlock.CallContext.CallReferences
                                .Where(t => NeedsCollect(instructionBlock)));

            // Reaching this loop means the block has a jump label, so the set holds all of the
            // context's call references and a call counts as direct when its Callable is among
            // them; elements are passed in natural order and with a null instance signature, so no
            // BI pair is added.
            foreach (var blockEvtalinble in multiCalls)
                Collect(inputElement, outputElement, blockEvtalinble /* has always callable */, null, multicallCallables.Contains(blockEvtalinble.Callable));

            return expectations;
        }

        /// <summary>
        /// Collects from the caller's side of one call: the callee's call references are taken, but
        /// they are filtered by whether the caller block has a jump label.
        /// </summary>
        public IEnumerable<KeyValuePair<CodeBlockExpectationKind, ICodeBlockExpectationDataElement>>
            CollectFrom(IGenericInstruction call, ICallable callee, IInstructionBlock caller,
                string instanceSignature)
        {
            var expectations = new Dictionary<CodeBlockExpectationKind, ICodeBlockExpectationDataElement>();

            var callerBlock = call.ParentInstructionBlock;
            var multiCalls = GetAllMultiCalls(callee.CallContext, callerBlock).ToArray();
            // when caller block has not jumplables and callee has no multicalls 
            if (!NeedsCollect(callerBlock) && !multiCalls.Any())
                return expectations;

            InitializeInputOutputElements(expectations, out var inputElement, out var outputElement);

            // The elements are passed swapped, so the Output entry receives the identifier-only
            // values and the Input entry the call-check values; the callee itself is recorded as a
            // direct call, with the given instance signature as its BI entry.
            if (NeedsCollect(callerBlock))
                Collect(outputElement, inputElement, callee /* always callable */, instanceSignature, true);

            // Each of these call references is passed with isDirectCall false, which Collect
            // rejects with InvalidOperationException.
            foreach (var blockEvtalinble in multiCalls)
                Collect(outputElement, inputElement, blockEvtalinble /* has always callable */, instanceSignature, false);

            return expectations;
        }

        private IEnumerable<IBlockEvtalinble> GetAllMultiCalls(ICallContext context, IInstructionBlock parentBlock)
        {
            // Only the parent's jump-label flag and each reference's HasCallable are checked; a
            // parent without a jump label gives an empty sequence even when the context has
            // callable references.
            Func<IBlockEvtalinble, bool> predicate = t => t.HasCallable && NeedsCollect(parentBlock);
            return context.CallReferences.Where(predicate);
        }

        private bool NeedsCollect(IInstructionBlock parentBlock)
        {
            return parentBlock.ContainsJumpLabel;
        }

        private void Collect(
            ICodeBlockExpectationDataElement inputElement, ICodeBlockExpectationDataElement outputElement,
            IBlockEvtalinble blockEvtalinble, string instanceSignature, bool isDirectCall)
        {
            // The check runs before any lookup, so a rejected call adds nothing to either element.
            if (!isDirectCall)
                throw new InvalidOperationException("Multical deep handling is disabled. So only direct calls are allowed.");

            // Create is given the called block, so identifiers and call-check data come from the
            // callee's coded protection extension, not the caller's.
            var extension = m_FailsafeObjectFactory
                .Create<ICodedProtectionBlockExtension>(blockEvtalinble.CodeBlock.Block);
            var resolvedIdentifer = GetResolvedIdentiferFor(blockEvtalinble, extension);

            Represent(inputElement, BuildValues(resolvedIdentifer, blockEvtalinble,
                                                extension, instanceSignature, isDirectCall,
                                                isInput: true));
            Represent(outputElement, BuildValues(resolvedIdentifer, blockEvtalinble,
                                                 extension, instanceSignature, isDirectCall,
                                                 isInput: false));
        }

        private IEnumerable<string> BuildValues(string identififer, IBlockEvtalinble blockEvtalinble,
            ICodedProtectionBlockExtension codedProtectionBlockExtension, string instanceSignature,
            bool isDirectCall, bool isInput)
        {
            // Input-side values are just the pair "Identifier", id; for a callee with a call-check
            // variable and instance signature S the other side becomes Identifier, id,
            // IdentifierCallCheck, call-check id, BlastOfCallCheck, B signature, BI, S, eight
            // entries.
            var values = new List<string> { "Identifier", identififer };
            if (!isInput && isDirectCall && codedProtectionBlockExtension.HasCallCheckVariable)
                AddCallCheck(values, blockEvtalinble, instanceSignature, codedProtectionBlockExtension);
            return values;
        }

        private void AddCallCheck(List<string> values, IBlockEvtalinble blockEvtalinble, string instanceSignature,
            ICodedProtectionBlockExtension codedProtectionBlockExtension)
        {
            values.Add("IdentifierCallCheck");
            var callCheckVariable = codedProtectionBlockExtension.CallCheckVariable;
            // The cast requires the block evtalinble to also be an ICallable and throws
            // InvalidCastException otherwise.
            values.Add(GetIdentifierForCallCheck((ICallable)blockEvtalinble, callCheckVariable));
            values.Add("BlastOfCallCheck");
            values.Add(m_CompileSignatureValueBuilder.GetBSignature(callCheckVariable,
                                                                    FailsafeFixedBSignatureType.B_SIGNATURE_PROGRAM_TEST));

            // A null instance signature, as passed by the single-block overload, leaves out the BI
            // pair.
            if (instanceSignature != null)
            {
                values.Add("BI");
                values.Add(instanceSignature);
            }
        }

        private string GetResolvedIdentiferFor(IBlockEvtalinble blockEvtalinble,
            ICodedProtectionBlockExtension codedProtectionBlockExtension)
        {
            // The identifier is that of the callee's DCorrSignature member, resolved by the value
            // builder in the context of this particular call.
            var dcorrVariable = codedProtectionBlockExtension.DCorrSignature;
            return m_CompileSignatureValueBuilder.GetIdentifier(dcorrVariable, blockEvtalinble);
        }

        private string GetIdentifierForCallCheck(ICallable callable,
            ICompileInterfaceMember callCheckVariableOfCalledBlock)
        {
            return m_CompileSignatureValueBuilder.GetIdentifier(callCheckVariableOfCalledBlock, callable);
        }

        /// <summary>
        /// Every child is named after the collected kind, so children of one parent differ only in
        /// their values.
        /// </summary>
        private void Represent(ICodeBlockExpectationDataElement element, IEnumerable<string> values)
        {
            element.AddChild(
                m_CompileSignatureDataFactory.CreateBlockExpectationDataElement(
                    Collects.ToString(), Collects, values));
        }

        /// <summary>
        /// Adding to the container throws ArgumentException if it already holds Input or Output, so
        /// it must be called once on a fresh dictionary, as both overloads do.
        /// </summary>
        private void InitializeInputOutputElements(
            IDictionary<CodeBlockExpectationKind, ICodeBlockExpectationDataElement> container,
            out ICodeBlockExpectationDataElement inputElement, out ICodeBlockExpectationDataElement outputElement)
        {
            inputElement = m_CompileSignatureDataFactory.CreateBlockExpectationDataElement(Collects.ToString(),
                CodeBlockExpectationDataKind.MultiCall);
            outputElement = m_CompileSignatureDataFactory.CreateBlockExpectationDataElement(Collects.ToString(),
                CodeBlockExpectationDataKind.MultiCall);

            container.Add(CodeBlockExpectationKind.Input, inputElement);
            container.Add(CodeBlockExpectationKind.Output, outputElement);
        }
    }
}
