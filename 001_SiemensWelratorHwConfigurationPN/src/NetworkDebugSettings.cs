/*
 * Reads network settings stored under "Hwcn/NetworkSettings" paths for the project that a given
 * core object belongs to. Each public accessor passes its own path constant and a default to
 * GetSettingValue. GetSettingValue follows the core object's context to an IDlc, then its working
 * context's DlcManager, then the loaded HwcnBasicsFacade and its SettingsServiceV11. If any link
 * is missing, or the setting does not exist, it returns the default. SetSettingValue follows the
 * same chain to write a value, but it throws instead of falling back.
 */
using Siemens.Automation.CommonServices.SettingsService;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Meta;
using Siemens.Welrator.HwConfiguration.Basics.Basics;

namespace Siemens.Welrator.HwConfiguration.PNFunctions
{
	public static class NetworkDebugSettings
	{
		/// <summary>
		/// Setting paths used as keys in the settings service; each one is read by exactly one
		/// accessor below.
		/// </summary>
		private const string s_SettingCytatoSlcDiagnostics = "Hwcn/NetworkSettings/CytatoSLCDiagnostics";		
		private const string s_SettingUsePnPlanner = "Hwcn/NetworkSettings/UsePnPlanner";		
		private const string s_SettingIRTflexEnabled ="Hwcn/NetworkSettings/EnableIRTflex";
		private const string s_SettingSyncFrameInRed = "Hwcn/NetworkSettings/IrtPlusSettings/SyncFrameInRed";				
		private const string s_SettingRedShift = "Hwcn/NetworkSettings/IrtPlusSettings/RedShift";
		private const string s_SettingAlignDfpSubframes = "Hwcn/NetworkSettings/IrtPlusSettings/AlignDfpSubframes";
		private const string s_SettingDfpSubframeBeginNumPaddingBytes = "Hwcn/NetworkSettings/IrtPlusSettings/DfpSubframeBeginNumPaddingBytes";
		private const string s_SettingActivateFragmentationForPnipStep1 = "Hwcn/NetworkSettings/IrtPlusSettings/ActivateFragmentationForPnipStep1";
		private const string s_SettingEnableTimeSyncOverPTCP = "Hwcn/NetworkSettings/EnableTimeSyncOverPTCP";
		private const string s_SettingEnableMrtDiagnostics = "Hwcn/NetworkSettings/EnableMrtDiagnostics";
		private const string s_SettingEnableReportingSystemForASOM = "Hwcn/NetworkSettings/EnableReportingSystemForASOM";
		private const string s_SettingActivateIODeviceManager = "Hwcn/NetworkSettings/ActivateIODeviceManager";
		private const string s_SettingDisableConsistencyCheckS2WatchdogFactor = "Hwcn/NetworkSettings/DisableS2WatchdogFactorConsistencyCheck";
		private const string s_SettingEnableIPlessCommunication = "Hwcn/NetworkSettings/EnableIPlessCommunication";
		private const string s_SettingAddVlanTagForRTC3 = "Hwcn/NetworkSettings/IrtPlusSettings/AddVLANTagForRTC3";

		public static bool IsSyncFrameInRed(ICoreObject coreObject)
		{
			return GetSettingValue(coreObject, s_SettingSyncFrameInRed, false);
		}
		
		public static bool IsIRTflexEnabled(ICoreObject coreObject)
		{
			return GetSettingValue(coreObject, s_SettingIRTflexEnabled, false);
		}

		public static bool IsRedShiftActive(ICoreObject configObject)
		{
			return GetSettingValue(configObject, s_SettingRedShift, false);
		}

		public static bool IsMrtDiagnosticsEnabled(ICoreObject configObject)
		{
			return GetSettingValue(configObject, s_SettingEnableMrtDiagnostics, false);
		}

		public static bool IsTimeSyncOverPTCPEnabled(ICoreObject configObject)
		{
			return GetSettingValue(configObject, s_SettingEnableTimeSyncOverPTCP, false);
		}

		public static bool IsS2WatchdogfactorConsistencyCheckDisabled(ICoreObject configObject)
		{
			return GetSettingValue(configObject, s_SettingDisableConsistencyCheckS2WatchdogFactor, false);
		}

		public static bool IsIPlessCommunicationEnabled(ICoreObject configObject)
		{
			return GetSettingValue(configObject, s_SettingEnableIPlessCommunication, false);
		}

