namespace Siemens.Welrator.HwConfiguration.Isochron
{
    public interface IIsoIOSystem
    {
    }
}
