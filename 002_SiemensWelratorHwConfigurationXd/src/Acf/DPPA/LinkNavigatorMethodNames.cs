namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.DPPA
{
    /// <summary>
    /// The link navigator's functions the DP/PA master calls: the head modules of a device, and the master and sub
    /// systems an object is assigned to.
    /// </summary>
    internal static class LinkNavigatorMethodNames
    {
        public const string GetHeadmodulesLocalExt = "GetHeadmodulesLocalExt";

        public const string GetMasterAndSubsystemsAssignedExt = "GetMasterAndSubsystemsAssignedExt";
    }
}
