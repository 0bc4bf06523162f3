/*
 * Per-section result of the register analysis, holding two kinds of data. It holds the
 * register-set solution (In, Out, statements) and the register definition states at the section's
 * entry and exit. All section identity, language and solution members are forwarded to an inner
 * StatementBasedSectionSolution. Only the two definition states are stored here directly.
 * RegisterAnalyzer creates one instance per section and fills it across its passes.
 */
namespace Siemens.Welrator.PlcLanguages.BlockServices.ControlFlowGraph.Analysis.Registers
{
    using System.Collections.Generic;
    using Siemens.Welrator.PlcLanguages.BlockServices.ControlFlowGraph.Analysis.Instructions;
    using Siemens.Welrator.PlcLanguages.BlockServices.ControlFlowGraph.Analysis.Registers.Definition;
    using Siemens.Welrator.PlcLanguages.BlockServices.ControlFlowGraph.Framework;

    internal class RegisterAnalyzedSolution : IStatementBasedSectionSolution<Mc7RegisterSet>, ICompileUnitSection
    {
        /// <summary>
        /// Inner solution that backs every forwarded member, so reading or writing In, Out,
        /// Statements or CompileUnitSection here reads or writes this object.
        /// </summary>
        private readonly StatementBasedSectionSolution<Mc7RegisterSet> m_Impl = new StatementBasedSectionSolution<Mc7RegisterSet>();

        /// <summary>
        /// Both definition states start as fresh objects, so they are not null before
        /// RegisterAnalyzer's definition pass replaces them.
        /// </summary>
        public RegisterAnalyzedSolution()
        {
            RegisterDefinitionOut = new RegisterDefinitionState();
            RegisterDefinitionIn = new RegisterDefinitionState();
        }

        /// <summary>
        /// Definition state at section entry. The setter is internal so RegisterAnalyzer can
        /// replace it after each definition pass.
        /// </summary>
        public RegisterDefinitionState RegisterDefinitionIn { get; internal set; }

        public RegisterDefinitionState RegisterDefinitionOut { get; internal set; }

        public int SectionId
        {
            get { return m_Impl.SectionId; }
        }

        public int StartUid
        {
            get { return m_Impl.StartUid; }
        }

        public int EndUid
        {
            get { return m_Impl.EndUid; }
        }

        public bool IsEntrySection
        {
            get { return m_Impl.IsEntrySection; }
        }

        public bool IsExitSection
        {
            get { return m_Impl.IsExitSection; }
        }

        public bool HasStatements
        {
            get { return m_Impl.HasStatements; }
        }

        public SectionLanguage Language
        {
            get { return m_Impl.Language; }
        }

        /// <summary>
        /// Links this solution to its section in the graph. RegisterAnalyzer sets it when it
        /// creates the instance.
        /// </summary>
        public ICompileUnitSection CompileUnitSection
        {
            get { return m_Impl.CompileUnitSection; }

            set { m_Impl.CompileUnitSection = value; }
        }

        public Mc7RegisterSet In
        {
            get { return m_Impl.In; }

            set { m_Impl.In = value; }
        }

        public Mc7RegisterSet Out
        {
            get { return m_Impl.Out; }

            set { m_Impl.Out = value; }
        }

        /// <summary>
        /// Equality of register sets is decided entirely by the inner solution.
        /// </summary>
        public bool HaveEqualValues(Mc7RegisterSet lhs, Mc7RegisterSet rhs)
        {
            return m_Impl.HaveEqualValues(lhs, rhs);
        }

        public ICollection<IAnalyzerStatement> Statements
        {
            get { return m_Impl.Statements; }

            set { m_Impl.Statements = value; }
        }

        /// <summary>
        /// Shows the section id, both register sets and both definition states, which helps in
        /// comparing passes during debugging.
        /// </summary>
        public override string ToString()
        {
            return string.Format("Id: {0}, In: '{1}', Out: '{2}', RegDefIn: '{3}', RegDefOut: '{4}'", SectionId, In, Out, RegisterDefinitionIn, RegisterDefinitionOut);
        }
    }
}
