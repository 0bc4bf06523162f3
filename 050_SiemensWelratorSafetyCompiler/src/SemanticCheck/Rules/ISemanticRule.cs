/*
 * A rule reads an ISemanticContext and returns its feedback entries as a list.
 */
using Siemens.Welrator.Safety.Interface.Feedback;
using System.Collections.Generic;


namespace Siemens.Welrator.Safety.Compiler.SemanticCheck.Rules {
  internal interface ISemanticRule {
    List<IFeedbackEntry> Check(ISemanticContext context);
  }
}
