namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.DPPA
{
    /// <summary>
    /// The kinds of object the DP/PA master names: the link navigator (the namespace of its navigation functions)
    /// and the project (the aggregation new hardware objects are created in).
    /// </summary>
    internal static class ObjectTypes
    {
        public const string LinkNavigator = "LinkNavigator";

        public const string Project = "Project";
    }
}
