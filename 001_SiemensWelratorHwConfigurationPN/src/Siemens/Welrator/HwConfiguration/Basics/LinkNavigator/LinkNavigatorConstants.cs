namespace Siemens.Welrator.HwConfiguration.Basics.LinkNavigator
{
    /// <summary>Names of the link navigator's functions (in its namespace <see cref="LinkNavigator.LinkNavigatorNamespace"/>).</summary>
    public static class LinkNavigatorConstants
    {
        public const string GetTargetsExt = "GetTargetsExt";

        /// <summary>The online target (the device reached online) of an object.</summary>
        public const string GetOnlineTarget = "GetOnlineTarget";

        /// <summary>The controllers (CPUs) an object is assigned to.</summary>
        public const string GetControllerTargetsExt = "GetControllerTargetsExt";
    }
}
