namespace Siemens.Welrator.HwConfiguration.Basics.Utilities.NavigationUtilitiesFacade
{
    public interface IODeviceConnectorUtility
    {
    }
}
