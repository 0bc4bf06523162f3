namespace Siemens.Welrator.HwConfiguration.Basics.SmartConfigAccess
{
    public interface IDeviceItem
    {
    }
}
