/*
 * One validation pass over a whole ICodedTree, with no return value.
 */
using Siemens.Welrator.Safety.Interface.Trees.Coded;

namespace Siemens.Welrator.Safety.Compiler.Plus.MainCompile.FailsafeMake.Validations {
  internal interface ICodedTreeValidation {
    void Validate(ICodedTree codedTree);
  }
}
