/*
 * Computes the value set at the far end of a section by chaining per-statement transfer functions,
 * and leaves the chaining itself to subclasses through GetStatementTransferFunctions.
 * CalculateSectionTransferFunction picks the section's entry state for the configured direction.
 * It lets the subclass produce one result per statement and keeps only the last. A section that
 * yields no results passes its entry state through unchanged. The statement calculator and the
 * direction are fixed at construction and exposed for subclasses and callers.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Welrator.PlcLanguages.BlockServices.ControlFlowGraph.Framework;

namespace Siemens.Welrator.PlcLanguages.BlockServices.ControlFlowGraph.Analysis.Base
{
    internal abstract class AbstractStatementBasedTransferFunctionCalculator<TValueSet>
                            : ITransferFunctionCalculator<TValueSet, StatementBasedSectionSolution<TValueSet>>,
                              IStatementTransferFunctionsProvider<TValueSet>
    {
        /// <summary>
        /// Computes the effect of a single statement; subclasses reach it through
        /// StatementTransferFunctionCalculator to build their chain.
        /// </summary>
        private readonly IStatementTransferFunctionCalculator<TValueSet> m_StatementTransferFunctionCalculator;
        private readonly DataflowDirection m_Dataflow;

        /// <summary>
        /// Initializes new instance of <see cref="AbstractStatementBasedTransferFunctionCalculator{TValueSet}"/>
        /// </summary>
        /// <param name="statementTransferFunctionCalculator">The statement transfer function calculator</param>
        /// <param name="dataflow">The dataflow</param>
        protected AbstractStatementBasedTransferFunctionCalculator(
            IStatementTransferFunctionCalculator<TValueSet> statementTransferFunctionCalculator,
            DataflowDirection dataflow)
        {
            // Only the calculator is checked; the direction is an enum and is stored as given.
            if (statementTransferFunctionCalculator == null)
            {
                throw new ArgumentNullException("statementTransferFunctionCalculator");
            }

            m_StatementTransferFunctionCalculator = statementTransferFunctionCalculator;
            m_Dataflow = dataflow;
        }

        /// <inheritdoc />
        public IStatementTransferFunctionCalculator<TValueSet> StatementTransferFunctionCalculator
        {
            get { return m_StatementTransferFunctionCalculator; }
        }

        /// <inheritdoc />
        public DataflowDirection DataFlow { get { return m_Dataflow; } }

        /// <inheritdoc />
        public virtual TValueSet CalculateSectionTransferFunction(
            StatementBasedSectionSolution<TValueSet> sectionSolution)
        {
            if (sectionSolution == null)
            {
                throw new ArgumentNullException("sectionSolution");
            }

            // Forward analysis starts from the section's In state and any other direction from
            // Out, so a backward section is evaluated from its exit.
            TValueSet sectionState = DataFlow == DataflowDirection.Forward ? sectionSolution.In : sectionSolution.Out;

            // LastOrDefault walks the whole lazy sequence, so every statement function runs even
            // though only the final result is kept; with the default chaining, In state S and
            // statements a then b give f_b(f_a(S)).
            var lastStatementTransferFunctionResult = GetStatementTransferFunctions(sectionSolution.Statements, sectionState)
                                                            .LastOrDefault();

            return HandleSectionWithoutStatements(sectionState, lastStatementTransferFunctionResult);
        }

        /// <inheritdoc />
        public abstract IEnumerable<StatementBasedTransferFunctionResult<TValueSet>> GetStatementTransferFunctions(
            ICollection<IAnalyzerStatement> statements, TValueSet sectionState);

        private static TValueSet HandleSectionWithoutStatements(TValueSet sectionState,
                                                                StatementBasedTransferFunctionResult<TValueSet>
                                                                    lastStatementTransferFunctionResult)
        {
            TValueSet result;
            // Null means the subclass produced no results, as for an empty statement list, so the
            // entry state becomes the section result.
            if (lastStatementTransferFunctionResult != null)
            {
                result = lastStatementTransferFunctionResult.Result;
            }
            else
            {
                result = sectionState;
            }

            return result;
        }
    }
}
