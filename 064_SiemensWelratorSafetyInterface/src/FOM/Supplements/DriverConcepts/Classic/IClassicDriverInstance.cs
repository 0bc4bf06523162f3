namespace Siemens.Welrator.Safety.Interface.FOM.Supplements.DriverConcepts.Classic
{
    // The driver instance of a classic module: its instance data block and the module it drives (ClassicDriverInstance
    // gives HasModule, Module and Block), as IDriverCoverInstance is for the cover concept.
    public interface IClassicDriverInstance : IDriverConceptInstance<IClassicModule>
    {
    }
}
