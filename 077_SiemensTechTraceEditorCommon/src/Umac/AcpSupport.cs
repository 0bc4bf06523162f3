/*
 * Answers access-control questions for commands. At construction, a single instance builds a
 * lookup from command ID to operation info out of the four configuration classes.
 * GetAcpOperationInfo reads that lookup, and HasCommandUiRestrictions checks the found operations
 * against the working context's IAcpCheck. CheckObject runs a rights check on an object's offline
 * target and shows a feedback dialog when a right is missing.
 */
using System.Collections.Generic;
using System.Linq;
using Siemens.Automation.Basics;
using Siemens.Automation.CommonServices;
using Siemens.Automation.CommonServices.AccessControl;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.Umac.BL.AccessControl.Authorization;
using Siemens.Automation.Umac.BL.AccessControl.Authorization.AccessControlProvider;
using Siemens.TechTrace.Editor.Common._Helper;
using Siemens.TechTrace.Editor.Common._Helper.Dlc;

namespace Siemens.TechTrace.Editor.Common.Umac
{
  /// <summary>
  /// Provides an implementation for the technical access right provider for commands.
  /// </summary>
  internal sealed class AcpSupport : IAcpSupport, AccessControlProvider.IAcpMappingProvider
  {
    public static IAcpSupport Instance { get; } = new AcpSupport();

    private const string s_UmacFeedbackServiceId = "Siemens.Automation.Umac.Impl.BL.AccessControl.Authorization.Acp.AcpAccessInfo";
    private const string s_FeedbackId = "AccessDeniedForCommandTarget";

    /// <summary>
    /// Command ID to operation; filled only in the constructor and only read afterwards.
    /// </summary>
    private readonly IDictionary<string, AcpOperationInfo> m_Operations = new Dictionary<string, AcpOperationInfo>();
    private readonly ICoreObjectHelper m_CoreObjectHelper;

    private AcpSupport()
    {
      m_CoreObjectHelper = CoreObjectHelper.Instance;
      MapCommandIds(TechTrace.Editor.Common.Umac.AcpConfigurations.AcpConfigurationOpen.AcpOperationInfo, TechTrace.Editor.Common.Umac.AcpConfigurations.AcpConfigurationOpen.CommandIds);
      MapCommandIds(TechTrace.Editor.Common.Umac.AcpConfigurations.AcpConfigurationAdd.AcpOperationInfo, TechTrace.Editor.Common.Umac.AcpConfigurations.AcpConfigurationAdd.CommandIds);
      MapCommandIds(TechTrace.Editor.Common.Umac.AcpConfigurations.AcpConfigurationImport.AcpOperationInfo, TechTrace.Editor.Common.Umac.AcpConfigurations.AcpConfigurationImport.CommandIds);
      MapCommandIds(TechTrace.Editor.Common.Umac.AcpConfigurations.AcpConfigurationDelete.AcpOperationInfo, TechTrace.Editor.Common.Umac.AcpConfigurations.AcpConfigurationDelete.CommandIds);
    }

    public IEnumerable<AcpOperationInfo> GetAcpOperationInfo(ICommand command)
    {
      // Unmapped commands yield an empty sequence, never null.
      if (!m_Operations.TryGetValue(command.CommandID, out AcpOperationInfo info))
      {
        return Enumerable.Empty<AcpOperationInfo>();
      }

      IEnumerable<AcpOperationInfo> result = new[] { info };
      return result;
    }

    public bool HasCommandUiRestrictions(ICommand command, IWorkingContext workingContext)
    {
      IEnumerable<AcpOperationInfo> operationInfos = GetAcpOperationInfo(command);

      var acpCheck = workingContext.DlcResolver.Get<IAcpCheck>();

      // Starting at Write, each check result can only raise the right to a numerically larger enum
      // value; with no mapped operation the loop does not run and Write alone decides.
      AccessRight accessRight = AccessRight.Write;
      foreach (AcpOperationInfo operationInfo in operationInfos)
      {
        AcpCheckResult checkResult = acpCheck.CheckOperation(operationInfo);
        accessRight = MergeAccessRights(accessRight, checkResult.AccessRight);
      }

      return IsRestricted(accessRight);
    }

    public bool CheckObject(ICommand command, ICoreObject coreObject, MultiLanguageString functionRightName)
    {
      using (var dlcLoader = new DlcLoader(((IWorkingContextProvider)coreObject).WorkingContext))
      {
        // Access is checked on the offline counterpart of the object, so the working context and
        // rights come from that target rather than from the object passed in.
        ICoreObject target = dlcLoader.LoadDlc<Automation.DomainServices.IOnlineService>(DlcServiceId.OnlineService, false).FindOfflineTarget(coreObject);
        IAccessControlCheckFacade facade = m_CoreObjectHelper.GetWorkingContext(target).DlcResolver.Get<IAccessControlCheckFacade>("Siemens.Automation.Umac.Impl.BL.AccessControl.Authorization.UmacAccessControlCheckFacade");

        try
        {
          facade.CheckAndThrow("Traces");
        }
        catch (AccessControlCheckFailedDueToMissingLoginException)
        {
          // A missing login is not treated as a denial; the command is allowed.
          return true;
        }
        catch (AccessControlCheckFailedDueToMissingRightException)
        {
          var feedback = dlcLoader.LoadDlc<IFeedbackService>("Siemens.Automation.CommonServices.FeedbackService", true);
          var commandDefinition =
            dlcLoader.LoadDlc<ICommandDefinitionProvider>(DlcServiceId.CommandDefinitionProvider, true)
                      .GetCommandDefinition(command.CommandID);
          // Shows a dialog with the command's tooltip, or an empty string when no definition is
          // found, plus the required function right, then disposes the returned object.
          DisposeHelper.CallDispose(BusinessLogicHelper.ShowEditorMessageBox(feedback, s_FeedbackId, commandDefinition?.TooltipText ?? string.Empty, new MessageCellParameters(null, string.Empty, false, functionRightName), s_UmacFeedbackServiceId, DisplayStrategy.Dialog));
          return false;
        }

        return true;
      }
    }

    private void MapCommandIds(AcpOperationInfo operation, IEnumerable<string> commandIds)
    {
      foreach (string commandId in commandIds)
      {
        // Dictionary.Add throws on a duplicate ID, so a command listed in two configurations makes
        // construction of the singleton fail.
        m_Operations.Add(commandId, operation);
      }
    }

    private AccessRight MergeAccessRights(AccessRight access, AccessRight otherAccessRight)
    {
      // Two rights whose integer values are 1 and 3 merge to the one with value 3.
      return (AccessRight)System.Math.Max((int)access, (int)otherAccessRight);
    }

    private bool IsRestricted(AccessRight accessRight)
    {
      // Any right ordered above Read counts as restricted.
      return accessRight > AccessRight.Read;
    }
  }
}
