namespace Siemens.Welrator.HwConfiguration.Basics.LinkNavigator
{
    /// <summary>Names of the link navigator's functions (in its namespace <see cref="LinkNavigator.LinkNavigatorNamespace"/>).</summary>
    public static class LinkNavigatorConstants
    {
        public const string GetTargetsExt = "GetTargetsExt";
    }
}
