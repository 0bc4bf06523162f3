/*
 * Declares a contract for running semantic checks over an F program and its tree enumeration. The
 * bool result reports the outcome, and the produced feedback entries come back through an out
 * parameter.
 */
using Siemens.Welrator.Safety.Interface.Feedback;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.TreeBuilder;
using System.Collections.Generic;

namespace Siemens.Welrator.Safety.Compiler.Plus.MainCompile.Additionals
{
    internal interface ISemanticCheckExecutor
    {
        bool Execute(IFProgram fProgram, ITreeEnumeration treeEnumeration, out IEnumerable<IFeedbackEntry> feedbackEntries);
        /// <summary>
        /// Takes any sequence of entries, such as the one Execute hands out, and answers separately
        /// from Execute's bool result.
        /// </summary>
        bool HasWarnings(IEnumerable<IFeedbackEntry> entries);
    }
}
