namespace Siemens.Welrator.Safety.Core.Log
{
    using System.Collections.Generic;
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

        /// <summary>
        /// Creates the logger of an F-CPU's conversion log, whose handler writes the given old and new block signatures.
        /// </summary>
        ILogger CreateConvertLogger(IFCpu fCpu, IDictionary<IFCpu, IFunctionalSignaturesBlockData<uint>> oldCalculatedSignaturesStorage, IDictionary<IFCpu, IFunctionalSignaturesBlockData<uint>> newCalculatedSignaturesStorage);
    }
}
