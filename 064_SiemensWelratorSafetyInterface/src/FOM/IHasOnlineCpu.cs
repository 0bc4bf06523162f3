namespace Siemens.Welrator.Safety.Interface.FOM
{
    /// <summary>
    /// A common interface if a failsafe object type has a <see cref="IUnspecificOnlineCpu"/>.
    /// </summary>
    public interface IHasOnlineCpu
    {
        /// <summary>
        /// Tries to get the online cpu.
        /// </summary>
        /// <param name="cpu">The cpu.</param>
        /// <returns>True if we got it</returns>
        bool TryGetOnlineCpu(out IUnspecificOnlineCpu cpu);
    }
}
