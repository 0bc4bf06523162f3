/*
 * Holds one read-write switch that says whether a refresh cycle is active.
 */
namespace Siemens.Welrator.Safety.Tia.LoadService
{
    internal interface ILoadSettings
    {
        bool RefreshCycleActive { get; set; }
    }
}
