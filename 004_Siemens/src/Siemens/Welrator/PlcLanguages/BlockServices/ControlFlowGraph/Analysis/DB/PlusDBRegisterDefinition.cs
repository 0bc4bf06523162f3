using System.Diagnostics;
using Siemens.Welrator.PlcLanguages.BlockServices.ControlFlowGraph.Framework;
using Siemens.Welrator.PlcLanguages.BlockServices.ControlFlowGraph.Framework.Analyzer.ReachingDefinitions;
using Siemens.Welrator.PlcLanguages.PLInterface;

namespace Siemens.Welrator.PlcLanguages.BlockServices.ControlFlowGraph.Analysis.DB
{
    /// <summary>
    /// PlusDBRegisterDefinition
    /// </summary>
    [DebuggerDisplay("{Statement.DisplayString}: {DefinitionType} \"{DbIdentifier}\"")]
    internal class PlusDBRegisterDefinition : AbstractDBRegisterDefinition,
                                              IDefinition
    {
        /// <summary>
        /// Construct PlusDBRegisterDefinition
        /// </summary>
        /// <param name="statement">assign corresbonding statment</param>
        public PlusDBRegisterDefinition(IAnalyzerStatement statement)
            : base(statement)
        {
        }

        /// <summary>
        /// The definition state
        /// </summary>
        public DefinitionStates DefinitionState { get; set; }

        /// <summary>
        /// Checks if the current is a sematic Equal definition
        /// </summary>
        /// <param name="other">definition to compare</param>
        /// <returns>current instance is sematic equal</returns>
        public bool IsSematicEqual(IDefinition other)
        {
            if (other == this)
            {
                return true;
            }

            if (other.GetType() != typeof(PlusDBRegisterDefinition))
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Is the given statement the definiton
        /// </summary>
        /// <param name="statement">The statement to test</param>
        /// <returns>The decision</returns>
        public bool IsStatementOfDefinition(IAnalyzerStatement statement)
        {
            return statement.Uid == Statement.Uid &&
                statement.CompileUnitId == Statement.CompileUnitId;
        }

        /// <summary>
        /// Defined marks an explicit open of the data block; Undefined marks a statement after
        /// which the register content is treated as unknown.
        /// </summary>
        public enum DefinitionStates
        {
            /// <summary>
            /// A defined state
            /// </summary>
            Defined = 0,

            /// <summary>
            /// The undefined state
            /// </summary>
            Undefined = 1
        }
    }
}
