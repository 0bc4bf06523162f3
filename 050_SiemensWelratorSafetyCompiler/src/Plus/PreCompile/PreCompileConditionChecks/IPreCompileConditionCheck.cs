/*
 * A check over an F CPU that reports its outcome as a CompileReturnValue.
 */
using Siemens.Automation.DomainServices;
using Siemens.Welrator.Safety.Interface.FOM;
using System.Diagnostics.CodeAnalysis;

namespace Siemens.Welrator.Safety.Compiler.Plus.PreCompile.PreCompileConditionChecks {
  internal interface IPreCompileConditionCheck {
    CompileReturnValue Check(IFCpu fCpu);
  }
}
