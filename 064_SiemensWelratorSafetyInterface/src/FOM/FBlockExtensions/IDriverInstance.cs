using Siemens.Welrator.Safety.Interface.FOM.Supplements.DriverConcepts;

namespace Siemens.Welrator.Safety.Interface.FOM.FBlockExtensions
{
    /// <summary>
    /// Represents a driver instance of io handling for F-program.
    /// </summary>
    public interface IDriverInstance : ICoverInstance, IFIoBlock
    {
        /// <summary>
        /// Accesses the driver depending concept specific implementation of IDriverConceptInstance.<br/>
        /// Caller typically will access one of the sublass specific properties.
        /// </summary>
        T GetDriverConceptInstance<T>() where T : class, IDriverConceptInstance;

        /// <summary>
        /// Whether the driver instance was taken over by a migration.
        /// </summary>
        bool IsMigrated { get; set; }
    }
}