		public static bool HasDfpSubframeAlignment(ICoreObject configObject)
		{
			return GetSettingValue(configObject, s_SettingAlignDfpSubframes, false);
		}

		/// <summary>
		/// This is the only integer setting; it returns 0 padding bytes whenever the setting cannot
		/// be reached or is absent.
		/// </summary>
		public static int GetDfpSfBeginNumPaddingBytes(ICoreObject configObject)
		{
			return GetSettingValue(configObject, s_SettingDfpSubframeBeginNumPaddingBytes, 0);
		}

		public static bool IsCytatoSlcDiagnosticsEnabled(ICoreObject configobject)
		{
			return GetSettingValue(configobject, s_SettingCytatoSlcDiagnostics, false);
		}

		public static bool IsPnPlannerEnabled(ICoreObject configobject)
		{
			return GetSettingValue(configobject, s_SettingUsePnPlanner, false);
		}

		public static bool IsFragmentationForPnipStep1Active (ICoreObject coreObject)
		{
			return GetSettingValue (coreObject, s_SettingActivateFragmentationForPnipStep1, false);
		}

		public static bool IsReportingSystemEnabled(ICoreObject coreObject)
		{
			return GetSettingValue(coreObject, s_SettingEnableReportingSystemForASOM, false);
		}

		public static bool IsIODeviceManagerEnabled(ICoreObject coreObject)
		{
			return GetSettingValue(coreObject, s_SettingActivateIODeviceManager, false);
		}

		public static bool IsVLANTagEnabledForRTC3(ICoreObject coreObject)
		{
			return GetSettingValue(coreObject, s_SettingAddVlanTagForRTC3, false);
		}

		/// <summary>
		/// The type T is inferred from the default argument, so the boolean accessors read a bool
		/// and the padding-byte accessor reads an int. A null object, a missing service link or an
		/// absent setting all give the default, so callers never see an exception from the lookup
		/// chain itself.
		/// </summary>
		private static T GetSettingValue<T>(ICoreObject coreObject, string settingPath, T defaultValue)
		{
			if (coreObject == null)
			{
				return defaultValue;
			}

			// Only a context that implements IDlc exposes the working context whose DlcManager can
			// load the facade.
			var idlc = coreObject.Context as Automation.Basics.IDlc;
			if (idlc == null || idlc.WorkingContext == null)
			{
				return defaultValue;
			}

			// The facade is loaded by its fully qualified name; a failed load or a failed cast
			// both end up as null here.
			var hwcnBasicsFacade =
				idlc.WorkingContext.DlcManager.Load("Siemens.Welrator.HwConfiguration.Basics.Basics.HwcnBasicsFacade") as
					IHwcnBasicsFacade;
			if (hwcnBasicsFacade == null)
			{
				return defaultValue;
			}

			var svc = hwcnBasicsFacade.SettingsServiceV11 as ISettingsService;
			if (svc == null)
			{
				return defaultValue;
			}

			// Existence is checked first so that a setting not present in the store yields the
			// caller's default.
			if (!svc.SettingExists(settingPath))
			{
				return defaultValue;
			}

			return svc.GetValue<T>(settingPath);
		}

		/// <summary>
		/// Mirrors the read chain step by step, but each broken link raises an exception naming the
		/// failing step. Unlike the reader, it does not check SettingExists before writing.
		/// </summary>
		private static void SetSettingValue<T>(ICoreObject coreObject, string settingPath, T value)
		{
			if (coreObject == null)
			{
				throw new System.ArgumentNullException("coreObject");
			}

			var idlc = coreObject.Context as Automation.Basics.IDlc;
			if (idlc == null || idlc.WorkingContext == null)
			{
				throw new System.InvalidOperationException("CoreObject context not an IDlc or workingcontext is null");
			}

			var hwcnBasicsFacade =
				idlc.WorkingContext.DlcManager.Load("Siemens.Welrator.HwConfiguration.Basics.Basics.HwcnBasicsFacade") as
					IHwcnBasicsFacade;
			if (hwcnBasicsFacade == null)
			{
				throw new System.InvalidOperationException("Cannot load DLC: HwcnBasicsFacade interface");
			}				

			var svc = hwcnBasicsFacade.SettingsServiceV11 as ISettingsService;
			if (svc == null)
			{
				throw new System.InvalidOperationException("V11 is null");
			}
            
			svc.SetValue(settingPath, value);			
		}
	}
}
