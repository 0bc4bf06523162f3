using System;
using System.Linq;
using Siemens.Welrator.Safety.Compiler.Interfaces.CodeGeneration;
using Siemens.Welrator.Safety.FPlugin.Library.Data;
using Siemens.Welrator.Safety.FPlugin.Library.Strategies.Factory;

namespace Siemens.Welrator.Safety.FPlugin.Library.Strategies.Executer
{
    /// <summary>
    /// Base implementation for <see cref="ICodedProtectionStrategyExecuter"/>
    /// </summary>
    internal class CodedProtectionStrategyExecuter : ICodedProtectionStrategyExecuter
    {
        /// <summary>
        /// Ctor
        /// </summary>
        /// <param name="codedProtectionStrategyFactory"></param>
        /// <exception cref="ArgumentNullException"></exception>
        public CodedProtectionStrategyExecuter(ICodedProtectionStrategyFactory codedProtectionStrategyFactory)
        {
            if (codedProtectionStrategyFactory is null)
            {
                throw new ArgumentNullException(nameof(codedProtectionStrategyFactory));
            }

            CodedProtectionStrategyFactory = codedProtectionStrategyFactory;
        }

        private ICodedProtectionStrategyFactory CodedProtectionStrategyFactory { get; }

        /// <summary>
        /// <para>Executes all <see cref="ICodedProtectionStrategy"/>'s in the <see cref="CodedProtectionStrategyFactory"/> by <see cref="ICodedProtectionStrategy.IsStrategyPartOfNode(IFailsafeCodeElement)"/>.</para>
        /// <see cref="IFailsafeCodeElement"/> represents the prefix/post fix check signal operand.
        /// <see cref="IStackData"/> represents current StackData.
        /// <see cref="CodedProtectionTaskPriority"/> represents task priority.
        /// </summary>
        /// <param name="failsafeCodeNode"></param>
        /// <param name="stackData"></param>
        /// <param name="priority"></param>
        public void ExecuteStrategies(IFailsafeCodeElement failsafeCodeNode, IStackData stackData, CodedProtectionTaskPriority priority)
        {
            // Filters by priority first, so matching is evaluated only for strategies of the
            // requested pass; several matching strategies all run, in list order.
            foreach (var strategy in CodedProtectionStrategyFactory.Strategies.Where(t => t.Priority == priority).Where(t => t.IsStrategyPartOfNode(failsafeCodeNode)))
            {
                // Any exception from a strategy, such as a misplaced end-if, stops the remaining
                // strategies for this element.
                strategy.Execute(failsafeCodeNode, stackData);
            }
        }
    }
}
