namespace Siemens.Welrator.Lang.ProDiagSv.DOLInternal.Compiler
{
  using Siemens.Automation.DomainServices;
  using System.Collections.Generic;
  using Siemens.Welrator.Lang.Build.DOLInternal.TIA.MakeWorkflow.Logging;
  using Siemens.Welrator.Lang.Make;

  /// <summary>
  /// This interface represents a post compile step for ProDiag
  /// </summary>
  public interface IProDiagTargetPostCompileStep
  {
            /// <summary>
            /// Checks if any of the selected objects has a ProDiag specific object which needs some
            /// action after the compilation of the selected object is done.
            /// </summary>
            /// <param name="selectedObjects">The selected objects.</param>
            /// <param name="targetCoreObject">The target core object.</param>
            /// <param name="messagePathFactory">The message path factory  initialized by the caller with the correct PathKinds.</param> 
    void DoPostCompileActions(
      Siemens.Automation.ObjectFrame.ICoreObject targetCoreObject,
      IList<Siemens.Automation.ObjectFrame.ICoreObject> selectedObjects,
      IMessagePathFactory messagePathFactory);

    /// <summary>
    /// Performs a compile action for the given compile scope. This is invoked by VelvoTroCompiler after
    /// the complete compilation process finished.
    /// </summary>
    /// <param name="targetCoreObject">The compile target.</param>
    /// <param name="scope">The scope of compilation.</param>
    /// <param name="logger">An optional compile logger object.</param>
    void DoActions(Siemens.Automation.ObjectFrame.ICoreObject targetCoreObject, CompileScope scope, ITiaCompileLogger logger);
  }
}
