namespace Siemens.Welrator.HwConfiguration.Basics.Basics.Modification
{
    public interface IOpcUaClientInterfaceNotificationService
    {
    }
}
