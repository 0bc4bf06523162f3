/*
 * Runs one semantic check over a context and returns the resulting feedback entries as a mutable
 * list.
 */
using Siemens.Welrator.Safety.Interface.Feedback;
using System.Collections.Generic;
using ISemanticContext = global::Siemens.Welrator.Safety.Compiler.SemanticCheck.ISemanticContext;

namespace Siemens.Welrator.Safety.Compiler.Interfaces.SemanticCheck
{
    internal interface ISemanticChecker
    {
        List<IFeedbackEntry> Check(ISemanticContext context);
    }
}
