using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.HwConfiguration.BusinessLogic.Constants.AttributeValues;
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.Basics.Utilities;
using Siemens.Welrator.HwConfiguration.PNFunctions.RSI;
using Siemens.Automation.Features;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.PNInterface.PNIO.RSI
{
  /// <summary>
  /// Decides whether the reset protocol (RSI) and communication without IP apply to an interface
  /// submodule or to a controller–device pair.
  /// </summary>
  public class RsiIplessCommunicationDlc : IRsiIplessCommunication
  {
    /// <summary>
    /// Returns the list of enabled service protocols (and with them the supported state of the RSI protocol of the given interface submodule).
    /// </summary>
    /// <param name="interfaceSubmodule">Node where the enabled service protocols should be retrieved from.</param>
    public List<PnIoSupportedServiceProtocols> GetEnabledServiceProtocols(ICoreObject interfaceSubmodule)
    {
      if (interfaceSubmodule == null)
      {
        return new List<PnIoSupportedServiceProtocols>();
      }

      List<PnIoSupportedServiceProtocols> result = GetPossibleServiceProtocols(interfaceSubmodule);

      // On a controller, RSI is only offered when PnIoUseRsiProtocol is true. A missing attribute
      // defaults to true, so the protocol stays in the list.
      if ((result.Contains(PnIoSupportedServiceProtocols.Rsi)) && interfaceSubmodule.IsControllerInterfaceSubmodule() && !UseRsiProtocol(interfaceSubmodule))
      {
        result.Remove(PnIoSupportedServiceProtocols.Rsi);
      }

      return result;
    }

    /// <summary>
    /// Returns the list of possible service protocols of the given node.
    /// </summary>
    /// <param name="interfaceSubmodule">Node where the possible service protocols should be retrieved from.</param>
    public List<PnIoSupportedServiceProtocols> GetPossibleServiceProtocols(ICoreObject interfaceSubmodule)
    {
      // Throws if interfaceSubmodule is null, unlike the IConfigObject overload, which returns an
      // empty list.
      return GetPossibleServiceProtocols(interfaceSubmodule.GetConfigObject());
    }
    
    /// <summary>
    /// Returns the list of possible service protocols of the given node.
    /// </summary>
    /// <param name="interfaceSubmodule">Node where the possible service protocols should be retrieved from.</param>
    public List<PnIoSupportedServiceProtocols> GetPossibleServiceProtocols(IConfigBase interfaceSubmodule)
    {
      List<PnIoSupportedServiceProtocols> possibleProtocols = new List<PnIoSupportedServiceProtocols>();

      if (interfaceSubmodule == null)
      {
        return possibleProtocols;
      }

      AttributeAccessCode attributeCode = new AttributeAccessCode();
      ICompositeAttribute enabledServiceProtocolsAttribute = interfaceSubmodule.AttributeAccess
        .GetAnyAttribute<ICompositeAttribute>(@"Xdd:PnIoSupportedServiceProtocols/Enumerated", attributeCode, null);

      // With the feature switch off or the attribute unreadable, the list is exactly [None], so
      // callers never see Rsi.
      if (!attributeCode.IsOkay || !FeatureSet.Current.IsEnabled("Hwcn-PnFunctions-RSI"))
      {
        possibleProtocols.Add(PnIoSupportedServiceProtocols.None);
      }
      else
      {
        // Each child value must be the exact name of an enum member, or Enum.Parse throws.
        possibleProtocols.AddRange(enabledServiceProtocolsAttribute.Children.Select(child => (PnIoSupportedServiceProtocols)Enum.Parse(typeof(PnIoSupportedServiceProtocols), child.Value)));
        
        // Keeps the result from being empty: an attribute with no children also yields [None].
        if (possibleProtocols.Count == 0)
        {
          possibleProtocols.Add(PnIoSupportedServiceProtocols.None);
        }
      }

      return possibleProtocols;
    }

    /// <summary>
    /// Returns if the IP-less communication is active according to the given interface submodules.
    /// </summary>
    /// <param name="controllerInterfaceSubmodule">Interface submodule of the controller.</param>
    /// <param name="deviceInterfaceSubmodule">Interface submodule of the device.</param>
    public bool IsIplessCommunicationActive(ICoreObject controllerInterfaceSubmodule, ICoreObject deviceInterfaceSubmodule)
    {
      if (controllerInterfaceSubmodule == null || deviceInterfaceSubmodule == null)
      {
        return false;
      }

      // Only check whether IP-less communication is supported if the RSI protocol is active
      if (!NetworkDebugSettings.IsIPlessCommunicationEnabled(controllerInterfaceSubmodule) ||
          !IsRsiProtocolEnabled(controllerInterfaceSubmodule, deviceInterfaceSubmodule))
      {
        return false;
      }

      AttributeAccessCode attributeCode = new AttributeAccessCode();
      bool deviceIplessCommSupported = deviceInterfaceSubmodule.GetConfigObject().AttributeAccess.GetAnyAttribute<bool>("PnIoIPlessCommSupported", attributeCode, false);

      // A missing device attribute counts as not supported, even though its default is false.
      return attributeCode.IsOkay && deviceIplessCommSupported;
    }

    /// <summary>
    /// Returns if RSI is active according to the given interface submodules.
    /// </summary>
    /// <param name="controllerInterfaceSubmodule">Interface submodule of the controller.</param>
    /// <param name="deviceInterfaceSubmodule">Interface submodule of the device.</param>
    public bool IsRsiActive(ICoreObject controllerInterfaceSubmodule, ICoreObject deviceInterfaceSubmodule)
    {
      bool isRsiProtocolEnabled = IsRsiProtocolEnabled(controllerInterfaceSubmodule, deviceInterfaceSubmodule);

      if (isRsiProtocolEnabled)
      {
        // Throws if deviceInterfaceSubmodule is null, because this method has no null check of its
        // own. A missing device node gives false.
        ICoreObject node = deviceInterfaceSubmodule.GetConfigObject().GetNode(NodeType.Device)?.ConfigObject.CoreObject;

        return GetIgnoreIpSettings(node);
      }

      return false;
    }

    /// <summary>
    /// Returns if the RSI protocol is enabled in the interface modules node.
    /// </summary>
    /// <param name="controllerInterfaceSubmodule">Interface submodule of the controller.</param>
    /// <param name="deviceInterfaceSubmodule">Interface submodule of the device.</param>
    public bool IsRsiContainedInEnabledProtocols(ICoreObject controllerInterfaceSubmodule, ICoreObject deviceInterfaceSubmodule)
    {
      return IsRsiContainedInEnabledProtocols(controllerInterfaceSubmodule) && IsRsiContainedInEnabledProtocols(deviceInterfaceSubmodule);
    }

    /// <summary>
    /// Returns if the RSI protocol is enabled (either by release or enabled attribute in the nodes) according to the given interface submodules.
    /// </summary>
    /// <param name="controllerInterfaceSubmodule">Interface submodule of the controller</param>
    /// <param name="deviceInterfaceSubmodule">Interface submodule of the device.</param>
    public bool IsRsiProtocolEnabled(ICoreObject controllerInterfaceSubmodule, ICoreObject deviceInterfaceSubmodule)
    {
      if (controllerInterfaceSubmodule == null || deviceInterfaceSubmodule == null)
      {
        return false;
      }
      
      // Requires RSI to be enabled on both sides and a matching startup-mode condition.
      return IsRsiContainedInEnabledProtocols(controllerInterfaceSubmodule, deviceInterfaceSubmodule) &&
             IsAdvancedStartupModeSupportedInConfiguration(controllerInterfaceSubmodule, deviceInterfaceSubmodule);
    }

    /// <summary>
    /// Returns if the attribute PnIoUseRsiProtocol of the nodes is supported.
    /// </summary>
    /// <param name="interfaceSubmodule">Interface submodule the PnIoUseRsiProtocol attribute should be checked for.</param>
    public bool IsUseRsiProtocolSupported(ICoreObject interfaceSubmodule)
    {
      return IsUseRsiProtocolSupported(interfaceSubmodule.GetConfigObject());
    }

    /// <summary>
    /// Returns if the attribute PnIoUseRsiProtocol of the nodes is supported.
    /// </summary>
    /// <param name="interfaceSubmodule">Interface submodule the PnIoUseRsiProtocol attribute should be checked for.</param>
    public bool IsUseRsiProtocolSupported(IConfigBase interfaceSubmodule)
    {
      if (interfaceSubmodule == null)
      {
        return false;
      }

      AttributeAccessCode attributeCode = new AttributeAccessCode();
      // Only whether the attribute exists matters here; its value is ignored.
      interfaceSubmodule.AttributeAccess.GetAnyAttribute<bool>("PnIoUseRsiProtocol", attributeCode, true);

      return attributeCode.IsOkay;
    }
    
    /// <summary>
    /// Returns whether the RSI protocol or IP-less communication is enabled in the given node.
    /// </summary>
    /// <param name="node">Node settings of RSI or IP-less should be retrieved from.</param>
    public bool GetIgnoreIpSettings(ICoreObject node)
    {
      if (node == null)
      {
        return false;
      }

      IConfigBase nodeConfigObject = node.GetConfigObject();
      bool startCommunicationWithoutIpSupported = nodeConfigObject.AttributeAccess.GetAnyAttribute<bool>("PnIoStartCommunicationWithoutIP", new AttributeAccessCode(), false);

      // Both conditions are needed: the IP suite must come from another path and starting without
      // IP must be set. Unreadable attributes fall back to 0 and false.
      return nodeConfigObject.AttributeAccess.GetAnyAttribute<int>("NodeIPConfiguration", new AttributeAccessCode(), 0) == (int)NodeIPConfiguration.IPSuiteViaOtherPath && 
             startCommunicationWithoutIpSupported;
    }

    /// <summary>
    /// Sets whether the RSI protocol and IP-less communication should be supported in the given node.
    /// </summary>
    /// <param name="node">The node which RSI protocol should be enabled.</param>
    public void SetIgnoreIpSettings(ICoreObject node)
    {
      if (node == null)
      {
        return;
      }

      IConfigBase nodeConfigObject = node.GetConfigObject();

      // Called while NodeIPConfiguration is still at its old value, so PnIoIpSuiteViaOtherPath is
      // only changed if the node already used the other-path setting.
      ChangeCommunicationWithoutIP(node, true);
      nodeConfigObject.AttributeAccess.SetAnyAttribute("NodeIPConfiguration", (int)NodeIPConfiguration.IPSuiteViaOtherPath);
    }

    /// <summary>
    /// Returns if the RSI protocol is enabled given interface submodule.
    /// </summary>
    /// <param name="interfaceSubmodule">Interface submodule of the controller or device.</param>
    public bool IsRsiContainedInEnabledProtocols(ICoreObject interfaceSubmodule)
    {
      if (interfaceSubmodule == null)
      {
        return false;
      }

      List<PnIoSupportedServiceProtocols> enabledProtocols = GetEnabledServiceProtocols(interfaceSubmodule);

      return enabledProtocols.Contains(PnIoSupportedServiceProtocols.Rsi);
    }

    /// <summary>
    /// Changes the communication to 'if IP is not ok', by writing all attributes.
    /// </summary>
    /// <param name="node">Node where the attributes should be changed.</param>
    /// <param name="value">Value to set to (true/false)</param>
    public void ChangeCommunicationWithoutIP(ICoreObject node, bool value)
    {
      if (node == null)
      {
        return;
      }

      IConfigBase configObject = node.GetConfigObject();

      AttributeAccessCode code = configObject.AttributeAccess.SetAnyAttribute("PnIoStartCommunicationWithoutIP", value);

      // The dependent attributes are written only when the primary attribute could be set, so a
      // node without it is left unchanged.
      if (code.IsOkay)
      {
        configObject.AttributeAccess.SetAnyAttribute("NodeIPProtocolUsed", !value);
        if (configObject.AttributeAccess.GetAnyAttribute<int>("NodeIPConfiguration", new AttributeAccessCode(), 0) == (int)NodeIPConfiguration.IPSuiteViaOtherPath)
        {
          configObject.AttributeAccess.SetAnyAttribute("PnIoIpSuiteViaOtherPath", !value);
        }
      }
    }

    private bool IsAdvancedStartupModeSupportedInConfiguration(ICoreObject controllerInterfaceSubmodule,
      ICoreObject deviceInterfaceSubmodule)
    {
      if (controllerInterfaceSubmodule == null || deviceInterfaceSubmodule == null)
      {
        return false;
      }

      // RSI-Active, if IRT is configured synchronously on both sides
      if (!IsIrtConfigured(controllerInterfaceSubmodule) || !IsIrtConfigured(deviceInterfaceSubmodule))
      {
        return IsPnIoArAdvancedStartupModeSupported(controllerInterfaceSubmodule) &&
               IsPnIoArAdvancedStartupModeSupported(deviceInterfaceSubmodule);
      }

      IAcfSyncDomain acfSyncDomain = GetAcfSyncDomain(controllerInterfaceSubmodule);

      if (acfSyncDomain == null)
      {
        return false;
      }

      // Refreshes the sync domain before reading IsAdvancedStartupModeActive, so the flag reflects
      // the current configuration.
      acfSyncDomain.ExecuteCytatoAndSlcSequence(@"", 31);

      return acfSyncDomain.IsAdvancedStartupModeActive;
    }

    private IAcfSyncDomain GetAcfSyncDomain(ICoreObject interfaceSubmodule)
    {
      var relatedSync = interfaceSubmodule.GetConfigObject().GetSyncDomainOfInterface();
      if (relatedSync == null)
      {
        return null;
      }

      IAcfSyncDomain acfSyncDomain = relatedSync.AcfManager.GetAcfByName(@"AcfSyncDomain") as IAcfSyncDomain;

      return acfSyncDomain;
    }

    private static bool IsIrtConfigured(ICoreObject interfaceSubmodule)
    {
      if (interfaceSubmodule == null)
      {
        return false;
      }

      ICoreObject syncRelevant = NavigationUtilities.GetSyncronizationRelevantConnector(interfaceSubmodule);

      if (syncRelevant == null)
      {
        return false;
      }

      object isSynchronous = syncRelevant.GetAttribute("Siemens.Welrator.HwConfiguration.Model.IPersistentExpandoData", "PnIrtSyncRole");

      if (isSynchronous == null)
      {
        return false;
      }

      // Any nonzero sync role counts as synchronous.
      return Convert.ToByte(isSynchronous, CultureInfo.InvariantCulture) != 0;
    }

    private static bool IsPnIoArAdvancedStartupModeSupported(ICoreObject interfaceSubmodule)
    {
      if(interfaceSubmodule == null)
      {
        return false;
      }

      AttributeAccessCode attributeCode = new AttributeAccessCode();
      int startupMode = interfaceSubmodule.GetConfigObject().AttributeAccess.GetAnyAttribute<int>(@"PnIoArStartupMode", attributeCode, 0);

      // Only startup mode 1 counts, and an unreadable attribute also gives false.
      return attributeCode.IsOkay && startupMode.Equals(1);
    }

    private static bool UseRsiProtocol(ICoreObject interfaceSubmodule)
    {
      return interfaceSubmodule.GetConfigObject().AttributeAccess.GetAnyAttribute<bool>("PnIoUseRsiProtocol", new AttributeAccessCode(), true);
    }
  }
}
