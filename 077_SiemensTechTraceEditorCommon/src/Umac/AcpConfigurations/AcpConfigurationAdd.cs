/*
 * Static description of the access-control Add operation. The root object and the operation name
 * are combined into one AcpOperationInfo, and AcpSupport maps every command ID listed here to that
 * info. Creating or pasting trace configurations and records is therefore checked as an Add.
 */
using Siemens.Automation.CommonServices.AccessControl;
using Siemens.Automation.Umac.BL.AccessControl.Authorization;
using Siemens.Automation.Umac.BL.AccessControl.Authorization.AccessControlProvider;

namespace Siemens.TechTrace.Editor.Common.Umac.AcpConfigurations
{
  internal static class AcpConfigurationAdd
  {
    public static AcpRootObject RootObject { get; } = new AcpRootObject("Siemens.TechTrace.Trace.CoreObject");

    public static AcpOperation Operation { get; } = new AcpOperation("Add");

    public static AcpOperationInfo AcpOperationInfo { get; } = new AcpOperationInfo(RootObject, Operation);

    /// <summary>
    /// Each ID must be unique across all configuration classes, since AcpSupport adds them to one
    /// dictionary and a repeated ID throws while that singleton is built.
    /// </summary>
    public static string[] CommandIds { get; } = new[] { "TechTrace.CreateNewConfigurationObject",
                                                        "TechTrace.CreateNewLttConfigurationObject",
                                                        "TechTrace.DistributedTrace.CreateAndOpen",
                                                        "TechTrace.LttDistributedTrace.CreateAndOpen",
                                                        "TechTrace.CreateRecord",
                                                        "TechTrace.CreateCombinedRecord",
                                                        "TechTrace.CreateNewCombinedRecordObject",
                                                        "TechTrace.CommonPaste",
                                                        "TechTrace.PasteLttRecord",
                                                        "TechTrace.CreateNewLttCombinedRecordObject",
                                                        "TechTrace.CreateLttCombinedRecord",
                                                        "TechTrace.CreateLttConfiguration"};
  }
}
