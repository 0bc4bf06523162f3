namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
    /// <summary>
    /// Implemented by block compilers
    /// </summary>
    public interface IConsistencyCheckable
    {
        /// <summary>
        /// Called with the mode of the current check; false means the instance could not be
        /// prepared.
        /// </summary>
        bool PrepareInstance(ConsistencyCheckMode consistencyCheckMode);
    }
}
