using System.Collections.Generic;
using System.Linq;
using Siemens.Automation.CommonServices;
using Siemens.Welrator.Safety.Compiler.Interfaces.SemanticCheck;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.Feedback;
using Siemens.Welrator.Safety.Interface.TreeBuilder;

namespace Siemens.Welrator.Safety.Compiler.Plus.MainCompile.Additionals
{
    /// <summary>
    /// Executes the semantic check and returns the result of the execution.
    /// </summary>
    internal class SemanticCheckExecutor : ISemanticCheckExecutor
    {
        readonly ISemanticCheckService m_SemanticCheckService;

        /// <summary>
        /// Initializes a new instance of the <see cref="SemanticCheckExecutor"/> class.
        /// </summary>
        /// <param name="semanticCheckService">The semantic check service.</param>
        public SemanticCheckExecutor(ISemanticCheckService semanticCheckService)
        {
            m_SemanticCheckService = semanticCheckService;
        }

        /// <summary>
        /// Executes the semantic check.
        /// </summary>
        /// <param name="fProgram">The f program to be checked.</param>
        /// <param name="treeEnumeration">The tree enumeration.</param>
        /// <param name="feedbackEntries">the checked entry outcome</param>
        /// <returns>true if no severe errors found otherwise <code>false</code></returns>
        public bool Execute(IFProgram fProgram, ITreeEnumeration treeEnumeration,
            out IEnumerable<IFeedbackEntry> feedbackEntries)
        {
            // The result may be a lazily evaluated sequence; both this check and HasWarnings
            // enumerate it again, so the service decides whether it runs the check more than once.
            feedbackEntries = m_SemanticCheckService.Check(fProgram, treeEnumeration);

            // Only error and fatal entries fail the check; warnings and other classes still count
            // as success. An empty result returns true.
            return feedbackEntries.All(t => (t.ErrorType != MessageClass.error && t.ErrorType != MessageClass.fatal));
        }

        /// <summary>
        /// Independent of Execute's result: a run can succeed and still report warnings here.
        /// </summary>
        public bool HasWarnings(IEnumerable<IFeedbackEntry> entries)
        {
            return entries.Any(t => t.ErrorType == MessageClass.warning);
        }
    }
}
