namespace Siemens.Welrator.HwConfiguration.Basics.LinkNavigator
{
    /// <summary>The link navigator of the hardware model: callers hand its name to
    /// <see cref="ILinkNavigator.GetObjects"/> together with the navigation method to run.</summary>
    public class LinkNavigator
    {
        /// <summary>The navigator's name, as the navigation calls name it ("LinkNavigator").</summary>
        public const string LinkNavigatorNamespace = "LinkNavigator";
    }
}
