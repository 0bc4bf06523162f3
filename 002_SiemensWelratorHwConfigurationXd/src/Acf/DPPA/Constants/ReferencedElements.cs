namespace Siemens.Welrator.HwConfiguration.Constants
{
    /// <summary>
    /// Names of the elements the DP/PA master refers to: the network view it navigates to, and the container
    /// argument of object creation.
    /// </summary>
    internal static class ReferencedElements
    {
        public const string LogicalNet = "LogicalNet";

        public const string Container = "Container";
    }
}
