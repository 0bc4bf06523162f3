namespace Siemens.Welrator.Safety.Interface.KnowHow.ModuleAddressMapping
{
    public class FailsafeAddress
    {
    }
}
