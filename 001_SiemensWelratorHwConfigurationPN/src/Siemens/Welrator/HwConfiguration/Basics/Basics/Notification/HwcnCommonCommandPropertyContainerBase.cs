namespace Siemens.Welrator.HwConfiguration.Basics.Basics.Notification
{
    public abstract class HwcnCommonCommandPropertyContainerBase
    {
    }
}
