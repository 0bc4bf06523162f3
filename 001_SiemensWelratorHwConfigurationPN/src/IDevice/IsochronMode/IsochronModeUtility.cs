/*
 * Reads and writes isochronous-mode flags for an interface submodule and the virtual submodules
 * beneath it: PnIsochron on the interface and ClockSyncMode on each virtual submodule.
 * GetVirtualSubmodules finds the virtual submodules by following the VirtualSlave link and then
 * the DeviceItems link twice. Every non-private helper ignores a null argument. With the feature
 * flag on, each ClockSyncMode write is mirrored onto the opposite virtual submodule that
 * IDeviceUtility returns.
 */
using Siemens.Automation.DomainModel;
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.Model;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.IDevice.IsochronMode;

internal static class IsochronModeUtility
{
	/// <summary>
	/// Several of these names are also written as literals in AcfPnSwitchIFModeIsochron, so
	/// changing a value here does not change them there.
	/// </summary>
	internal static class Constants
	{
		public const string GenericMethodIsConnectedName = "IsConnected";

		public const string PnIsochronousMode = "PnIsochronousMode";

		public const string AcfPnModeDeviceIFIsochronName = "AcfPnModeDeviceIFIsochron";

		public const string AcfIsochronIDeviceExtension = "AcfIsochronIDeviceExtension";

		public const string IsochronIDeviceGrid = "Hwcn_PNFunctions_IsochronIDeviceAddressMapDialogData.xml";

		public const string IsochronIDeviceGridDetails = "IsochronIDeviceGridDetails";

		public const string IsochronIDeviceCommandTarget = "Siemens.Simatic.HwConfiguration.PNFunctions.IDevice.IsochronMode.Grid.IsochronIDeviceCommandTarget";

		public const string IsochronMode = "IsochronMode";
	}

	/// <summary>
	/// Returns null when the submodule is null or any link level is missing or empty; only the
	/// first item of the first two levels is followed, so further virtual slaves or device items
	/// are not visited.
	/// </summary>
	internal static IConfigObjectCollection GetVirtualSubmodules(IConfigBase interfaceSubmodule)
	{
		if (interfaceSubmodule != null)
		{
			IConfigObjectCollection objectCollection = interfaceSubmodule.LinkAccess.GetObjectCollection((int)DeviceItemBaseData.VirtualSlave);
			if (objectCollection != null && objectCollection.Count > 0)
			{
				IConfigObjectCollection objectCollection2 = objectCollection[0].LinkAccess.GetObjectCollection((int)HWObjectData.DeviceItems);
				if (objectCollection2 != null && objectCollection2.Count > 0)
				{
					return objectCollection2[0].LinkAccess.GetObjectCollection((int)HWObjectData.DeviceItems);
				}
			}
		}
		return null;
	}

	internal static bool IsInterfaceSubmoduleIsochronModeEnabled(IConfigBase interfaceSubmodule)
	{
		// A null submodule counts as disabled.
		return interfaceSubmodule != null && GetInterfaceSubmoduleIsochronMode(interfaceSubmodule);
	}

	internal static bool IsVirtualSubmoduleIsochronModeEnabled(IConfigObject virtualSubmodule)
	{
		return virtualSubmodule != null && GetVirtualSubmoduleIsochronMode(virtualSubmodule);
	}

	/// <summary>
	/// Null is ignored here and in the three methods below.
	/// </summary>
	internal static void EnableInterfaceSubmoduleIsochronMode(IConfigObject interfaceSubmodule)
	{
		if (interfaceSubmodule != null)
		{
			SetInterfaceSubmoduleIsochronMode(interfaceSubmodule, isEnabled: true);
		}
	}

	internal static void DisableInterfaceSubmoduleIsochronMode(IConfigBase interfaceSubmodule)
	{
		if (interfaceSubmodule != null)
		{
			SetInterfaceSubmoduleIsochronMode(interfaceSubmodule, isEnabled: false);
		}
	}

	internal static void EnableVirtualSubmoduleIsochronMode(IConfigObject virtualSubmodule)
	{
		if (virtualSubmodule != null)
		{
			SetVirtualSubmoduleIsochronMode(virtualSubmodule, isEnabled: true);
		}
	}

