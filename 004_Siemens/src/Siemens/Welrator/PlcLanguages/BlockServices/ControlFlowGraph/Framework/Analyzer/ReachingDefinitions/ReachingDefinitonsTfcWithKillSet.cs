using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Welrator.PlcLanguages.BlockServices.ControlFlowGraph.Analysis.Base;
using Siemens.Welrator.PlcLanguages.BlockServices.ControlFlowGraph.Quant.Model;

namespace Siemens.Welrator.PlcLanguages.BlockServices.ControlFlowGraph.Framework.Analyzer.ReachingDefinitions
{
    /// <summary>
    /// A transfer function calculator that calculates the section and statement
    /// transfer functions for the reaching definitions analysis.
    /// </summary>
    internal class ReachingDefinitonsTfcWithKillSet<TDefinition> :
        ITransferFunctionCalculator<System.Collections.Generic.HashSet<TDefinition>, ReachingDefinitionsSolutionWithGenKillSet<TDefinition>>,
        IStatementTransferFunctionsProvider<System.Collections.Generic.HashSet<TDefinition>>
        where TDefinition : IDefinition
    {
        /// <remarks>
        /// Constant set
        /// </remarks>
        public static readonly System.Collections.Generic.HashSet<TDefinition> s_NoDefinitions = new System.Collections.Generic.HashSet<TDefinition>();

        /// <summary>
        /// Kill and definition lookups scan this whole sequence for every definition, so the cost
        /// grows with its size. A lazy sequence is enumerated again on each scan.
        /// </summary>
        private readonly System.Collections.Generic.IEnumerable<TDefinition> m_Definitions;

        /// <summary>
        /// creates an instance of <see cref="ReachingDefinitonsTfcWithKillSet{TDefinition}"/>
        /// </summary>
        /// <param name="definitions">The set of all reaching definitions in the current section.</param>
        /// <exception cref="System.ArgumentNullException">definitions is null.</exception>
        public ReachingDefinitonsTfcWithKillSet(System.Collections.Generic.IEnumerable<TDefinition> definitions)
        {
            if (definitions == null)
                throw new System.ArgumentNullException(nameof(definitions));

            m_Definitions = definitions;
        }

        #region ITransferFunctionCalculator<IDefinition,ReachingDefinitionsSolutionWithGenKillSet> Members

        /// <summary>
        /// Calculates the section transfer function for a given input <see cref="ReachingDefinitionsSolutionWithGenKillSet{TDefinition}"/>.
        /// </summary>
        /// <returns>The calculated section transfer function result.</returns>
        public System.Collections.Generic.HashSet<TDefinition> CalculateSectionTransferFunction(ReachingDefinitionsSolutionWithGenKillSet<TDefinition> sectionSolution)
        {
            return CalculateSectionOut(sectionSolution);
        }

        #endregion ITransferFunctionCalculator<IDefinition,ReachingDefinitionsSolutionWithGenKillSet> Members

        #region IStatementTransferFunctionsProvider<HashSet<TDefinition>> Members

        /// <summary>
        /// For a collection of statements, this function provides all statement transfer functions.
        /// </summary>
        /// <param name="statements">An enumerator with ordered statements for which the transfer
        /// functions are created.</param>
        /// <param name="sectionState">The state before of the statement with the index 0
        /// in the collection.</param>
        /// <returns>An enumerator for statement transfer functions with the same ordering
        /// as the statements enumerator.</returns>
        public System.Collections.Generic.IEnumerable<StatementBasedTransferFunctionResult<HashSet<TDefinition>>> GetStatementTransferFunctions(ICollection<IAnalyzerStatement> statements, HashSet<TDefinition> sectionState)
        {
            if (statements == null)
                throw new System.ArgumentNullException(nameof(statements));

            // An empty statement collection skips the iterator and returns a shared empty
            // sequence.
            if (statements.Count > 0)
                return YieldResults(statements, sectionState).Select(ToStatementBasedTransferFunctionResult);
            else
                return System.Linq.Enumerable.Empty<StatementBasedTransferFunctionResult<HashSet<TDefinition>>>();
        }

        #endregion IStatementTransferFunctionsProvider<HashSet<TDefinition>> Members

        /// <summary>
        /// This methods returns a collection of <see cref="TransferFunctionResultWithKillSet{TDefinition}"/>
        /// for each statement with the given section input state.
        /// </summary>
        /// <param name="analyzerStatements">The statements to get the effect from.(i.e. gen);</param>
        /// <param name="sectionInState">The current section in state (DataFlow in section input).</param>
        /// <returns>A collection of <see cref="TransferFunctionResultWithKillSet{TDefinition}"/></returns>
        public System.Collections.Generic.IEnumerable<TransferFunctionResultWithKillSet<TDefinition>> YieldResults(System.Collections.Generic.IEnumerable<IAnalyzerStatement> analyzerStatements, System.Collections.Generic.HashSet<TDefinition> sectionInState)
        {
            // The input set is aliased until the first definition is found. Statements that define
            // nothing yield that same instance, so the caller's set is never modified.
            System.Collections.Generic.HashSet<TDefinition> genSet = sectionInState;
            // Kill only grows across the section: each result reports everything killed by that
            // statement and by the ones before it.
            System.Collections.Generic.HashSet<TDefinition> killSet = new System.Collections.Generic.HashSet<TDefinition>();
            foreach (IAnalyzerStatement analyzerStatement in analyzerStatements)
            {
                // Statements that are not code relevant still yield a result, carrying the
                // unchanged state, so the results stay one per statement.
                if (analyzerStatement.IsCodeRelevant)
                {
                    bool newGen = true;
                    foreach (TDefinition definition in FindDefinitionsOfStatement(analyzerStatement))
                    {
                        // At most one copy is made per defining statement. Later results keep
                        // their own snapshot even though earlier yielded sets are never mutated
                        // after they are yielded.
                        if (newGen)
                        {
                            genSet = new System.Collections.Generic.HashSet<TDefinition>(genSet);
                            newGen = false;
                        }
                        // The loop variable is copied locally for the lambda capture.
                        var searchedDefinition = definition;
                        // Collect all other definitions that write into the same area (semantic equal),
                        // excluding the definition itself.
                        var killedDefinitions = new System.Collections.Generic.HashSet<TDefinition>(m_Definitions.Where(s => s.IsSematicEqual(searchedDefinition) && !Object.ReferenceEquals(s, searchedDefinition)));
                        killSet.UnionWith(killedDefinitions);

                        // remove the elements killed by this definition
                        genSet.ExceptWith(killedDefinitions);
                        // add this generated element
                        genSet.Add(definition);
                    }
                }
                // The Result and Kill passed out here are live references. Kill keeps growing on
                // later iterations, so a consumer that holds on to an earlier Kill sees it change.
                yield return new TransferFunctionResultWithKillSet<TDefinition>() { Result = genSet, Kill = killSet, Statement = analyzerStatement };
            }
        }

        /// <summary>
        /// A method returning the definitions of the current statement.
        /// </summary>
        /// <param name="statement">The current statement to resolve the definitions from.</param>
        /// <returns>A collection of definitions written in the statement.</returns>
        private System.Collections.Generic.IEnumerable<TDefinition> FindDefinitionsOfStatement(IAnalyzerStatement statement)
        {
            foreach (TDefinition definition in m_Definitions)
            {
                // Order follows m_Definitions, and one statement may match several definitions.
                bool definitionOfStatement = definition.IsStatementOfDefinition(statement);
                if (definitionOfStatement)
                {
                    yield return definition;
                }
            }
        }

        /// <summary>
        /// OUT(s) = Gen(s) U (IN(s) - Kill(s))
        /// </summary>
        /// <param name="solution">The solution for the current section containing gen and kill.</param>
        /// <returns>The resulting state of the section</returns>
        private static System.Collections.Generic.HashSet<TDefinition> CalculateSectionOut(ReachingDefinitionsSolutionWithGenKillSet<TDefinition> solution)
        {
            // Both helpers build new sets, so In, Gen and Kill of the solution are left unchanged.
            return SetUnion(solution.Gen, SetDifference(solution.In, solution.Kill));
        }

        /// <summary>
        /// Performs a set union, i.e. a A U b.
        /// </summary>
        /// <param name="lhs">The left hand side operand.</param>
        /// <param name="rhs">The right hand side operand.</param>
        /// <returns>A set containing all elements of both sets.</returns>
        private static System.Collections.Generic.HashSet<TDefinition> SetUnion(System.Collections.Generic.HashSet<TDefinition> lhs, System.Collections.Generic.HashSet<TDefinition> rhs)
        {
            System.Collections.Generic.HashSet<TDefinition> result = new System.Collections.Generic.HashSet<TDefinition>(lhs);
            result.UnionWith(rhs);

            return result;
        }

        /// <summary>
        /// Performs a set difference, i.e. a A \ b.
        /// </summary>
        /// <param name="lhs">The left hand side operand.</param>
        /// <param name="rhs">The right hand side operand.</param>
        /// <returns>A set containing all elements of lhs that are not in rhs.</returns>
        private static System.Collections.Generic.HashSet<TDefinition> SetDifference(System.Collections.Generic.HashSet<TDefinition> lhs, System.Collections.Generic.HashSet<TDefinition> rhs)
        {
            System.Collections.Generic.HashSet<TDefinition> result = new System.Collections.Generic.HashSet<TDefinition>(lhs);
            result.ExceptWith(rhs);

            return result;
        }

        private static StatementBasedTransferFunctionResult<HashSet<TDefinition>> ToStatementBasedTransferFunctionResult(TransferFunctionResultWithKillSet<TDefinition> statementTransferFunctionResult)
        {
            // Statement-level consumers get no Kill. It is cleared on the shared result object
            // before the upcast.
            statementTransferFunctionResult.Kill = null;
            return statementTransferFunctionResult;
        }
    }
}
