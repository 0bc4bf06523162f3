namespace Siemens.Welrator.HwConfiguration.Basics.LinkNavigator
{
    /// <summary>Runs a named navigation from a source object; false when the navigation is not served.</summary>
    public interface INavigation
    {
        bool Run(string methodName, NavigationMode mode, Siemens.Automation.ObjectFrame.ICoreObject source, out Siemens.Automation.ObjectFrame.ICoreObjectCollection coreObjects);
    }
}
