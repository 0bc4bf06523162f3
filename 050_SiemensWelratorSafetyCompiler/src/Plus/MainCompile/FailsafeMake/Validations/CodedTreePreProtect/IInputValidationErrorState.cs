/*
 * Collects ParameterInstructionData errors one at a time through AddError, returns them through
 * GetErrors and offers HasErrors as a summary flag.
 */
using Siemens.Welrator.Safety.Compiler.Interfaces.Trees.Coded;
using System.Collections.Generic;


namespace Siemens.Welrator.Safety.Compiler.Plus.MainCompile.FailsafeMake.Validations.CodedTreePreProtect {
  internal interface IInputValidationErrorState {
    IEnumerable<ParameterInstructionData> GetErrors();
    bool HasErrors { get; }
    void AddError(ParameterInstructionData error);
  }
}
