/*
 * Error store for input validation that tracks IInterfaceValue entries with their
 * ParameterInstructionData; errors enter either as data or by value, and
 * GetParameterInstructionDatas returns the collected data.
 */
using Siemens.Welrator.Safety.Interface.Trees.Coded;
using Siemens.Welrator.Safety.Compiler.Interfaces.Trees.Coded;
using System.Collections.Generic;


namespace Siemens.Welrator.Safety.Compiler.Plus.MainCompile.FailsafeMake.Validations.CodedTreePreProtect {
  internal interface IInputValidationBlockErrorState {
    void AddError(ParameterInstructionData error);
    void Add(IInterfaceValue value, ParameterInstructionData parameterInstructionData);
    bool Contains(IInterfaceValue value);
    void Remove(IInterfaceValue value);
    void AddError(IInterfaceValue value);
    IEnumerable<ParameterInstructionData> GetParameterInstructionDatas();
  }
}
