namespace Siemens.Welrator.PlcLanguages.TisServer
{
    /// <summary>
    /// A trace job on the device: records the values of its data addresses between a start and an
    /// end trigger.
    /// </summary>
    public interface ITisTraceJob : ITisJob
    {
    }
}
