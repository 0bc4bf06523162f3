namespace Siemens.Welrator.Safety.Interface.FOM.Supplements.DriverConcepts.F_COVER
{
    /// <summary>A hardware entity a cover maps (a channel, a module): a supplement over its fail-safe object, as ICoverModule (an IDriverConceptModule) and CoverChannel (a SupplementBase) are.</summary>
    public interface ICoverHardwareEntity : IFSupplementObject
    {
    }
}
