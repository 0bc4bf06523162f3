/*
 * Detects and reports changes in RSI and IP-less communication support when an interface submodule
 * is exchanged, and resets a device node's IP settings after such an exchange. The two checking
 * methods ask the resolved IRsiIplessCommunication dlc the same questions about the Target and the
 * TemporaryObject, then log any difference as a warning under one feedback category, naming the
 * temporary object. ProcessExchangeResetIpConfiguration works on its own: it only acts on a device
 * node whose IP suite comes via another path.
 */
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.Basics.Basics.Actions;
using Siemens.Welrator.HwConfiguration.Basics.Utilities;
using Siemens.Welrator.HwConfiguration.BusinessLogic.Constants.AttributeValues;
using Siemens.Welrator.HwConfiguration.PNFunctions.RSI;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.PNInterface.PNIO.RSI
{
  internal static class RsiIplessCommunicationExchangeHelper
  {
    public static void HandleRsiIplessCommunicationSupportExchange(
      IExchangeActionData exchangeActionData, IActionDataExchangeItem currentDataItem)
    {
      // The "was" values come from Target and the "is" values from TemporaryObject.
      IRsiIplessCommunication rsiDlc = currentDataItem.Target.HwcnBasicsFacade.WorkingContext.DlcResolver.Get<IRsiIplessCommunication>();
      bool wasUseRsiSupported = rsiDlc.IsUseRsiProtocolSupported(currentDataItem.Target);
      bool isUseRsiSupported = rsiDlc.IsUseRsiProtocolSupported(currentDataItem.TemporaryObject);

      // No message is logged when support neither appears nor disappears.
      if (wasUseRsiSupported == isUseRsiSupported)
      {
        return;
      }

      string name = currentDataItem.TemporaryObject.GetName();

      if (isUseRsiSupported)
      {
        FeedbackMessage(name, exchangeActionData, "IPLESSCOMMUNICATION_SUPPORT_GAINED");
      }
      else
      {
        // A missing device node yields null, which is not IPSuiteViaOtherPath, so the plain "lost"
        // key is used.
        string messageKey = currentDataItem.Target.GetNode(NodeType.Device)?.GetNodeIPConfiguration() ==
                        NodeIPConfiguration.IPSuiteViaOtherPath
          ? "IPLESSCOMMUNICATION_SUPPORT_LOST_WITH_RESET"
          : "IPLESSCOMMUNICATION_SUPPORT_LOST";

        FeedbackMessage(name, exchangeActionData, messageKey);
      }
    }

    public static void ProcessExchangeResetIpConfiguration(IConfigBase objExchTo)
    {
      IConfigBase node = objExchTo.GetNode(NodeType.Device);

      if (node == null)
      {
        return;
      }

      if (node.GetNodeIPConfiguration() != NodeIPConfiguration.IPSuiteViaOtherPath)
      {
        return;
      }

      // The order matters: with NodeIPConfiguration already 0, ChangeCommunicationWithoutIP below
      // skips its write of PnIoIpSuiteViaOtherPath and only sets PnIoStartCommunicationWithoutIP
      // to false and NodeIPProtocolUsed to true.
      node.AttributeAccess.SetAnyAttribute("NodeIPConfiguration", 0);
      IRsiIplessCommunication rsiDlc = node.HwcnBasicsFacade.WorkingContext.DlcResolver.Get<IRsiIplessCommunication>();

      if (rsiDlc == null)
      {
        throw new System.InvalidOperationException("IRsiIplessCommunication could not be resolved for the given node.");
      }

      rsiDlc.ChangeCommunicationWithoutIP(node.CoreObject, false);
    }

    public static void CheckCentralRsiExchange(IExchangeActionData exchangeActionData, IActionDataExchangeItem currentDataItem)
    {
      IRsiIplessCommunication rsiDlc = currentDataItem.Target.HwcnBasicsFacade.WorkingContext.DlcResolver.Get<IRsiIplessCommunication>();
      bool wasRsiProtocolSupported = rsiDlc.IsUseRsiProtocolSupported(currentDataItem.Target);
      bool isRsiProtocolSupported = rsiDlc.IsUseRsiProtocolSupported(currentDataItem.TemporaryObject);
      // "Shown" means Rsi is among the possible protocols, which also depends on the RSI feature
      // flag; "supported" above only means the PnIoUseRsiProtocol attribute could be read.
      bool wasRsiShown = rsiDlc.GetPossibleServiceProtocols(currentDataItem.Target).Contains(PnIoSupportedServiceProtocols.Rsi);
      bool isRsiShown = rsiDlc.GetPossibleServiceProtocols(currentDataItem.TemporaryObject).Contains(PnIoSupportedServiceProtocols.Rsi);

      SupportLevel wasSupportLevel = GetSupportLevel(wasRsiShown, wasRsiProtocolSupported);
      SupportLevel isSupportLevel = GetSupportLevel(isRsiShown, isRsiProtocolSupported);
      string name = currentDataItem.TemporaryObject.GetName();

      // The branches are tested in order, so each exchange logs at most one message; for example
      // RSI to RSI, or None to None, logs nothing.
      if (wasSupportLevel == SupportLevel.RSIWithToggle && isSupportLevel == SupportLevel.RSI)
      {
        FeedbackMessage(name, exchangeActionData, "OLD_SUPP_RSI_NEW_SUPP_RSI_NO_TOGGLE");
      }
      else if ((wasSupportLevel == SupportLevel.RSI || wasSupportLevel == SupportLevel.RSIWithToggle) && isSupportLevel == SupportLevel.None)
      {
        FeedbackMessage(name, exchangeActionData, "OLD_SUPP_RSI_NEW_NOT_SUPP_RSI");
      }
      else if (wasSupportLevel == SupportLevel.None && isSupportLevel == SupportLevel.RSI)
      {
        FeedbackMessage(name, exchangeActionData, "OLD_NOT_SUPP_RSI_NEW_SUPP_RSI_NO_TOGGLE");
      }
      else if (wasSupportLevel != SupportLevel.RSIWithToggle && isSupportLevel == SupportLevel.RSIWithToggle)
      {
        FeedbackMessage(name, exchangeActionData, "OLD_NOT_SUPP_RSI_NEW_SUPP_RSI");
      }
    }

    private static void FeedbackMessage(string interfaceName, IExchangeActionData exchangeActionData,
      string message)
    {
      exchangeActionData.FeedbackContext.Log("PnFunctionsInterfaceSubmodulesFeedback", message,
        Automation.CommonServices.DisplayStrategy.Warning, new Automation.CommonServices.MessageCellParameters (null, interfaceName, string.Empty));
    }

    /// <summary>
    /// Toggle support counts only when the protocol itself is possible; for example (false, true)
    /// gives None.
    /// </summary>
    private static SupportLevel GetSupportLevel(bool SupportRSIProtocol, bool SupportRSIToggle)
    {
      if (SupportRSIProtocol && SupportRSIToggle)
      {
        return SupportLevel.RSIWithToggle;
      }
      if (SupportRSIProtocol)
      {
        return SupportLevel.RSI;
      }

      return SupportLevel.None;
    }

    /// <summary>Where the node gets its IP suite from (its NodeIPConfiguration attribute; the project, 0, where it has none).</summary>
    private static NodeIPConfiguration GetNodeIPConfiguration(this IConfigBase node)
    {
      return (NodeIPConfiguration)node.AttributeAccess.GetAnyAttribute<int>("NodeIPConfiguration", new AttributeAccessCode(), 0);
    }
  }
}
