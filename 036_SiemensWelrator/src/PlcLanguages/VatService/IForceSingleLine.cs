/*
 * Adds or removes single variable-table lines in a force job that is already running; each Can
 * query matches a change call that takes an asynchronous result handler.
 */
namespace Siemens.Welrator.PlcLanguages.VatService
{
  public interface IForceSingleLine
  {
    bool CanForceLineInRunningForceJob(IVarLine varLine);
    bool CanRemoveLineFromRunningForceJob(IVarLine varLine);

    bool ForceLineInRunningForceJob(IVarLine varLine, PLInterface.PLDebug.JobResultHandler jobResultAsync);
    bool RemoveLineFromRunningForceJob(IVarLine varLine, PLInterface.PLDebug.JobResultHandler jobResultAsync);
  }
}
