using Siemens.Automation.ObjectFrame;

namespace Siemens.Welrator.HwConfiguration.Basics.LinkNavigator
{
    /// <summary>Finds the objects related to a core object through a named navigation method of a named navigator.</summary>
    public interface ILinkNavigator
    {
        ICoreObjectCollection GetObjects(ICoreObject source, string navigator, string method);
    }
}