	internal static void DisableVirtualSubmoduleIsochronMode(IConfigObject virtualSubmodule)
	{
		if (virtualSubmodule != null)
		{
			SetVirtualSubmoduleIsochronMode(virtualSubmodule, isEnabled: false);
		}
	}

	/// <summary>
	/// Clears ClockSyncMode first, then sets base 1 and both minimum times to 0; with these values
	/// CalculatePnIsoTiMin yields 1 times 0 = 0.
	/// </summary>
	internal static void ResetIsochronModeAttributesOnVirtualSubmodule(IConfigObject virtualSubmodule)
	{
		if (virtualSubmodule != null)
		{
			SetVirtualSubmoduleIsochronMode(virtualSubmodule, isEnabled: false);
			virtualSubmodule.AttributeAccess.SetAnyAttribute("PnIsoT_IO_BASE", 1u);
			virtualSubmodule.AttributeAccess.SetAnyAttribute("PnIsoT_IO_InputMin", 0u);
			virtualSubmodule.AttributeAccess.SetAnyAttribute("PnIsoT_IO_OutputMin", 0u);
		}
	}

	/// <summary>
	/// Only sets ClockSyncMode to true; the timing attributes that the reset writes keep their
	/// values.
	/// </summary>
	internal static void SetIsochronModeAttributesToVirtualSubmodules(IConfigObject interfaceSubmodule)
	{
		if (interfaceSubmodule == null)
		{
			return;
		}
		IConfigObjectCollection virtualSubmodules = GetVirtualSubmodules(interfaceSubmodule);
		if (virtualSubmodules != null)
		{
			foreach (IConfigObject item in virtualSubmodules)
			{
				SetVirtualSubmoduleIsochronMode(item, isEnabled: true);
			}
		}
	}

	/// <summary>
	/// Returns silently when no virtual submodules are found.
	/// </summary>
	internal static void ResetIsochronModeAttributesOnVirtualSubmodules(IConfigBase interfaceSubmodule)
	{
		if (interfaceSubmodule == null)
		{
			return;
		}
		IConfigObjectCollection virtualSubmodules = GetVirtualSubmodules(interfaceSubmodule);
		if (virtualSubmodules == null)
		{
			return;
		}
		foreach (IConfigObject item in virtualSubmodules)
		{
			ResetIsochronModeAttributesOnVirtualSubmodule(item);
		}
	}

	private static bool GetInterfaceSubmoduleIsochronMode(IConfigBase interfaceSubmodule)
	{
		// A missing attribute reads as false.
		return interfaceSubmodule.AttributeAccess.GetAnyAttribute<bool>("PnIsochron", new AttributeAccessCode(), false);
	}

	private static void SetInterfaceSubmoduleIsochronMode(IConfigBase interfaceSubmodule, bool isEnabled)
	{
		interfaceSubmodule.AttributeAccess.SetAnyAttribute("PnIsochron", isEnabled);
	}

	private static bool GetVirtualSubmoduleIsochronMode(IConfigObject virtualSubmodule)
	{
		return virtualSubmodule.AttributeAccess.GetAnyAttribute<bool>("ClockSyncMode", new AttributeAccessCode(), false);
	}

	private static void SetVirtualSubmoduleIsochronMode(IConfigObject virtualSubmodule, bool isEnabled)
	{
		virtualSubmodule.AttributeAccess.SetAnyAttribute("ClockSyncMode", isEnabled);
		// The mirror write runs only with the feature flag on and is skipped when there is no
		// opposite submodule.
		if (Siemens.Automation.Features.FeatureSet.Current.IsEnabled("Hwcn-PnFunctions-IsochronIdevice-For-Tigerlake-Controllers"))
		{
			IConfigBase oppositeVirtualSubmodule = IDeviceUtility.GetOppositeVirtualSubmodule(virtualSubmodule.ConfigObject);
			oppositeVirtualSubmodule?.AttributeAccess.SetAnyAttribute("ClockSyncMode", isEnabled);
		}
	}
}
