using Siemens.Welrator.PlcLanguages.BlockLogic;

namespace Siemens.Welrator.Lang.Build.DOL.TIA.ParallelMake.Tasks;

/// <summary>
/// Interface for single IECPL object original make tasks.
/// </summary>
internal interface IIecplObjectBasedMakeTask
{
    int Priority { get; }

    /// <summary>
    /// Runs the task for a single object and reports the outcome as a make task result.
    /// </summary>
    MakeTaskResult Execute(IIECPLObject iecplObject, IMakeContext context);
}
