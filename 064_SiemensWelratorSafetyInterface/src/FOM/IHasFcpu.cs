namespace Siemens.Welrator.Safety.Interface.FOM
{
    /// <summary>
    /// A common interface if a failsafe object type has a <see cref="IFCpu"/>.
    /// </summary>
    public interface IHasFcpu
    {
        /// <summary>
        /// Contains the <see cref="IFCpu"/> of the object
        /// </summary>
        IFCpu FCpu { get; }
    }
}
