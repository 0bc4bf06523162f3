/*
 * Builds interface snapshot expectation data, either for a block's own interface or for a call to
 * another block. Each public CollectFrom creates one element per expectation kind. Each private
 * Collect sets m_Context from the factory, fills a container with a "Versions" child and one child
 * per interface member, and resets m_Context. Member values are built as Lazy strings in a first
 * pass. They are turned into elements only in a second pass, once every member has been visited.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Welrator.Safety.Compiler.Plus.CompileSignature.Factories;
using Siemens.Welrator.Safety.Interface.Compiler.Plus.CodedProtection;
using Siemens.Welrator.Safety.Interface.Compiler.Plus.CompileSignature;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.Trees.Coded;

namespace Siemens.Welrator.Safety.Compiler.Plus.CompileSignature
{
    /// <summary>
    /// Implements both the block-level and the call-level collector interfaces with the same value
    /// layout.
    /// </summary>
    internal class InterfaceCollector : ICompileSignatureDataCollector, ICompileSignatureCallDataCollector
    {
        private readonly ICompileSignatureDataFactory m_CompileSignatureDataFactory;
        private readonly ICompileSignatureValueBuilder m_CompileSignatureValueBuilder;
        /// <summary>
        /// Holds the context only for the duration of one Collect. Every helper below reads it, so
        /// they must only run inside Collect.
        /// </summary>
        private IInterfaceCollectorContext m_Context;

        public CodeBlockExpectationDataKind Collects => CodeBlockExpectationDataKind.InterfaceSnapshot;

        /// <summary>
        /// Null dependencies are rejected here, which lets the helpers use them without checks.
        /// </summary>
        public InterfaceCollector(ICompileSignatureDataFactory compileSignatureDataFactory, ICompileSignatureValueBuilder compileSignatureValueBuilder)
        {
            if (compileSignatureDataFactory == null)
            {
                throw new ArgumentNullException(nameof(compileSignatureDataFactory));
            }

            if (compileSignatureValueBuilder == null)
            {
                throw new ArgumentNullException(nameof(compileSignatureValueBuilder));
            }

            m_CompileSignatureDataFactory = compileSignatureDataFactory;
            m_CompileSignatureValueBuilder = compileSignatureValueBuilder;
        }

        /// <summary>
        /// Both kinds are always returned, even when a container has only its "Versions" child.
        /// </summary>
        public IEnumerable<KeyValuePair<CodeBlockExpectationKind, ICodeBlockExpectationDataElement>> CollectFrom(IInstructionBlock instructionBlock)
        {
            return new Dictionary<CodeBlockExpectationKind, ICodeBlockExpectationDataElement>
                   {
                       {CodeBlockExpectationKind.Request, Collect(instructionBlock, CodeBlockExpectationKind.Request)},
                       {CodeBlockExpectationKind.Response, Collect(instructionBlock, CodeBlockExpectationKind.Response)}
                   };
        }

        /// <summary>
        /// The kinds are swapped for calls: the Request entry holds data collected with Response,
        /// and the Response entry holds data collected with Request.
        /// </summary>
        public IEnumerable<KeyValuePair<CodeBlockExpectationKind, ICodeBlockExpectationDataElement>> CollectFrom(IGenericInstruction call, ICallable callee, IInstructionBlock caller, string instanceSignature)
        {
            return new Dictionary<CodeBlockExpectationKind, ICodeBlockExpectationDataElement>
                   {
                       {CodeBlockExpectationKind.Request, Collect(call, callee, instanceSignature, CodeBlockExpectationKind.Response)},
                       {CodeBlockExpectationKind.Response, Collect(call, callee, instanceSignature, CodeBlockExpectationKind.Request)}
                   };
        }

        private ICodeBlockExpectationDataElement Collect(IGenericInstruction call, ICallable callee, string instanceSignature, CodeBlockExpectationKind expectationKind)
        {
            m_Context = m_CompileSignatureDataFactory.CreateInterfaceCollectorContext(expectationKind, call, callee, instanceSignature, m_CompileSignatureValueBuilder);
            ICodeBlockExpectationDataElement interfaceExpectations = m_CompileSignatureDataFactory.CreateBlockExpectationDataElement(Collects.ToString(), Collects);
            Collect(interfaceExpectations);
            // Cleared only on normal completion, so an exception leaves the last context in place
            // until the next Collect replaces it.
            m_Context = null;
            return interfaceExpectations;
        }

        private ICodeBlockExpectationDataElement Collect(IInstructionBlock instructionBlock, CodeBlockExpectationKind expectationKind)
        {
            m_Context = m_CompileSignatureDataFactory.CreateInterfaceCollectorContext(expectationKind, instructionBlock, m_CompileSignatureValueBuilder);
            ICodeBlockExpectationDataElement interfaceExpectations = m_CompileSignatureDataFactory.CreateBlockExpectationDataElement(Collects.ToString(), Collects);
            Collect(interfaceExpectations);
            m_Context = null;
            return interfaceExpectations;
        }

        private void Collect(ICodeBlockExpectationDataElement expectations)
        {
            // "Versions" is added first, so it precedes all member elements.
            AddVersions(expectations);
            IList<Tuple<string, IEnumerable<Lazy<string>>>> expectationsList = new List<Tuple<string, IEnumerable<Lazy<string>>>>();

            foreach (Interface.CompileInterface.ICompileInterfaceMember compileInterfaceMember in m_Context.BlockDataMembersOfCollectionContext)
            {
                // Set before building the values, because the context's CurrentSection and
                // OriginalSection read in CreateInterfaceExpectationDataValues depend on the
                // current member.
                m_Context.InterfaceMember = compileInterfaceMember;
                IEnumerable<Lazy<string>> expectationValues = CreateInterfaceExpectationDataValues(compileInterfaceMember);
                expectationsList.Add(new Tuple<string, IEnumerable<Lazy<string>>>(compileInterfaceMember.Name, expectationValues));
            }

            foreach (Tuple<string, IEnumerable<Lazy<string>>> expectation in expectationsList)
            {
                // The Lazy values are forced only when this Select sequence is enumerated, which
                // happens after the member loop has finished.
                ICodeBlockExpectationDataElement element = m_CompileSignatureDataFactory.CreateBlockExpectationDataElement(expectation.Item1, Collects, expectation.Item2.Select(t => t.Value));
                expectations.AddChild(element);
            }
        }

        /// <summary>
        /// Layout is the member's own entries, including nested children, followed by "Section",
        /// current section, "OSection", original section.
        /// </summary>
        private IEnumerable<Lazy<string>> CreateInterfaceExpectationDataValues(Interface.CompileInterface.ICompileInterfaceMember compileInterfaceMember)
        {
            IList<Lazy<string>> values = new List<Lazy<string>>();
            CreateDataMemberExpectationValues(compileInterfaceMember, values);
            values.Add(GenerateEmptyLazyFor("Section"));
            values.Add(GenerateEmptyLazyFor(m_Context.CurrentSection.ToString()));
            values.Add(GenerateEmptyLazyFor("OSection"));
            values.Add(GenerateEmptyLazyFor(m_Context.OriginalSection.ToString()));
            return values;
        }

        /// <summary>
        /// Wraps an already known value, so forcing it computes nothing. The false argument makes
        /// the Lazy not thread-safe.
        /// </summary>
        private static Lazy<string> GenerateEmptyLazyFor(string value)
        {
            return new Lazy<string>(() => value, false);
        }

        /// <summary>
        /// Appends to the shared list recursively, so structure and array children are flattened
        /// after their parent's Identifier and Type entries. For a structure with one coded leaf in
        /// Request, the values are: Identifier, id, Type, struct type, Identifier, leaf id, Type,
        /// leaf type, " BFirst", signature, followed by " BI" and the instance signature when
        /// NeedsBI is set.
        /// </summary>
        private void CreateDataMemberExpectationValues(Interface.CompileInterface.ICompileInterfaceMember compileInterfaceMember, IList<Lazy<string>> values)
        {
            values.Add(GenerateEmptyLazyFor("Identifier"));
            values.Add(GenerateEmptyLazyFor(m_CompileSignatureValueBuilder.GetIdentifier(compileInterfaceMember)));
            values.Add(GenerateEmptyLazyFor("Type"));
            values.Add(GenerateEmptyLazyFor(compileInterfaceMember.TypeData.DisplayName));

            if (compileInterfaceMember.AreYouA(DataMemberContext.Structure))
            {
                foreach (Interface.CompileInterface.ICompileInterfaceMember compileInterfaceMemberParam in compileInterfaceMember.Children)
                {
                    CreateDataMemberExpectationValues(compileInterfaceMemberParam, values);
                }
            }
            else if (compileInterfaceMember.AreYouA(DataMemberContext.Array))
            {
                foreach (Interface.CompileInterface.ICompileInterfaceMember compileInterfaceMemberParam in compileInterfaceMember.Children)
                {
                    CreateDataMemberExpectationValues(compileInterfaceMemberParam, values);
                }
            }
            else if (m_Context.InterfaceGuideline.IsCoded(compileInterfaceMember) && compileInterfaceMember.AreYouNotA(DataMemberContext.Combined))
            {
                FailsafeFixedBSignatureType kind;
                if (m_Context.ExpectationKind == CodeBlockExpectationKind.Request)
                {
                    kind = FailsafeFixedBSignatureType.BFirst;
                    // The labels here start with a space, and since they end up in the expectation
                    // data, changing them changes the produced strings.
                    values.Add(GenerateEmptyLazyFor(" BFirst"));
                }
                else
                {
                    kind = FailsafeFixedBSignatureType.BLast;
                    values.Add(GenerateEmptyLazyFor(" BLast"));
                }
                values.Add(m_CompileSignatureValueBuilder.GetLazyBSignature(compileInterfaceMember, kind));
                // InterfaceCallCollectorContext always returns true here, so call snapshots carry
                // the instance signature on every coded leaf.
                if (m_Context.NeedsBI)
                {
                    values.Add(GenerateEmptyLazyFor(" BI"));
                    values.Add(GenerateEmptyLazyFor(m_Context.GetInstanceSignature));
                }
            }
        }

        /// <summary>
        /// Adds four label/value pairs in fixed order: parameter handling, jump label correction,
        /// propagation handling and safety system version.
        /// </summary>
        private void AddVersions(ICodeBlockExpectationDataElement expectations)
        {
            IList<string> values = new List<string>();
            values.Add("ParameterHandling");
            values.Add(m_Context.CodedBlockParameterHandlingVersion);
            values.Add("JumpLabelCorr");
            values.Add(m_Context.JumpLabelCorrectionVersion);
            values.Add("PropagationHandling");
            values.Add(m_Context.PropagationHandlingVersion);
            values.Add("SafetySystemVersion");
            values.Add(m_Context.SafetySystemVersion);
            expectations.AddChild(m_CompileSignatureDataFactory.CreateBlockExpectationDataElement("Versions", Collects, values));
        }
    }
}
