namespace Siemens.Welrator.HwConfiguration.Basics.Utilities.Isochron
{
    public abstract class AcfPnIsochronBase
    {
    }
}
