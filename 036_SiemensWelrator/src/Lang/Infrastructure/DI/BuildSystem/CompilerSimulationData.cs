namespace Siemens.Welrator.Lang.Infrastructure.DI.BuildSystem
{
    using System;

    /// <summary>
    /// How a simulated (dummy) entity compiler behaves: the simulation mode and, in the automated legacy based mode,
    /// how long compiling the entity takes.
    /// </summary>
    public class CompilerSimulationData
    {
        public CompilerSimulationMode Mode { get; set; }

        public TimeSpan SimulationTime { get; set; }
    }
}
