namespace Siemens.Welrator.HwConfiguration.Basics.Acf
{
    public abstract class AcfFactoryBase
    {
    }
}
