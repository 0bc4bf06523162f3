/*
 * Collects local-IDB expectation data for one instruction block from the global accesses it makes
 * that are flagged as local IDB. With no such access CollectFrom returns an empty dictionary;
 * otherwise Collect adds one Input and one Output parent element and, per access, a child named
 * after the accessed member under each side its virtual section belongs to. Each child's values
 * are the member's identifier, B signature and type display name, followed by the BI chain the
 * value builder computes for the access in the context of the collecting block. Input children use
 * the program B signature, output children the program test one.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Welrator.Safety.Compiler.Plus.CompileSignature.Factories;
using Siemens.Welrator.Safety.Interface.Compiler.Plus.CompileSignature;
using Siemens.Welrator.Safety.Interface.Compiler.Plus.CodedProtection;
using Siemens.Welrator.Safety.Interface.CompileInterface;
using Siemens.Welrator.Safety.Interface.Trees.Coded;

namespace Siemens.Welrator.Safety.Compiler.Plus.CompileSignature
{
    internal class LocalIdbDataCollector : ICompileSignatureDataCollector
    {
        private readonly ICompileSignatureDataFactory m_CompileSignatureDataFactory;
        private readonly ICompileSignatureValueBuilder m_CompileSignatureValueBuilder;

        public LocalIdbDataCollector(ICompileSignatureDataFactory mCompileSignatureDataFactory,
            ICompileSignatureValueBuilder mCompileSignatureValueBuilder)
        {
            m_CompileSignatureDataFactory = mCompileSignatureDataFactory;
            m_CompileSignatureValueBuilder = mCompileSignatureValueBuilder;
        }

        public IEnumerable<KeyValuePair<CodeBlockExpectationKind, ICodeBlockExpectationDataElement>>
            CollectFrom(IInstructionBlock instructionBlock)
        {
            Dictionary<CodeBlockExpectationKind, ICodeBlockExpectationDataElement> expectations =
                new Dictionary<CodeBlockExpectationKind, ICodeBlockExpectationDataElement>();

            // ToList materialises the accesses once, so the emptiness check and the later loop do
            // not evaluate the source twice.
            IEnumerable<IEvtalinbleValue> globalsUsedByMeAndFlaggedLocalIdb =
                instructionBlock.GlobalAccessesWhichAreFlaggedLocalIdb.ToList();
            // With no flagged accesses neither the Input nor the Output key is added, so callers
            // get no LocalIdb data rather than empty parent elements.
            if (globalsUsedByMeAndFlaggedLocalIdb.Any() == false)
                return expectations;

            Collect(expectations, instructionBlock, globalsUsedByMeAndFlaggedLocalIdb);
            return expectations;
        }

        public CodeBlockExpectationDataKind Collects => CodeBlockExpectationDataKind.LocalIdb;

        private void Collect(
            Dictionary<CodeBlockExpectationKind, ICodeBlockExpectationDataElement> expectations,
            IInstructionBlock instructionBlock, IEnumerable<IEvtalinbleValue> globalsUsedByMeAndFlaggedLocalIdb)
        {
            // Both parent elements carry the same name, the enum name of the collected kind, and
            // are told apart only by their dictionary key.
            var inputElement =
                m_CompileSignatureDataFactory.CreateBlockExpectationDataElement(Collects.ToString(), Collects);
            var outputElement =
                m_CompileSignatureDataFactory.CreateBlockExpectationDataElement(Collects.ToString(), Collects);
            expectations.Add(CodeBlockExpectationKind.Input, inputElement);
            expectations.Add(CodeBlockExpectationKind.Output, outputElement);

            foreach (var globalAccess in globalsUsedByMeAndFlaggedLocalIdb)
            {
                var globalLocalIdbVariable = globalAccess.CompileIntefaceMember;
                // The section is looked up in the interface guideline of the accessed evtalinble's
                // callable code block, not in that of the collecting block.
                var virtualSection = globalAccess.BlockEvtalinble.Callable.CodeBlock.InterfaceGuideline
                    .GetVirtualSectionOf(globalLocalIdbVariable);


                // Kept null until first needed, so a member whose section is in both sets (Temp,
                // InOut or Parify) queries the BI chain once and reuses it for the output child.
                IEnumerable<string> biChainValues = null;
                if (s_InputSections.Contains(virtualSection))
                {
                    var dataValues =
                        CollectValues(globalLocalIdbVariable, FailsafeFixedBSignatureType.B_SIGNATURE_PROGRAM);
                    biChainValues = GetBiChainValues(globalAccess.BlockEvtalinble, instructionBlock);
                    AddBiChain(dataValues, biChainValues);
                    inputElement.AddChild(
                        m_CompileSignatureDataFactory.CreateBlockExpectationDataElement(
                            globalLocalIdbVariable.Name, Collects, dataValues));
                }

                // A variable in Input alone yields only an input child, one in Output alone only
                // an output child, and one whose section is in neither set is skipped; accessing
                // the same member twice adds two children with the same name.
                if (s_OutputSections.Contains(virtualSection))
                {
                    var dataValues =
                        CollectValues(globalLocalIdbVariable, FailsafeFixedBSignatureType.B_SIGNATURE_PROGRAM_TEST);
                    if (biChainValues == null)
                        biChainValues = GetBiChainValues(globalAccess.BlockEvtalinble, instructionBlock);
                    AddBiChain(dataValues, biChainValues);
                    outputElement.AddChild(
                        m_CompileSignatureDataFactory.CreateBlockExpectationDataElement(
                            globalLocalIdbVariable.Name, Collects, dataValues));
                }
            }
        }

        private void AddBiChain(List<string> collectValues, IEnumerable<string> biChainValues)
        {
            collectValues.AddRange(biChainValues);
        }

        private IEnumerable<string> GetBiChainValues(IBlockEvtalinble blockEvtalinble, IInstructionBlock contextBlock)
        {
            return m_CompileSignatureValueBuilder.GetBIChainForLocalIdb(blockEvtalinble, contextBlock);
        }

        /// <summary>
        /// Returns a mutable list so the BI chain can be appended after the three fixed entries:
        /// identifier, B signature of the requested type, then type display name.
        /// </summary>
        private List<string> CollectValues(ICompileInterfaceMember localIdbDataMember, FailsafeFixedBSignatureType bSignatureType)
        {
            return new List<string>()
                   {
                       m_CompileSignatureValueBuilder.GetIdentifier(localIdbDataMember),
                       m_CompileSignatureValueBuilder.GetBSignature(localIdbDataMember, bSignatureType),
                       localIdbDataMember.TypeData.DisplayName
                   };
        }

        /// <summary>
        /// Temp, InOut and Parify appear in this set and in s_OutputSections alike, so such members
        /// are reported on both sides.
        /// </summary>
        private static readonly HashSet<VirtualSection> s_InputSections = new HashSet<VirtualSection>
                                                                              {
                                                                                  VirtualSection.Input,
                                                                                  VirtualSection.Temp,
                                                                                  VirtualSection.InOut,
                                                                                  VirtualSection.Parify
                                                                              };

        private static readonly HashSet<VirtualSection> s_OutputSections = new HashSet<VirtualSection>
                                                                               {
                                                                                   VirtualSection.Output,
                                                                                   VirtualSection.Temp,
                                                                                   VirtualSection.InOut,
                                                                                   VirtualSection.Parify
                                                                               };
    }
}
