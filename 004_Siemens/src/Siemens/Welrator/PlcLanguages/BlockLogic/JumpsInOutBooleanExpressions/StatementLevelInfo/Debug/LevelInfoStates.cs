using Siemens.Welrator.PlcLanguages.BlockServices.ControlFlowGraph.Analysis.Registers.Definition;
using Siemens.Welrator.PlcLanguages.BlockServices.ControlFlowGraph.Analysis.RLO;

namespace Siemens.Welrator.PlcLanguages.BlockLogic.JumpsInOutBooleanExpressions.StatementLevelInfo.Debug
{
    /// <summary>
    /// LevelInfoStates struct contains the information associated with a statement concerning 
    /// collected data during the analysis preparation process.
    /// </summary>
    internal struct LevelInfoStates
    {
        #region Properties

        /// <summary>
        /// Gets or sets the STL statement.
        /// </summary>
        /// <value>The STL statement.</value>
        public UniqueStatementId StlStatement { get; set; }

        /// <summary>
        /// Gets or sets the state of the Analyzer NFL checker.
        /// </summary>
        /// <value>The state of the Analyzer NFL.</value>
        public DefinitionState NflState { get; set; }

        /// <summary>
        /// Gets or sets the state of the RLO (logic result) definition at this statement.
        /// </summary>
        /// <value>The RLO definition state.</value>
        public RLODefinitionState RloDefinitionState { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether the linear NFL checker determines a certain state of NFL.
        /// </summary>
        /// <value>
        ///   <c>true</c> if state the linear operation NFL state; otherwise, <c>false</c>.
        /// </value>
        public bool LinearOperationNflState { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether the Data flow based Analyzer NFL generates a certain state of NFL at a specific statement.
        /// </summary>
        /// <value>
        ///   <c>true</c> if state the analyzer operation NFL state; otherwise, <c>false</c>.
        /// </value>
        public bool AnalyzerOperationNFLState { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether the level information by the level info manager differs at this statement.
        /// </summary>
        /// <value>
        ///   <c>true</c> if the level information is different; <c>false</c> otherwise.
        /// </value>
        public bool LevelInfoDifferent { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether the RLO 1 (logic result 1) was defined on the linear (so called Level 0) bracket level (at least on one analysis paths
        /// to this certain statement).
        /// </summary>
        /// <value>
        ///   <c>true</c> if the analyzer detects the RLO1 on a linear level at this statement; <c>false</c> otherwise.
        /// </value>
        public bool IsRloDefined1 { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether the RLO 1 (logic result 1) was defined on a non-linear (sc. higher level than 0) bracket level (at least on one analysis paths
        /// to this certain statement).
        /// </summary>
        /// <value>
        ///   <c>true</c> if the analyzer detects the RLO1 on a non-linear level at this statement; <c>false</c> otherwise.
        /// </value>
        public bool IsRLODefined1OnNonLinearPath { get; set; }

        /// <summary>
        /// Gets or sets the statement level information text representation (e.g. AND(3.2.1))
        /// </summary>
        /// <value>The statement level info.</value>
        public string StatementLevelInfo { get; set; }

        /// <summary>
        /// Gets or sets the statement bracket level info (e.g. AND(3.2.1))
        /// </summary>
        /// <value>The statement bracket level info.</value>
        public string BracketLevelInfo { get; set; }

        #endregion Properties
    }
}
