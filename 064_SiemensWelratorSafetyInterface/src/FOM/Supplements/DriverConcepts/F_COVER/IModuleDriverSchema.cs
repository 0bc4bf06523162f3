namespace Siemens.Welrator.Safety.Interface.FOM.Supplements.DriverConcepts.F_COVER
{
    public interface IModuleDriverSchema
    {
    }
}
