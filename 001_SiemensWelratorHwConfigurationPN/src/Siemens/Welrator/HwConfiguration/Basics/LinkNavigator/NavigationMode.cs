/*
 * The two modes that INavigation.Run takes for a named navigation.
 */
namespace Siemens.Welrator.HwConfiguration.Basics.LinkNavigator
{
        public enum NavigationMode
    {
        BackwardConsistencySearchOnly,
        LinksOut
    }
}
