namespace Siemens.Welrator.PlcLanguages.BlockServices.ControlFlowGraph.Analysis.Base
{
    using System;

    using Framework;

    /// <summary>
    /// Simple dto class for <see cref="IStatementTransferFunctionsProvider{TValueSet}.GetGenKillSets"/>.
    /// </summary>
    /// <typeparam name="TValueSet">The result-/valueset type.</typeparam>
    internal class StatementBasedTransferFunctionResult<TValueSet>
    {
        /// <summary>
        /// The statement.
        /// </summary>
        private IAnalyzerStatement m_Statement;

        /// <summary>
        /// Gets or sets the statement.
        /// </summary>
        /// <value>
        /// The statement.
        /// </value>
        /// <exception cref="ArgumentNullException">Is thrown if
        /// the value is null.</exception>
        public IAnalyzerStatement Statement
        {
            get
            {
                return m_Statement;
            }

            set
            {
                // The setter rejects null, but a new instance still starts with a null Statement
                // until it is assigned.
                if (value == null) throw new ArgumentNullException(nameof(value));
                m_Statement = value;
            }
        }

        /// <summary>
        /// Gets or sets the result.
        /// </summary>
        /// <value>
        /// The result.
        /// </value>
        public TValueSet Result { get; set; }
    }
}
