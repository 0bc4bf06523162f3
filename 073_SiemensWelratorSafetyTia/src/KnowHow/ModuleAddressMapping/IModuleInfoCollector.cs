namespace Siemens.Welrator.Safety.Tia.KnowHow.ModuleAddressMapping
{
    public interface IModuleInfoCollector
    {
    }
}
