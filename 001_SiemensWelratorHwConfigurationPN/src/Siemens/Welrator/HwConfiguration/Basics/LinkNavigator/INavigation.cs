namespace Siemens.Welrator.HwConfiguration.Basics.LinkNavigator
{
    public interface INavigation
    {
    }
}
