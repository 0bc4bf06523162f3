/*
 * Context for collecting a called block's interface from a call site. It works on the callee's
 * code block, always reports NeedsBI, and supplies the instance signature passed in by the caller.
 * Members are filtered to the sections for the expectation kind. System globals that the call
 * feeds with a constant are also excluded.
 */
using System.Collections.Generic;
using System.Linq;
using Siemens.Welrator.Lang.BlockInterface.DOLExternal;
using Siemens.Welrator.Safety.Interface.Compiler.Plus.CompileSignature;
using Siemens.Welrator.Safety.Interface.Trees.Coded;

namespace Siemens.Welrator.Safety.Compiler.Plus.CompileSignature
{
    internal class InterfaceCallCollectorContext : InterfaceCollectorContext
    {
        private readonly IGenericInstruction m_Call;

        public override bool NeedsBI => true;

        public override string GetInstanceSignature { get; }

        public override IEnumerable<Siemens.Welrator.Safety.Interface.CompileInterface.ICompileInterfaceMember> BlockDataMembersOfCollectionContext
        {
            get
            {
                ICodedInterfaceGuideline itfGuideline = InstructionBlock.InterfaceGuideline;
                // A member is kept when its section is wanted, unless it is a system global and
                // the call gives it a value of type Constant. For example, a system global with no
                // call parameter, or with a non-constant one, stays in.
                return
                    from m in InstructionBlock.CompileInterface.Children
                    where SectionsForExpectationKind.Contains(InterfaceGuideline.GetSectionOf(m))
                    where !itfGuideline.IsSystemGlobal(m) || !m_Call.GetInterfaceParameter(m).HasValue || m_Call.GetInterfaceParameter(m).Value.ValueType != InterfaceValueType.Constant
                    select m;
            }
        }

        /// <summary>
        /// InOut is always included, and Request adds Input while any other kind adds Output. For
        /// example, Response yields {InOut, Output}.
        /// </summary>
        protected override void Initialize()
        {
            m_SectionsForExpectationKind = new HashSet<Section>
                                           {
                                               Section.InOut
                                           };
            if (ExpectationKind == CodeBlockExpectationKind.Request)
            {
                m_SectionsForExpectationKind.Add(Section.Input);
            }
            else
            {
                m_SectionsForExpectationKind.Add(Section.Output);
            }
        }

        /// <summary>
        /// The base receives the callee's code block, not the caller's, so sections and members
        /// come from the callee's interface.
        /// </summary>
        public InterfaceCallCollectorContext(IGenericInstruction call, ICallable callee, string instanceSignature, CodeBlockExpectationKind expectationKind, ICompileSignatureValueBuilder compileSignatureValueBuilder)
        : base(callee.CodeBlock, expectationKind, compileSignatureValueBuilder)
        {
            m_Call = call;
            GetInstanceSignature = instanceSignature;
        }
    }
}
