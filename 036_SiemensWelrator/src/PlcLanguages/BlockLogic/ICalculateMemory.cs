namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
    using System;

    /// <summary>
    /// Interface for block objects, that can calculate their memory usage
    /// </summary>
    public interface ICalculateMemory
    {
        /// <summary>
        /// Calculates the memory usage in bytes of the referenced FB instance db
        /// </summary>
        Int64 CalculateWorkMemoryLength();

        /// <summary>
        /// Calculates the load memory usage in bytes of the referenced FB instance db
        /// </summary>
        Int64 CalculateLoadMemoryLength();
    }
}
