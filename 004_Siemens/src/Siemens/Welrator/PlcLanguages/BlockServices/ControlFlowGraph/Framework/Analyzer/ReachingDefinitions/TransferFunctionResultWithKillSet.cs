/*
 * Pairs a statement's transfer result with the kill set gathered by the reaching-definitions
 * collector, so a section can take both Gen and Kill from its last statement.
 */
using Siemens.Welrator.PlcLanguages.BlockServices.ControlFlowGraph.Analysis.Base;


namespace Siemens.Welrator.PlcLanguages.BlockServices.ControlFlowGraph.Framework.Analyzer.ReachingDefinitions
{
    internal class TransferFunctionResultWithKillSet<TDefinition> : StatementBasedTransferFunctionResult<System.Collections.Generic.HashSet<TDefinition>>
    {
        /// <summary>
        /// Starts empty, but the setter accepts null, and the conversion to a plain statement
        /// result sets it to null.
        /// </summary>
        private System.Collections.Generic.HashSet<TDefinition> m_KillResult = new System.Collections.Generic.HashSet<TDefinition>();

        public System.Collections.Generic.HashSet<TDefinition> Kill
        {
            get
            {
                return m_KillResult;
            }
            set
            {
                m_KillResult = value;
            }
        }

        public override string ToString()
        {
            // The text labelled Gen comes from base.ToString().
            return string.Format("Gen: '{0}', Kill: '{1}'", base.ToString(), Kill);
        }
    }
}
