/*
 * Holds one definition of a block parameter for reaching-definitions analysis: the statement that
 * makes it, the member written and that member's section. Semantic equality depends only on the
 * member's ID path. Statement matching depends only on the statement's Uid and compile unit.
 */
using Siemens.Welrator.Lang.BlockInterface.DOLExternal;
using Siemens.Welrator.PlcLanguages.BlockServices.ControlFlowGraph.Framework;
using Siemens.Welrator.PlcLanguages.BlockServices.ControlFlowGraph.Framework.Analyzer.ReachingDefinitions;
using Siemens.Welrator.PlcLanguages.Public.BlockInterface;

namespace Siemens.Welrator.PlcLanguages.BlockServices.ControlFlowGraph.Analysis.InterfaceParameter
{
    /// <summary>
    /// Represents a definition of an interface parameter of the block.
    /// </summary>
    internal class InterfaceParameterDefinition : IDefinition
    {
        public InterfaceParameterDefinition(IAnalyzerStatement statement, IMember parameterDataMember, Section section)
        {
            m_Statement = statement;
            m_ParameterDataMember = parameterDataMember;
            m_Section = section;
        }

        public IAnalyzerStatement Statement => m_Statement;

        public IMember ParameterDataMember => m_ParameterDataMember;

        public Section SectionType => m_Section;

        public override string ToString()
        {
            return $"{m_ParameterDataMember.Name} (Section: {m_Section})";
        }

        /// <summary>
        /// Two definitions are semantically equal when their members have the same ID path,
        /// whatever their statements or sections. Only the exact InterfaceParameterDefinition type
        /// qualifies, not subclasses.
        /// </summary>
        public bool IsSematicEqual(IDefinition other)
        {
            if (other == this)
            {
                return true;
            }

            if (other.GetType() != typeof(InterfaceParameterDefinition))
            {
                return false;
            }

            InterfaceParameterDefinition definition = (InterfaceParameterDefinition)other;
            return ParameterDataMember.MemberID.EqualsIdPath(definition.ParameterDataMember.MemberID);
        }
        public bool IsStatementOfDefinition(IAnalyzerStatement statement)
        {
            // A definition built with a null statement, as the initial ones are, never matches.
            // Otherwise both Uid and CompileUnitId must agree.
            return null != Statement && Statement.Uid == statement.Uid && Statement.CompileUnitId == statement.CompileUnitId;
        }

        private readonly IAnalyzerStatement m_Statement;
        private readonly IMember m_ParameterDataMember;
        private readonly Section m_Section;
    }
}
