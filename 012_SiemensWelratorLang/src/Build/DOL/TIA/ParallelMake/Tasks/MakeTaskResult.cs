/*
 * Result of a make task: success and a request to abort.
 */
namespace Siemens.Welrator.Lang.Build.DOL.TIA.ParallelMake.Tasks
{
  internal struct MakeTaskResult
  {
    public bool Success { get; set; }
    public bool AbortMake { get; set; }
  }
}
