/*
 * Tells conversion of a failsafe CPU apart from any other CPU.
 */
namespace Siemens.Welrator.Safety.Convert.ConvertTasks.Factory
{
    internal enum ConvertScope
    {
        FCpu,
        OtherCpu
    }
}
