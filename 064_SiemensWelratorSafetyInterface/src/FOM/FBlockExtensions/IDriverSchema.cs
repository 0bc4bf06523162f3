using Siemens.Welrator.Safety.Interface.FOM.Supplements.DriverConcepts;

namespace Siemens.Welrator.Safety.Interface.FOM.FBlockExtensions
{
    /// <summary>
    /// Represents a driver schema of io cover for F-program.
    /// </summary>
    public interface IDriverSchema : ICoverSchema, IFIoBlock
    {
        /// <summary>
        /// Accesses the driver depending concept specific implementation of IDriverConcept.
        /// </summary>
        T GetDriverConceptSchema<T>() where T : class, IDriverConceptSchema;
    }
}
