/*
 * Strategy priorities: PreTask has the value 1 and MainTask has the value 100.
 */
namespace Siemens.Welrator.Safety.FPlugin.Library.Strategies
{
    internal enum CodedProtectionTaskPriority
    {
        PreTask = 1,
        MainTask = 100
    }
}
