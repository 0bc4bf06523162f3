/*
 * Collects propagation expectation values for compile signatures, at block level from an
 * instruction block and at call level from one call to a callee. Each level gathers strings into
 * an F_In and an F_Out list and wraps each list in one element via Represent. The lists hold
 * label/value pairs, a fixed label such as PE_ID followed by the identifier, type name or BI
 * signature it tags. What is gathered depends on the block's coded protection extension: cover
 * blocks, F-OBs and blocks with local or global propagation variables each add their own pairs.
 */
namespace Siemens.Welrator.Safety.Compiler.Plus.CompileSignature
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using Factories;
    using Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.BSignature.Interface;
    using Siemens.Welrator.Safety.Interface;
    using Siemens.Welrator.Safety.Interface.Compiler.Plus.CompileSignature;
    using Siemens.Welrator.Safety.Interface.Compiler.Plus.CompileSignature.CompileResult.InstructionTree;
    using Siemens.Welrator.Safety.Interface.FOM;
    using Siemens.Welrator.Safety.Interface.FOM.Supplements;
    using Siemens.Welrator.Safety.Interface.Trees.Coded;
    using KeyValuePair = System.Collections.Generic.KeyValuePair<Siemens.Welrator.Safety.Interface.Compiler.Plus.CompileSignature.CodeBlockExpectationKind, Siemens.Welrator.Safety.Interface.Compiler.Plus.CompileSignature.ICodeBlockExpectationDataElement>;

    internal class PropagationExpectationCollector : ICompileSignatureDataCollector, ICompileSignatureCallDataCollector
    {
        public CodeBlockExpectationDataKind Collects => CodeBlockExpectationDataKind.PropagationExpectation;

        private readonly ICompileSignatureDataFactory m_CompileSignatureDataFactory;
        private readonly ICompileSignatureValueBuilder m_CompileSignatureValueBuilder;
        private readonly ISupplementCachingFailsafeObjectFactory m_FailsafeObjectFactory;

        public PropagationExpectationCollector(ICompileSignatureDataFactory compileSignatureDataFactory, ICompileSignatureValueBuilder compileSignatureValueBuilder,
            ISupplementCachingFailsafeObjectFactory failsafeObjectFactory)
        {
            if (compileSignatureDataFactory == null)
            {
                throw new ArgumentNullException(nameof(compileSignatureDataFactory));
            }

            if (compileSignatureValueBuilder == null)
            {
                throw new ArgumentNullException(nameof(compileSignatureValueBuilder));
            }

            if (failsafeObjectFactory == null)
            {
                throw new ArgumentNullException(nameof(failsafeObjectFactory));
            }

            m_CompileSignatureDataFactory = compileSignatureDataFactory;
            m_CompileSignatureValueBuilder = compileSignatureValueBuilder;
            m_FailsafeObjectFactory = failsafeObjectFactory;
        }

        /// <summary>
        /// Block level: a cover block puts its local propagation pairs and first-call signature
        /// into F_In and its last-call signature into F_Out. An F-OB puts the global storage pairs
        /// into both lists and its local propagation pairs into F_In. Every block then adds its
        /// local propagation pairs to F_Out.
        /// </summary>
        public IEnumerable<KeyValuePair> CollectFrom(IInstructionBlock instructionBlock)
        {
            IList<string> fInValues = new List<string>();
            IList<string> fOutValues = new List<string>();

            var cpBlockInfo = m_FailsafeObjectFactory.Create<ICodedProtectionBlockExtension>(instructionBlock.Block);

            if (cpBlockInfo.IsCover)
            {
                CollectForInputCoverBlockLevel(fInValues, instructionBlock, cpBlockInfo);
                CollectForOutputCoverBlockLevel(fOutValues, instructionBlock);
            }
            else if (cpBlockInfo.IsFob)
            {
                CollectForFobBlockLevel(fInValues, fOutValues, instructionBlock, cpBlockInfo);
            }

            // default is in f_out
            AddDefaultPropagationValuesBlockLevel(fOutValues, cpBlockInfo);

            // F_In is only reported when non-empty, but F_Out is reported even with no values,
            // giving an element without content.
            if (fInValues.Any())
            {
                yield return Represent(fInValues, CodeBlockExpectationKind.F_In);
            }

            yield return Represent(fOutValues, CodeBlockExpectationKind.F_Out);
        }

        /// <summary>
        /// Call level reverses the reporting rule: F_In is always reported and F_Out only when
        /// non-empty. F_Out gets global propagation pairs first, then, for a cover callee, its
        /// signatures, PE_COVER and local pairs. F_In gets the cover last-call signature, then
        /// local propagation pairs.
        /// </summary>
        public IEnumerable<KeyValuePair> CollectFrom(IGenericInstruction call, ICallable callee, IInstructionBlock caller, string instanceSignature)
        {
            // default is in f_in
            IList<string> fInValues = new List<string>();

            // optional in f_out
            IList<string> fOutValues = new List<string>();

            var calleeInfo =
                m_FailsafeObjectFactory.Create<ICodedProtectionBlockExtension>(callee.CodeBlock.Block);

            if (calleeInfo.HasPropagationGlobalVariable)
            {
                CollectForGlobalPropagationVariableCallLevel(fOutValues, callee, instanceSignature, calleeInfo);
            }


            if (calleeInfo.IsCover)
            {
                CollectForCoverCallLevel(fInValues, fOutValues, call, callee, instanceSignature, calleeInfo);
            }

            CollectForLocalPropagationVariableCallLevel(fInValues, callee, instanceSignature, calleeInfo);

            yield return Represent(fInValues, CodeBlockExpectationKind.F_In);

            if (fOutValues.Any())
            {
                yield return Represent(fOutValues, CodeBlockExpectationKind.F_Out);
            }
        }

        /// <summary>
        /// Adds nothing when the block has no local propagation variable; otherwise adds the pairs
        /// PE_ID with the variable name and PE_DataType with its type display name.
        /// </summary>
        private void AddDefaultPropagationValuesBlockLevel(IList<string> values, ICodedProtectionBlockExtension extension)
        {
            if (extension.HasPropagationLocalVariable)
            {
                values.Add("PE_ID");
                values.Add(extension.PropagationLocalVariable.Name);
                values.Add("PE_DataType");
                values.Add(extension.PropagationLocalVariable.TypeData.DisplayName);
            }
        }

        private void CollectForInputCoverBlockLevel(IList<string> inputValues, IInstructionBlock coverBlock, ICodedProtectionBlockExtension coverBlockInfo)
        {
            AddDefaultPropagationValuesBlockLevel(inputValues, coverBlockInfo);
            var calls = coverBlock.CallContext.CallReferences.ToArray();

            if (calls.Any())
            {
                inputValues.Add("BI_FIRST_CALL_IN_F_COVER");
                // The first call is passed calls.Count() - 1 and the last call 0; with three call
                // references the first call gets 2.
                inputValues.Add(m_CompileSignatureValueBuilder.GetBISignature(calls.First(), coverBlock, calls.Count() - 1));
            }
        }

        private void CollectForOutputCoverBlockLevel(IList<string> outputValues, IInstructionBlock instructionBlock)
        {
            var calls = instructionBlock.CallContext.CallReferences;

            if (calls.Any())
            {
                outputValues.Add("BI_LAST_CALL_IN_F_COVER");
                outputValues.Add(m_CompileSignatureValueBuilder.GetBISignature(calls.Last(), instructionBlock, 0));
            }
        }

        private void CollectForFobBlockLevel(IList<string> inputValues, IList<string> outputValues, IInstructionBlock instructionBlock,
            ICodedProtectionBlockExtension blockInfo)
        {
            // Finds the single runtime group whose safety main caller is this F-OB and takes its
            // Control2Instance block, whose extension supplies the global storage variable; the
            // cast throws InvalidCastException if the block is not an IFBlock.
            var agentDb = GetRuntimegroupOf((IFBlock)instructionBlock.Block).ControlBlocks.Control2Instance;
            var globalStorageVariable = m_FailsafeObjectFactory.Create<ICodedProtectionBlockExtension>(agentDb).PropagationGlobalStorageVariable;
            var identifier = m_CompileSignatureValueBuilder.GetIdentifier(globalStorageVariable);

            inputValues.Add("Global_Storage_Variable");
            inputValues.Add(identifier);
            inputValues.Add("Global_Storage_DataType");
            inputValues.Add(globalStorageVariable.TypeData.DisplayName);

            outputValues.Add("Global_Storage_Variable");
            outputValues.Add(identifier);
            outputValues.Add("Global_Storage_DataType");
            outputValues.Add(globalStorageVariable.TypeData.DisplayName);
            // Here local propagation pairs go into F_In only; F_Out gets them from the default
            // step in CollectFrom.
            AddDefaultPropagationValuesBlockLevel(inputValues, blockInfo);
        }

        private void CollectForLocalPropagationVariableCallLevel(IList<string> values, ICallable callee, string instanceSignature,
            ICodedProtectionBlockExtension extensionOfCalledBlock)
        {
            // Unlike block level, the identifier comes from the value builder relative to the
            // callee, and a BI pair with the instance signature follows.
            if (extensionOfCalledBlock.HasPropagationLocalVariable)
            {
                values.Add("PE_ID");
                values.Add(m_CompileSignatureValueBuilder.GetIdentifier(extensionOfCalledBlock.PropagationLocalVariable, callee));
                values.Add("PE_DataType");
                values.Add(extensionOfCalledBlock.PropagationLocalVariable.TypeData.DisplayName);
                values.Add("BI");
                values.Add(instanceSignature);
            }
        }

        private void CollectForCoverCallLevel(IList<string> inputValues, IList<string> outputValues, IGenericInstruction call, ICallable callee, string instanceSignature,
            ICodedProtectionBlockExtension calledBlockInfo)
        {
            // The signatures come from the called block's own call references: its last call goes
            // into F_In and its first into F_Out, the opposite of block level.
            var usedBlock = call.CalledBlock;
            var calls = usedBlock.CallContext.CallReferences.ToArray();

            if (calls.Any())
            {
                inputValues.Add("BI_LAST_CALL_IN_F_COVER");
                inputValues.Add(m_CompileSignatureValueBuilder.GetBISignature(calls.Last(), usedBlock, 0));

                outputValues.Add("BI_FIRST_CALL_IN_F_COVER");
                outputValues.Add(m_CompileSignatureValueBuilder.GetBISignature(calls.First(), usedBlock, calls.Count() - 1));
            }

            // PE_COVER is added even when the cover block makes no calls.
            outputValues.Add("PE_COVER");
            outputValues.Add(m_CompileSignatureValueBuilder.GetPropagationExpectationValue(call.CalledBlock));

            // For a cover callee the local propagation pairs land in F_Out here and again in F_In
            // from CollectFrom.
            CollectForLocalPropagationVariableCallLevel(outputValues, callee, instanceSignature, calledBlockInfo);
        }

        private void CollectForGlobalPropagationVariableCallLevel(IList<string> outputValues, ICallable callee, string instanceSignature,
            ICodedProtectionBlockExtension calledBlockInfo)
        {
            // Runs before the cover step, so global pairs come first in F_Out.
            outputValues.Add("PE_GlobalID");
            outputValues.Add(m_CompileSignatureValueBuilder.GetIdentifier(calledBlockInfo.PropagationGlobalVariable, callee));
            outputValues.Add("PE_GlobalType");
            outputValues.Add(calledBlockInfo.PropagationGlobalVariable.TypeData.DisplayName);
            outputValues.Add("BI_Global");
            outputValues.Add(instanceSignature);
        }

        private IFRuntimegroup GetRuntimegroupOf(IFBlock fOb)
        {
            // Single throws InvalidOperationException unless exactly one runtime group has this
            // block as its safety main caller.
            return fOb.FCpu.FailsafeProgram.Runtimegroups.Single(t =>
                t.MainBlocks.HasSafetyMainCaller && t.MainBlocks.SafetyMainCaller.Equals(fOb));
        }

        private KeyValuePair Represent(IList<string> values, CodeBlockExpectationKind expectationKind)
        {
            // The element is named after Collects, so every element from this collector carries
            // the PropagationExpectation name and data kind; the element copies the list.
            var elementValues = m_CompileSignatureDataFactory.CreateBlockExpectationDataElement(Collects.ToString(), Collects, values);
            return new KeyValuePair(expectationKind, elementValues);
        }
    }
}
