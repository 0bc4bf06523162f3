using System;
using Siemens.Welrator.PlcLanguages.BlockServices.ControlFlowGraph.Analysis.Base;


namespace Siemens.Welrator.PlcLanguages.BlockServices.ControlFlowGraph.Framework.Analyzer.ReachingDefinitions
{
    /// <summary>
    /// Reaching Definitions section solution with a set as state and a gen and kill set
    /// </summary>
    internal class ReachingDefinitionsSolutionWithGenKillSet<TDefinition> : ReachingDefinitionsSolution<TDefinition>
    {
        private System.Collections.Generic.HashSet<TDefinition> m_Gen;
        private System.Collections.Generic.HashSet<TDefinition> m_Kill;

        /// <summary>
        /// creates an instance of <see cref="ReachingDefinitionsSolutionWithGenKillSet{TDefinition}"/>
        /// </summary>
        public ReachingDefinitionsSolutionWithGenKillSet()
        {
            // Both sets start out empty, not null, so a section that is never initialized still
            // works as an identity transfer (OUT = IN).
            Gen = new System.Collections.Generic.HashSet<TDefinition>();
            Kill = new System.Collections.Generic.HashSet<TDefinition>();
        }

        /// <summary>
        /// The generation set of the section
        /// </summary>
        public System.Collections.Generic.HashSet<TDefinition> Gen
        {
            get { return m_Gen; }
            set
            {
                // A null set is rejected so that CalculateSectionOut can always copy Gen and
                // subtract Kill.
                if (value == null)
                    throw new System.ArgumentNullException(nameof(value));

                m_Gen = value;
            }
        }

        /// <summary>
        /// The kill set of the solution
        /// </summary>
        public System.Collections.Generic.HashSet<TDefinition> Kill
        {
            get { return m_Kill; }
            set
            {
                if (value == null)
                    throw new System.ArgumentNullException(nameof(value));

                m_Kill = value;
            }
        }

        public override string ToString()
        {
            // HashSet does not override ToString, so Gen and Kill print as type names, not as
            // their contents.
            return string.Format("{0}, Gen: {1}, Kill: {2}", base.ToString(), Gen, Kill);
        }
    }
}
