/*
 * Answers security class questions about an interface submodule. It finds the controller the
 * submodule belongs to and the head of that controller's interface, then asks the attribute
 * utility about the head. Two methods return state codes 1 or 2, and two return plain support
 * flags. Each method throws on a null submodule and falls back to 1 or false when no controller is
 * found.
 */
using System;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.Basics.Utilities;
using Siemens.Welrator.HwConfiguration.PNFunctions.IDevice.Attributes;
using Siemens.Welrator.HwConfiguration.PNFunctions.IDevice.Navigation;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.IDevice.PnSecurityClass
{
	internal class IDeviceSecurityClassHelper : IIDeviceSecurityClassHelper
	{
		private readonly IIDeviceAttributeUtility m_IDeviceAttributeUtility;

		private readonly IIDeviceNavigation m_IDeviceNavigation;

		public IDeviceSecurityClassHelper(IIDeviceAttributeUtility iDeviceAttributeUtility, IIDeviceNavigation iDeviceNavigation)
		{
			m_IDeviceAttributeUtility = (iDeviceAttributeUtility ?? throw new ArgumentNullException("iDeviceAttributeUtility"));
			m_IDeviceNavigation = (iDeviceNavigation ?? throw new ArgumentNullException("iDeviceNavigation"));
		}

		public int GetDcpReadOnlyState(ICoreObject interfaceSubmodule)
		{
			if (interfaceSubmodule == null)
			{
				throw new ArgumentNullException("interfaceSubmodule");
			}
			// Returns 2 only for an IO device whose controller head supports security class 1,
			// unless the head also supports sync and DCP sync settings are active on the
			// submodule; every other case gives 1.
			if (m_IDeviceAttributeUtility.IsIODeviceOperatingMode(interfaceSubmodule))
			{
				ICoreObject controllerHead = GetControllerHead(interfaceSubmodule);
				if (controllerHead != null)
				{
					if (m_IDeviceAttributeUtility.IsSecurityClass1SyncSupported(controllerHead) && m_IDeviceAttributeUtility.IsDCPSynchronizeSettingsActive(interfaceSubmodule))
					{
						return 1;
					}
					if (m_IDeviceAttributeUtility.IsSecurityClass1Supported(controllerHead))
					{
						return 2;
					}
				}
			}
			return 1;
		}

		public int GetSynchronizeDcpState(ICoreObject interfaceSubmodule)
		{
			if (interfaceSubmodule == null)
			{
				throw new ArgumentNullException("interfaceSubmodule");
			}
			// Example: an IO device whose controller head supports class 1 sync gives 2; any other
			// operating mode, or no controller, gives 1.
			if (m_IDeviceAttributeUtility.IsIODeviceOperatingMode(interfaceSubmodule))
			{
				ICoreObject controllerHead = GetControllerHead(interfaceSubmodule);
				if (controllerHead != null && m_IDeviceAttributeUtility.IsSecurityClass1SyncSupported(controllerHead))
				{
					return 2;
				}
			}
			return 1;
		}

		public bool IsSecurityClass1SupportedByController(ICoreObject interfaceSubmodule)
		{
			if (interfaceSubmodule == null)
			{
				throw new ArgumentNullException("interfaceSubmodule");
			}
			// Unlike the state methods, this checks no operating mode.
			ICoreObject controllerHead = GetControllerHead(interfaceSubmodule);
			if (controllerHead != null)
			{
				return m_IDeviceAttributeUtility.IsSecurityClass1Supported(controllerHead);
			}
			return false;
		}

		public bool IsSecurityClass1SyncSupportedByController(ICoreObject interfaceSubmodule)
		{
			if (interfaceSubmodule == null)
			{
				throw new ArgumentNullException("interfaceSubmodule");
			}
			ICoreObject controllerHead = GetControllerHead(interfaceSubmodule);
			if (controllerHead != null)
			{
				return m_IDeviceAttributeUtility.IsSecurityClass1SyncSupported(controllerHead);
			}
			return false;
		}

		/// <summary>
		/// Returns null when the submodule has no controller, and each caller then falls back to 1
		/// or false.
		/// </summary>
		private ICoreObject GetControllerHead(ICoreObject interfaceSubmodule)
		{
			IConfigBase configObject = interfaceSubmodule.GetConfigObject();
			// The controller is looked up through the submodule's basics facade.
			ICoreObject controllerOfDevice = interfaceSubmodule.GetControllerOfDevice(configObject.HwcnBasicsFacade);
			if (controllerOfDevice != null)
			{
				return m_IDeviceNavigation.GetHeadOfInterface(controllerOfDevice);
			}
			return null;
		}
	}
}
