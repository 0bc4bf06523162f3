namespace Siemens.Welrator.HwConfiguration.Basics.SystemData
{
    public interface ICacheObjectSerializer
    {
    }
}
