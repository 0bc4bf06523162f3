using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.HwConfiguration.Basics.Basics;

namespace Siemens.Welrator.HwConfiguration.Basics.LinkNavigator
{
    /// <summary>Finds the objects related to a core object through a named navigation method of a named navigator.</summary>
    public interface ILinkNavigator
    {
        IHwcnCoreObjectCollection GetObjects(ICoreObject source, string navigator, string method);
    }
}
