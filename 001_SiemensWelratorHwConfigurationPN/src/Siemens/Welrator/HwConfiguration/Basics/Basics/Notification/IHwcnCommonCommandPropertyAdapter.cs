namespace Siemens.Welrator.HwConfiguration.Basics.Basics.Notification
{
    public interface IHwcnCommonCommandPropertyAdapter
    {
    }
}
