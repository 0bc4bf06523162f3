namespace Siemens.Welrator.Safety.Interface.FOM
{
    /// <summary>
    /// A common interface if a failsafe object type has a <see cref="IUnspecificCpu"/>.
    /// </summary>
    public interface IHasUnspecificCpu
    {
        /// <summary>
        /// Contains the <see cref="IUnspecificCpu"/>
        /// </summary>
        IUnspecificCpu Cpu { get; }
    }
}
