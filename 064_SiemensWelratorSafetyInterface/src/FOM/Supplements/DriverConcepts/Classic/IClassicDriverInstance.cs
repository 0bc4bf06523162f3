namespace Siemens.Welrator.Safety.Interface.FOM.Supplements.DriverConcepts.Classic
{
    public interface IClassicDriverInstance
    {
    }
}
