/*
 * Orders tasks from First at 0 to Last at 100, leaving gaps between levels.
 */
namespace Siemens.Welrator.Lang.Build.DOL.TIA.ParallelMake.Tasks
{
    internal enum TaskPriority
    {
        First = 0,
        Early = 10,
        Normal = 50,
        Late = 90,
        Last = 100
    }
}
