namespace Siemens.Welrator.HwConfiguration.Basics.Utilities.Isochron
{
    public class IsoIoSystemBuilder
    {
    }
}
