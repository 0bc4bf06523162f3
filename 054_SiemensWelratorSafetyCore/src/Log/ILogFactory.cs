namespace Siemens.Welrator.Safety.Core.Log
{
    using Siemens.Welrator.Safety.Interface;
    using Siemens.Welrator.Safety.Interface.FOM;

    /// <summary>
    /// Provides the log factory.
    /// </summary>
    public interface ILogFactory
    {
        /// <summary>
        /// Creates one logger for the given CPU.
        /// </summary>
        ILogger Create(IUnspecificCpu cpu);
    }
}
