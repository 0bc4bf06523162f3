namespace Siemens.Welrator.HwConfiguration.Basics.Conversion
{
    public interface IRequestCollector
    {
    }
}
