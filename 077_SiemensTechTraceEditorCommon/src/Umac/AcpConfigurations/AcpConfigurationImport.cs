/*
 * Pairs the Import operation on the trace core object with the import commands for configurations,
 * records and combined records, giving one AcpOperationInfo that AcpSupport maps each listed
 * command ID to.
 */
using Siemens.Automation.CommonServices.AccessControl;
using Siemens.Automation.Umac.BL.AccessControl.Authorization;
using Siemens.Automation.Umac.BL.AccessControl.Authorization.AccessControlProvider;

namespace Siemens.TechTrace.Editor.Common.Umac.AcpConfigurations
{
  internal static class AcpConfigurationImport
  {
    public static AcpRootObject RootObject { get; } = new AcpRootObject("Siemens.TechTrace.Trace.CoreObject");

    public static AcpOperation Operation { get; } = new AcpOperation("Import");

    /// <summary>
    /// Built from the two properties above; static initializers run in textual order, so both are
    /// already set here.
    /// </summary>
    public static AcpOperationInfo AcpOperationInfo { get; } = new AcpOperationInfo(RootObject, Operation);

    public static string[] CommandIds { get; } =new[] { "TechTrace.ImportTraceConfiguration",
                                                        "TechTrace.ImportTraceRecord",
                                                        "TechTrace.ImportTraceCombinedRecord",
                                                        "TechTrace.ImportLttConfiguration",
                                                        "TechTrace.ImportLttRecord"
    };
  }
}
