namespace Siemens.Welrator.HwConfiguration.Basics.Utilities
{
    /// <summary>The views a location navigator opens an object in.</summary>
    public static class NavigationTarget
    {
        /// <summary>The network view.</summary>
        public const string LogicalNet = "LogicalNet";
    }
}
