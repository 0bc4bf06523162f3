namespace Siemens.Welrator.Safety.Interface.FOM.Supplements.DriverConcepts.F_COVER
{
    /// <summary>
    /// A cover driver schema whose instances are bound to whole cover modules.
    /// </summary>
    public interface IModuleDriverSchema : IDriverConceptSchema<ICoverModule>
    {
    }
}
