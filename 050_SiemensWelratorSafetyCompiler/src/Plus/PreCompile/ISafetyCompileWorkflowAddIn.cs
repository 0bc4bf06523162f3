/*
 * Workflow add-in entry point registered under a DlcServiceId string; one void call hands it the F
 * CPU, the compile feedback and the failsafe development settings.
 */
using Siemens.Automation.Basics;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.Feedback;
using System.Diagnostics.CodeAnalysis;

namespace Siemens.Welrator.Safety.Compiler.Plus.PreCompile {
  [DlcServiceId("Siemens.Welrator.Safety.Compiler.Plus.PreCompile.SafetyCompileWorkflowAddIn")]
  internal interface ISafetyCompileWorkflowAddIn {
    void InvokeAddIn(Interface.FOM.IFCpu fCpu, ICompileFeedback compileFeedback, Interface.IFailsafeDevSetting failsafeDevSettings);
  }
}
