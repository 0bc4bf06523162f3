/*
 * Describes the Delete operation on the online trace root object, which AcpSupport assigns to the
 * Application.Delete command; the other configurations use the plain core object name instead.
 */
using Siemens.Automation.CommonServices.AccessControl;
using Siemens.Automation.Umac.BL.AccessControl.Authorization;
using Siemens.Automation.Umac.BL.AccessControl.Authorization.AccessControlProvider;

namespace Siemens.TechTrace.Editor.Common.Umac.AcpConfigurations
{
  internal class AcpConfigurationDelete
  {
    public static AcpRootObject RootObject { get; } = new AcpRootObject("Siemens.TechTrace.Trace.CoreObject.Online");

    public static AcpOperation Operation { get; } = new AcpOperation("Delete");

    public static AcpOperationInfo AcpOperationInfo { get; } = new AcpOperationInfo(RootObject, Operation);

    public static string[] CommandIds { get; } = new[] { "Application.Delete" };
  }
}
