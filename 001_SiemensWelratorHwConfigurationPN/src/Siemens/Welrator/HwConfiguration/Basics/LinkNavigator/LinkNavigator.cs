using System.Linq;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.Basics.Utilities;

namespace Siemens.Welrator.HwConfiguration.Basics.LinkNavigator
{
    /// <summary>The link navigator of the hardware model: callers hand its name to
    /// <see cref="ILinkNavigator.GetObjects"/> together with the navigation method to run. It runs the method over the
    /// object model's links (<see cref="NavigationUtilities"/>); a navigator or method it does not serve gives null.</summary>
    public class LinkNavigator : ILinkNavigator
    {
        /// <summary>The navigator's name, as the navigation calls name it ("LinkNavigator").</summary>
        public const string LinkNavigatorNamespace = "LinkNavigator";

        /// <summary>The objects the navigation method finds from the source; null where the navigator or method is not served.</summary>
        public IHwcnCoreObjectCollection GetObjects(ICoreObject source, string navigator, string method)
        {
            if (source == null || navigator != LinkNavigatorNamespace)
            {
                return null;
            }
            switch (method)
            {
                case LinkNavigatorConstants.GetOnlineTarget:
                    // The device item the object's station is reached online through: its CPU, else its head module; none without.
                    ICoreObject target = source.GetCpu() ?? source.GetHeadmodule();
                    return new NavigationUtilities.CoreObjectList(target == null ? Enumerable.Empty<ICoreObject>() : new[] { target });
                default:
                    return null;
            }
        }
    }
}
