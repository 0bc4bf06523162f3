/*
 * Maps the generic object-editing command and navigation to a search hit onto the Open operation
 * for the trace core object, so both are authorized as opening a trace object.
 */
using Siemens.Automation.CommonServices.AccessControl;
using Siemens.Automation.Umac.BL.AccessControl.Authorization;
using Siemens.Automation.Umac.BL.AccessControl.Authorization.AccessControlProvider;

namespace Siemens.TechTrace.Editor.Common.Umac.AcpConfigurations
{
  internal static class AcpConfigurationOpen
  {
    public static AcpRootObject RootObject { get; } = new AcpRootObject("Siemens.TechTrace.Trace.CoreObject");

    public static AcpOperation Operation { get; } = new AcpOperation("Open");

    public static AcpOperationInfo AcpOperationInfo { get; } = new AcpOperationInfo(RootObject, Operation);

    public static string[] CommandIds { get; } = new[] { "Application.EditObject",
                                                        "Application.SearchReplace.NavigateToSearchHit", };
  }
}
