namespace Siemens.Welrator.HwConfiguration.PNFunctions
{
	using System;
	using System.Collections.Generic;
	using Siemens.Automation.DomainModel;
	using Siemens.Automation.ObjectFrame;
	using Siemens.Automation.ObjectFrame.Meta;
	using Siemens.Welrator.HwConfiguration.Basics.Basics;
	using Siemens.Welrator.HwConfiguration.Basics.Basics.Actions;
	using Siemens.Welrator.HwConfiguration.Basics.Meta;
	using Siemens.Welrator.HwConfiguration.Basics.Utilities;
	using Siemens.Welrator.HwConfiguration.Model;
	using DeviceItemData = Siemens.Welrator.HwConfiguration.Model.DeviceItemData;
	using Siemens.Welrator.HwConfiguration.PNFunctions.Common;
	using Siemens.Welrator.HwConfiguration.PNFunctions.DomainManagement;
	using Siemens.Welrator.HwConfiguration.PNFunctions.SysRed.R1;
	using Siemens.Welrator.HwConfiguration.PNFunctions.SysRed.R1.Roles;
	using Siemens.Welrator.HwConfiguration.PNFunctions.SysRed.SwitchedS1;
	using Siemens.Welrator.HwConfiguration.PNFunctions.SysRed.SwitchedS1.Roles;
	using Siemens.Welrator.HwConfiguration.PNFunctions.Tailor.AddressTailoring.UI;
	using Siemens.Welrator.HwConfiguration.BusinessLogic.Constants;
	using Siemens.Welrator.HwConfiguration.BusinessLogic.Constants.AttributeValues;

	internal static class DeviceExchangeHelper
	{
		#region Ios 617719
		/// <summary>
		/// This function indicates whether a feature has been lost because of an exchange action.
		/// </summary>
		/// <param name="currentItem">The exchange item.</param>
		/// <returns>TRUE if the feature is lost, otherwise FALSE.</returns>
		public static bool IsPdevLost(IActionDataExchangeItem currentItem)
		{
			if (currentItem == null)
			{
				throw new ArgumentNullException("currentItem");
			}

			IConfigBase objToBeExchanged = currentItem.Target;
			IConfigBase exchangedObj = currentItem.TemporaryObject;

			AttributeAccessCode attrAccessCode = new AttributeAccessCode();

			uint valueOnRightClicked = objToBeExchanged.AttributeAccess.GetAnyAttribute<uint>(
				"Xdd:PnPdevSupportedModel/DEFAULT_VALUE", attrAccessCode, 0);
			attrAccessCode.Reset();

			uint valueOnExchanged = exchangedObj.AttributeAccess.GetAnyAttribute<uint>(
				"Xdd:PnPdevSupportedModel/DEFAULT_VALUE", attrAccessCode, 0);
			attrAccessCode.Reset();

			// Only a change from supported to unsupported counts. A change from one nonzero model
			// to another is not reported as a loss.
			if (valueOnRightClicked != 0 && valueOnExchanged == 0)
			{
				return true;
			}
			else
			{
				return false;
			}
		}
		#endregion

		#region IOs 621182
		/// <summary>
		/// This function indicates whether MRP will be lost because of an exchange action.
		/// </summary>
		/// <param name="currentItem">The exchange item.</param>
		/// <returns>TRUE if the feature is lost, otherwise FALSE.</returns>
		public static bool IsMrpLost(IActionDataExchangeItem currentItem)
		{
			if (currentItem == null)
			{
				throw new ArgumentNullException("currentItem");
			}

			IConfigBase objToBeExchanged = currentItem.Target;
			IConfigBase exchangedObj = currentItem.TemporaryObject;

			AttributeAccessCode attrAccessCode = new AttributeAccessCode();
			// When the old object has no MRP role configured (0 or missing), MRP cannot be lost.
			if (objToBeExchanged.AttributeAccess.GetAnyAttribute<uint>(PnAttributes.PnMrpRole, attrAccessCode, 0) == 0)
			{
				return false;
			}

			attrAccessCode.Reset();

			return !exchangedObj.AttributeAccess.GetAnyAttribute<bool>(PnAttributes.PnMrpSupported, attrAccessCode, false);
		}

		/// <summary>
		/// This function indicates whether Multiple Mrp manager will be lost because of an exchange action.
		/// </summary>
		/// <param name="currentItem">The exchange item.</param>
		/// <returns>TRUE if the feature is lost, otherwise FALSE.</returns>
		public static bool IsMultipleMrpManagerLost(IActionDataExchangeItem currentItem)
		{
			if (currentItem == null)
			{
				throw new ArgumentNullException("currentItem");
			}
			IConfigBase objToBeExchanged = currentItem.Target;

			bool rightClickedValue = objToBeExchanged.AttributeAccess.GetAnyAttribute<uint>(
				PnAttributes.PnMrpMaxInstances,
				new AttributeAccessCode(),
				0) != 0;

			IConfigBase exchangedObj = currentItem.TemporaryObject;
			bool exchangedToValue = exchangedObj.AttributeAccess.GetAnyAttribute<uint>(
				PnAttributes.PnMrpMaxInstances,
				new AttributeAccessCode(),
				0) != 0;

			// A nonzero PnMrpMaxInstances means MRP manager support. The feature is lost only when
			// that support goes from nonzero to zero.
			return rightClickedValue && !exchangedToValue;
		}
		#endregion

		#region IOS 642223
		/// <summary>
		/// This function indicates whether Isochronous Mode will be lost because of an exchange action.
		/// </summary>
		/// <param name="objToBeExch">The object to be exchanged.</param>
		/// <param name="objExchTo">The temporary object (what is going to become the new object).</param>
		/// <returns>TRUE if the feature is lost, otherwise FALSE.</returns>
		public static bool IsIsochronLost(IConfigBase objToBeExch, IConfigObject objExchTo)
		{
			if (objToBeExch == null)
			{
				throw new ArgumentNullException("objToBeExch");
			}

			if (objExchTo == null)
			{
				throw new ArgumentNullException("objExchTo");
			}

			AttributeAccessCode accessCode = new AttributeAccessCode();
			if (!objToBeExch.AttributeAccess.GetAnyAttribute<bool>(PnAttributes.PnIsochron, accessCode, false))
			{
				return false;
			}

			accessCode.Reset();
			objExchTo.AttributeAccess.GetAnyAttribute<bool>(PnAttributes.PnIsochron, accessCode, false);
			// Isochronous mode counts as lost when the new object has no PnIsochron attribute at
			// all, whatever its value. A present attribute holding false does not count as a loss.
			return !accessCode.IsOkay;
		}
		#endregion

		#region IOs 642889
		/// <summary>
		/// This function indicates whether KeepAlive will be lost because of an exchange action.
		/// </summary>
		/// <param name="currentItem">Item that was exchanged.</param>
		/// <returns>TRUE if the feature is lost, otherwise FALSE.</returns>
		public static bool IsTcpKeepAliveLost(IActionDataExchangeItem currentItem)
		{
			if (currentItem == null)
			{
				throw new ArgumentNullException("currentItem");
			}

			IConfigBase objToBeExchanged = currentItem.Target;
			IConfigBase exchangedObj = currentItem.TemporaryObject;

			// When Source is set, the pair being compared is Source to Target rather than Target
			// to TemporaryObject. Many methods below follow the same rule.
			if (currentItem.Source != null)
			{
				objToBeExchanged = currentItem.Source;
				exchangedObj = currentItem.Target;
			}

			AttributeAccessCode accessCode = new AttributeAccessCode();
			uint tcpKeepAlive = objToBeExchanged.AttributeAccess.GetAnyAttribute<uint>(PnAttributes.PnTcpKeepAlive, accessCode, 0);

			// When the old object has no keep-alive value, there is nothing to lose.
			if (accessCode.IsOkay == false)
			{
				return false;
			}

			accessCode.Reset();
			ICompositeAttribute maxVals = exchangedObj.AttributeAccess.GetAnyAttribute<ICompositeAttribute>(
				"Xdd:PnTcpKeepAlive/MaxValues", accessCode, null);

			// When the new object defines no range limits, any configured keep-alive is treated as
			// lost.
			if (accessCode.IsOkay == false)
			{
				return true;
			}

			accessCode.Reset();
			ICompositeAttribute minVals = exchangedObj.AttributeAccess.GetAnyAttribute<ICompositeAttribute>(
				"Xdd:PnTcpKeepAlive/MinValues", accessCode, null);

			if (accessCode.IsOkay == false)
			{
				return true;
			}

			// The min and max lists must match index for index. When their lengths differ, no
			// range can be checked, and the method reports "not lost".
			if (maxVals.Count != minVals.Count)
			{
				return false;
			}

			bool validoption = false;
			for (int i = 0; i < maxVals.Count && !validoption; i++)
			{
				if ((maxVals[i] != null) && (minVals[i] != null))
				{
					long minVal = 0;
					long maxVal = 0;
					((ITypeAttributeInfo)maxVals[i]).GetValueAsInt64(out maxVal);
					((ITypeAttributeInfo)minVals[i]).GetValueAsInt64(out minVal);
					// Each index pairs one allowed range. For example, a keep-alive of 30 is kept
					// if any pair satisfies min <= 30 <= max. The uint is widened to long for the
					// comparison.
					if (tcpKeepAlive <= maxVal && tcpKeepAlive >= minVal)
					{
						validoption = true;
					}
				}
			}

			return !validoption;
		}
		#endregion

		#region IOs 645680
		/// <summary>
		/// Checks whether the Shared Device feature is lost.
		/// </summary>
		/// <param name="currentItem">Item that contains old and new temporary configuration object.</param>.
		/// <returns>A value indicating whether the shared device feature is lost.</returns>
		public static bool IsSharedDeviceFeatureLost(IActionDataExchangeItem currentItem)
		{
			if (currentItem == null)
			{
				throw new ArgumentNullException("currentItem");
			}

			IConfigBase objToBeExchanged = currentItem.Target;
			IConfigBase exchangedObj = currentItem.TemporaryObject;

			if (currentItem.Source != null)
			{
				objToBeExchanged = currentItem.Source;
				exchangedObj = currentItem.Target;
			}

			AttributeAccessCode accessCode = new AttributeAccessCode();
			bool rightClickedValue = objToBeExchanged.AttributeAccess.GetAnyAttribute<bool>(
				PnAttributes.PnIoSharedDeviceAssignmentSupp, accessCode, false);

			// Older device descriptions may lack PnIoSharedDeviceAssignmentSupp, so the method
			// falls back to PnIoSharedDeviceSupported. The new object is read the same way.
			if (accessCode.IsOkay == false)
			{
				rightClickedValue = objToBeExchanged.AttributeAccess.GetAnyAttribute<bool>(
				PnAttributes.PnIoSharedDeviceSupported, accessCode.GetNew(), false);
			}

			bool exchangedToValue = exchangedObj.AttributeAccess.GetAnyAttribute<bool>(
				PnAttributes.PnIoSharedDeviceAssignmentSupp, accessCode.GetNew(), false);

			if (!accessCode.IsOkay)
			{
				exchangedToValue = exchangedObj.AttributeAccess.GetAnyAttribute<bool>(
				PnAttributes.PnIoSharedDeviceSupported, accessCode.GetNew(), false);
			}

			if (rightClickedValue == true && exchangedToValue == false)
			{
				return true;
			}

			return false;
		}
		#endregion

		#region IOs 718141
		/// <summary>
		/// Checks whether the 'Shared Device Support' feature for I-Devices is lost.
		/// </summary>
		/// <param name="currentItem">Item that contains old and new temporary configuration object.</param>
		/// <returns>A value indicating whether the 'Shared Device Support' for I-Devices is lost.</returns>
		public static bool IsSharedIDeviceFeatureLost(IActionDataExchangeItem currentItem)
		{
			if (currentItem == null)
			{
				throw new ArgumentNullException("currentItem");
			}

			IConfigBase objToBeExchanged;
			IConfigBase exchangedObj;

			if (currentItem.Source == null)
			{
				objToBeExchanged = currentItem.Target;
				exchangedObj = currentItem.TemporaryObject;
			}
			else
			{
				objToBeExchanged = currentItem.Source;
				exchangedObj = currentItem.Target;
			}

			AttributeAccessCode accessCode = new AttributeAccessCode();
			bool rightClickedValue = objToBeExchanged.AttributeAccess.GetAnyAttribute<bool>(
				PnAttributes.PnIoSharedDeviceSupported, accessCode, false);

			bool exchangedToValue = exchangedObj.AttributeAccess.GetAnyAttribute<bool>(
				PnAttributes.PnIoSharedDeviceSupported, accessCode.GetNew(), false);

			return (rightClickedValue == true) && (exchangedToValue == false);
		}
		#endregion

		#region IOs 718142
		/// <summary>
		/// This function indicates whether "Allow alternative settings for devices with IO data"
		/// will be lost because of an exchange action.
		/// </summary>
		/// <param name="currentItem">Item that was exchanged.</param>
		/// <returns>TRUE if the feature is lost, otherwise FALSE.</returns>
		public static bool IsAllowOverwriteFeatureLost(IActionDataExchangeItem currentItem)
		{
			if (currentItem == null)
			{
				throw new ArgumentNullException("currentItem");
			}

			IConfigBase objToBeExchanged;
			IConfigBase exchangedObj;

			if (currentItem.Source == null)
			{
				objToBeExchanged = currentItem.Target;
				exchangedObj = currentItem.TemporaryObject;
			}
			else
			{
				objToBeExchanged = currentItem.Source;
				exchangedObj = currentItem.Target;
			}

			AttributeAccessCode accessCode = new AttributeAccessCode();
			objToBeExchanged.AttributeAccess.GetAnyAttribute<bool>(
				PnAttributes.PnAllowOverwriteNoISupported,
				accessCode,
				false);
			bool rightClickedValue = accessCode.IsOkay;

			exchangedObj.AttributeAccess.GetAnyAttribute<bool>(
				PnAttributes.PnAllowOverwriteNoISupported,
				accessCode.GetNew(),
				false);
			bool exchangedValue = accessCode.IsOkay;

			return (rightClickedValue == true) && (exchangedValue == false);
		}
		#endregion

		#region IOs 624898
		/// <summary>
		/// Function checks whether the 'directed data exchange check' feature is lost due to device exchange.
		/// </summary>
		/// <param name="currentItem">Device exchange item.</param>
		/// <returns>True, if the feature will be lost.</returns>
		public static bool IsDiscardIOxSFeatureLost(IActionDataExchangeItem currentItem)
		{
			if (currentItem == null)
			{
				throw new ArgumentNullException("currentItem");
			}

			IConfigBase objToBeExchanged;
			IConfigBase exchangedObj;

			if (currentItem.Source == null)
			{
				objToBeExchanged = currentItem.Target;
				exchangedObj = currentItem.TemporaryObject;
			}
			else
			{
				objToBeExchanged = currentItem.Source;
				exchangedObj = currentItem.Target;
			}

			AttributeAccessCode accessCode = new AttributeAccessCode();
			bool rightClickedValue = !objToBeExchanged.AttributeAccess.GetAnyAttribute<bool>(
				PnAttributes.PnIoIOXSRequired, accessCode, true);

			accessCode.Reset();

			bool exchangedValue = !exchangedObj.AttributeAccess.GetAnyAttribute<bool>(
				PnAttributes.PnIoIOXSRequired, accessCode, true);

			return (rightClickedValue == true) && (exchangedValue == false);
		}
		#endregion

		#region IOS 642605
		/// <summary>
		/// Checks whether the expert mode is lost.
		/// </summary>
		/// <param name="currentItem">Item that contains old and new temporary configuration object.</param>.
		/// <returns>A value indicating whether the expert mode is lost.</returns>
		public static bool IsExpertModeLost(IActionDataExchangeItem currentItem)
		{
			if (currentItem == null)
			{
				throw new ArgumentNullException("currentItem");
			}

			IConfigBase objToBeExchanged;
			IConfigBase exchangedObj;

			if (currentItem.Source == null)
			{
				objToBeExchanged = currentItem.Target;
				exchangedObj = currentItem.TemporaryObject;
			}
			else
			{
				objToBeExchanged = currentItem.Source;
				exchangedObj = currentItem.Target;
			}

			AttributeAccessCode attrAccessCode = new AttributeAccessCode();

			bool ExpertModeLost = false;
			bool Lost = false;

			// Read current configuration from right clicked object
			PnIrtFragmentationMode fragmentationModeOnRightClicked =
				(PnIrtFragmentationMode)objToBeExchanged.AttributeAccess.GetAnyAttribute<byte>(PnAttributes.PnIrtFragmentationMode, attrAccessCode.GetNew(), (byte)PnIrtFragmentationMode.ClassicMode);
			PnIrtBandwidthLevel bwLevelOnRightClicked =
				(PnIrtBandwidthLevel)objToBeExchanged.AttributeAccess.GetAnyAttribute<byte>(PnAttributes.PnIrtMaxSuppBwLevel, attrAccessCode.GetNew(), (byte)PnIrtBandwidthLevel.Mbit2);

			// Expert mode is in use when fragmentation is not ClassicMode or the bandwidth level
			// is above Mbit2. Missing attributes fall back to ClassicMode and Mbit2, so they count
			// as "not in use".
			if (fragmentationModeOnRightClicked != PnIrtFragmentationMode.ClassicMode || bwLevelOnRightClicked > PnIrtBandwidthLevel.Mbit2)
			{
				Lost = true;
			}

			// Read current configuration from exchanged object
			fragmentationModeOnRightClicked =
				(PnIrtFragmentationMode)exchangedObj.AttributeAccess.GetAnyAttribute<byte>(PnAttributes.PnIrtFragmentationMode, attrAccessCode.GetNew(), (byte)PnIrtFragmentationMode.ClassicMode);
			bwLevelOnRightClicked =
				(PnIrtBandwidthLevel)exchangedObj.AttributeAccess.GetAnyAttribute<byte>(PnAttributes.PnIrtMaxSuppBwLevel, attrAccessCode.GetNew(), (byte)PnIrtBandwidthLevel.Mbit2);

			if (fragmentationModeOnRightClicked != PnIrtFragmentationMode.ClassicMode || bwLevelOnRightClicked > PnIrtBandwidthLevel.Mbit2)
			{
				ExpertModeLost = true;
			}

			// The result is true only when the old object uses expert settings and the new one
			// cannot. The local names are reversed: ExpertModeLost actually means the new object
			// still supports expert mode.
			return Lost && !ExpertModeLost;
		}

		public static bool IsExpertModeLostDevice(IActionDataExchangeItem currentItem)
		{
			if (currentItem == null)
			{
				throw new ArgumentNullException("currentItem");
			}

			IConfigBase objToBeExchanged = currentItem.Target;
			IConfigBase exchangedObj = currentItem.TemporaryObject;

			AttributeAccessCode attrAccessCode = new AttributeAccessCode();

			bool ExpertModeLost = false;
			bool Lost = false;

			// Read current configuration from right clicked object
			if (objToBeExchanged.AttributeAccess.GetAnyAttribute<byte>(PnAttributes.PnIrtFragmentationType, attrAccessCode.GetNew(), (byte)PnIrtPhase2FragmentationType.NoFragmentation) != (byte)PnIrtPhase2FragmentationType.NoFragmentation)
			{
				Lost = true;
			}

			// Read current configuration from exchanged object
			if (exchangedObj.AttributeAccess.GetAnyAttribute<byte>(PnAttributes.PnIrtFragmentationType, attrAccessCode.GetNew(), (byte)PnIrtPhase2FragmentationType.NoFragmentation) != (byte)PnIrtPhase2FragmentationType.NoFragmentation)
			{
				ExpertModeLost = true;
			}


			// This follows the same rule as IsExpertModeLost, except that it is based only on the
			// phase 2 fragmentation type.
			return Lost && !ExpertModeLost;
		}
		#endregion

		#region IOs 666460
		/// <summary>
		/// This function indicates whether Preamble shortening will be lost because of an exchange action.
		/// </summary>
		/// <param name="objToBeExch">The object to be exchanged.</param>
		/// <param name="objExchTo">The temporary object (what is going to become the new object).</param>
		/// <returns>TRUE if the feature is lost, otherwise FALSE.</returns>
		public static bool IsPreambleShorteningLost(IConfigObject objToBeExch, IConfigObject objExchTo)
		{
			if (objToBeExch == null)
			{
				throw new ArgumentNullException("objToBeExch");
			}

			if (objExchTo == null)
			{
				throw new ArgumentNullException("objExchTo");
			}

			AttributeAccessCode accessCode = new AttributeAccessCode();
			bool objToBeExchFeatureEnabled = objToBeExch.AttributeAccess.GetAnyAttribute<bool>(
				PnAttributes.PnIrtShortPreamble100MBitSupported,
				accessCode,
				false)
				&& objToBeExch.AttributeAccess.GetAnyAttribute<bool>(
				PnAttributes.PnIrtGenerateAdjustPreambleLengthV14,
				accessCode.GetNew(),
				false);

			bool objExchToFeatureEnabled = objExchTo.AttributeAccess.GetAnyAttribute<bool>(
				PnAttributes.PnIrtShortPreamble100MBitSupported,
				accessCode.GetNew(),
				false)
				&& objExchTo.AttributeAccess.GetAnyAttribute<bool>(
				PnAttributes.PnIrtGenerateAdjustPreambleLengthV14,
				accessCode.GetNew(),
				false);

			return objToBeExchFeatureEnabled && !objExchToFeatureEnabled;
		}
		#endregion

		#region IOs 666460
		/// <summary>
		/// This function indicates whether Preamble shortening will be lost because of an exchange action.
		/// </summary>
		/// <param name="currentItem">The exchange item.</param>
		/// <returns>TRUE if the feature is lost, otherwise FALSE.</returns>
		public static bool IsPreambleShorteningLostWithBusAdapter(IActionDataExchangeItem currentItem)
		{
			if (currentItem == null)
			{
				throw new ArgumentNullException("currentItem");
			}

			IConfigBase objToBeExchanged;
			IConfigBase exchangedObj;

			if (currentItem.Source == null)
			{
				objToBeExchanged = currentItem.Target;
				exchangedObj = currentItem.TemporaryObject;
			}
			else
			{
				objToBeExchanged = currentItem.Source;
				exchangedObj = currentItem.Target;
			}

			AttributeAccessCode accessCode = new AttributeAccessCode();
			bool objToBeExchFeatureEnabled = objToBeExchanged.AttributeAccess.GetAnyAttribute<bool>(
				PnAttributes.PnIrtGenerateAdjustPreambleLengthV14_port,
				accessCode.GetNew(),
				false);

			bool objExchToFeatureEnabled = exchangedObj.AttributeAccess.GetAnyAttribute<bool>(
				PnAttributes.PnIrtGenerateAdjustPreambleLengthV14_port,
				accessCode.GetNew(),
				false);

			return objToBeExchFeatureEnabled && !objExchToFeatureEnabled;
		}
		#endregion

		#region IOs 657416
		/// <summary>
		/// This function indicates whether the configured submodule is lost because of an exchange action.
		/// </summary>
		/// <param name="currentItem">The exchange item.</param>
		/// <returns>TRUE if the feature is lost, otherwise FALSE.</returns>
		public static bool IsSubmoduleModelSupportLost(IActionDataExchangeItem currentItem)
		{
			if (currentItem == null)
			{
				throw new ArgumentNullException("currentItem");
			}

			IConfigBase objToBeExchanged = currentItem.Target;
			IConfigBase exchangedObj = currentItem.TemporaryObject;

			AttributeAccessCode attrAccessCode = new AttributeAccessCode();

			int valueOnRightClicked = objToBeExchanged.AttributeAccess.GetAnyAttribute<int>(
				"Xdd:PnIoSubmoduleModelSupp/DEFAULT_VALUE", attrAccessCode, 0);
			attrAccessCode.Reset();

			int valueOnExchanged = exchangedObj.AttributeAccess.GetAnyAttribute<int>(
				"Xdd:PnIoSubmoduleModelSupp/DEFAULT_VALUE", attrAccessCode, 0);
			attrAccessCode.Reset();

			if (valueOnRightClicked != 0 && valueOnExchanged == 0)
			{
				return true;
			}
			else
			{
				return false;
			}
		}
		#endregion

		#region IOs 619042
		/// <summary>
		/// indicates whether the PnIoOperatingMode needs to be reset because it has become unsupported.
		/// </summary>
		/// <param name="currentItem">ATAUE for exchange.</param>
		/// <param name="reqInterfaceOperatingMode">the CurrentPnIoOperatingMode of the controaller or the device.</param>
		/// <returns>true - the PnIoOperatingMode should be resetted.</returns>
		public static bool IsCurrentPnIoOperatingModeSupportLost(
			IActionDataExchangeItem currentItem,
			PnIoOperatingMode reqInterfaceOperatingMode)
		{
			if (currentItem == null)
			{
				throw new ArgumentNullException("currentItem");
			}

			// When there is no temporary object, the mode is treated as still supported and
			// nothing is reset.
			bool isSupportedAfterExchange = true;
			AttributeAccessCode attrAccessCode = new AttributeAccessCode();
			if (currentItem.TemporaryObject != null)
			{
				List<PnIoOperatingMode> exchangedObjPnIoOperatingModes = new List<PnIoOperatingMode>();
				ICompositeAttribute operatingModesAttr = currentItem.TemporaryObject.AttributeAccess.GetAnyAttribute<ICompositeAttribute>(
					"Xdd:PnIoOperatingMode/Enumerated",
					attrAccessCode,
					null);

				// When the new object lists no operating modes, the requested mode is treated as
				// unsupported.
				if (attrAccessCode.IsOkay)
				{
					foreach (ICompositeAttribute operatingMode in operatingModesAttr.Children)
					{
						// PnIoOperatingModeComposite is a pnap type, PnIoOperatingMode is a bl enum type. They both have the same literals, invariant culture
						// parsing is ok.
						exchangedObjPnIoOperatingModes.Add((PnIoOperatingMode)Enum.Parse(typeof(PnIoOperatingMode), operatingMode.Value, true));
					}

					// DeviceAndControllerMode also satisfies the controller and supervisor
					// requests. Any other requested mode is left as supported.
					switch (reqInterfaceOperatingMode)
					{
						case PnIoOperatingMode.ControllerMode:
							isSupportedAfterExchange = exchangedObjPnIoOperatingModes.Contains(PnIoOperatingMode.ControllerMode) ||
								exchangedObjPnIoOperatingModes.Contains(PnIoOperatingMode.DeviceAndControllerMode);

							break;
						case PnIoOperatingMode.SupervisorMode:
							isSupportedAfterExchange = exchangedObjPnIoOperatingModes.Contains(PnIoOperatingMode.SupervisorMode) ||
								exchangedObjPnIoOperatingModes.Contains(PnIoOperatingMode.DeviceAndControllerMode);

							break;
						case PnIoOperatingMode.DeviceAndControllerMode:
							isSupportedAfterExchange = exchangedObjPnIoOperatingModes.Contains(PnIoOperatingMode.DeviceAndControllerMode);

							break;
					}
				}
				else
				{
					// An unreadable operating-mode list counts as losing support.
					isSupportedAfterExchange = false;
				}
			}

			return !isSupportedAfterExchange;
		}
		#endregion

		/// <summary>
		/// Checks whether the Multiple Mrp feature is lost.
		/// </summary>
		/// <param name="currentItem">Item that contains old and new temporary configuration object.</param>
		/// <returns>A value indicating whether the Multiple Mrp feature is lost.</returns>
		public static bool IsCurrentMultipleMrpLost(IActionDataExchangeItem currentItem)
		{
			if (currentItem == null)
			{
				throw new ArgumentNullException("currentItem");
			}

			bool valueAfterExchange = false;
			if (currentItem.TemporaryObject == null)
			{
				throw new ArgumentException("ActionDataExchangeItem temporary config object is null!");
			}

			IConfigBase objToBeExchanged = currentItem.Target;
			IConfigObject exchangedObj = (IConfigObject)currentItem.TemporaryObject;

			int valueOnRightClicked = objToBeExchanged.AttributeAccess.GetAnyAttribute<int>(
				PnAttributes.PnMrpMaxInstances, new AttributeAccessCode(), 0);

			int exchangedValue = exchangedObj.AttributeAccess.GetAnyAttribute<int>(
				PnAttributes.PnMrpMaxInstances, new AttributeAccessCode(), 0);

			// Multiple MRP means at least 2 instances. For example, 2 before and 1 after is lost,
			// while 1 before and 0 after is not.
			if (valueOnRightClicked > 1 && exchangedValue < 2)
			{
				valueAfterExchange = true;
			}

			return valueAfterExchange;
		}
		#region PNHC 45.2 New features in engineering
		/// <summary>
		/// Check if the LLDP without Delays attribute ("PnLLDPNoDSupported"). Returns false if it can't be read from source.
		/// </summary>
		/// <param name="currentDataItem">The current exchange item.</param>
		/// <param name="validValue">Is true if the returned boolean value ist valid. If false, no validation should be done.</param>
		/// <returns>true if a dialog should be shown, otherwise false.</returns>
		public static bool IsCurrentLLDPModeInvalid(IActionDataExchangeItem currentDataItem, out bool validValue)
		{
			if (currentDataItem == null)
			{
				throw new ArgumentNullException("currentDataItem");
			}

			// initialize the output variable
			validValue = false;

			IConfigBase source = currentDataItem.Source;
			IConfigBase configObjectOnRightClicked = currentDataItem.Target;
			// Without both Source and Target there is nothing to compare, so nothing is reported.
			if ((source == null) || (configObjectOnRightClicked == null))
			{
				return false;
			}

			// read right clicked value
			bool valueAtSource = source.AttributeAccess.GetAnyAttribute<bool>(
				PnAttributes.PnLLDPNoDSupported,
				new AttributeAccessCode(),
				false);

			// read exchanged value
			bool valueAtTarget = configObjectOnRightClicked.AttributeAccess.GetAnyAttribute<bool>(
				PnAttributes.PnLLDPNoDSupported,
				new AttributeAccessCode(),
				false);

			// Losing LLDP without delays is reported with validValue set to true. Gaining it is
			// also reported, but with validValue left false, so callers must check validValue
			// before validating.
			if (valueAtSource && !valueAtTarget)
			{
				validValue = true;
				return true;
			}

			if (!valueAtSource && valueAtTarget)
			{
				return true;
			}

			return false;
		}

		/// <summary>
		/// This function returns whether any port to port interconnection is configured
		/// between two port submodules of a node.
		/// </summary>
		/// <param name="interfaceSubmodule">PN Interface or PN IO interface submodule.</param>
		/// <returns>True is port to port interconnection exists, otherwise false.</returns>
		public static bool IsPortInterconnected(Basics.Basics.IConfigBase interfaceSubmodule)
		{
			// The method returns on the first port with any port-to-port link.
			foreach (IConfigBase portSubmodule in interfaceSubmodule.GetPortModules())
			{
				using (IConfigLinkCollection linkCollection = portSubmodule.LinkAccess.GetLinkCollection((int)DeviceItemData.PortToPorts))
				{
					if (linkCollection.Count > 0)
					{
						return true;
					}
				}
			}

			return false;
		}
		#endregion

		#region PNHC 42.4 New features in engineering

		/// <summary>
		/// This function sets the default for the attribute PnIoOperatingMode.
		/// </summary>
		/// <param name="currentItem">Tthe current exchange item.</param>
		public static void SetPnIoOperatingModeAttrDefault(IActionDataExchangeItem currentItem)
		{
			if (currentItem == null)
			{
				throw new ArgumentNullException("currentItem");
			}

			if (currentItem.TemporaryObject != null)
			{
				AttributeAccessCode accCode = new AttributeAccessCode();

				// retrieve default of PnIoOperatingMode Attribute.
				uint defaultValue = (uint)currentItem.TemporaryObject.AttributeAccess.GetAnyAttribute<uint>(
					"Xdd:PnIoOperatingMode/DEFAULT_VALUE",
					accCode,
					0);

				// The mode is overwritten only when the new object's description supplies a
				// default. Otherwise the current value stays as it is.
				if (accCode.IsOkay)
				{
					// set the default value for attribute PnIoOperatingMode
					currentItem.TemporaryObject.AttributeAccess.SetAnyAttribute<uint>(
						PnAttributes.PnIoOperatingMode,
						(byte)defaultValue);
				}
			}
		}

		/// <summary>
		/// This function deletes all port to port interconnections.
		/// </summary>
		/// <param name="interfaceSubmodule">PN Interface or PN IO interface submodule.</param>
		public static void DeletePortInterconnection(IConfigObject interfaceSubmodule)
		{
			foreach (IConfigBase portSubmodule in interfaceSubmodule.GetPortModules())
			{
				using (IConfigLinkCollection linkCollection = portSubmodule.LinkAccess.GetLinkCollection((int)DeviceItemData.PortToPorts))
				{
					linkCollection.Clear();
				}
			}
		}
		#endregion

		#region PNHC 42.1 New features in engineering
		/// <summary>
		/// Checks whether the SC F3 I-Device Support feature is lost.
		/// </summary>
		/// <param name="currentItem">Item that contains old and new temporary configuration object.</param>.
		/// <returns>A value indicating whether the SC F3 I-Device Support is lost.</returns>
		public static bool IsSCF3IDeviceSupportLost(IActionDataExchangeItem currentItem)
		{
			if (currentItem == null)
			{
				throw new ArgumentNullException("currentItem");
			}

			IConfigBase objToBeExchanged = currentItem.Target;
			IConfigBase exchangedObj = currentItem.TemporaryObject;
			if (currentItem.Source != null)
			{
				objToBeExchanged = currentItem.Source;
				exchangedObj = currentItem.Target;
			}

			// Only I-Devices can lose SC F3 support, and only when their sync domain has
			// synchronized participants.
			if (AttributeUtilities.IsIDevice(objToBeExchanged.ConfigObject))
			{
				IConfigBase defaultSubnet = NavigationUtilities.GetSyncDomainOfInterface(exchangedObj.ConfigObject);
				if (defaultSubnet == null)
				{
					return false;
				}

				AcfSyncDomain syncDomainAcf = defaultSubnet.AcfManager.GetAcfByName(BusinessLogic.Constants.CoreString.AcfSyncDomain) as AcfSyncDomain;
				if (syncDomainAcf == null)
				{
					return false;
				}

				if (syncDomainAcf.SomeParticipantsSynchronized)
				{
					AttributeAccessCode accessCode = new AttributeAccessCode();
					objToBeExchanged.ConfigObject.AttributeAccess.GetAnyAttribute<ICompositeAttribute>(
						"Xdd:PnIoSuppSCF3IDevice/Enumerated", accessCode, null);

					AttributeAccessCode accessCodeExchanged = new AttributeAccessCode();
					exchangedObj.ConfigObject.AttributeAccess.GetAnyAttribute<ICompositeAttribute>(
						"Xdd:PnIoSuppSCF3IDevice/Enumerated", accessCodeExchanged, null);

					// Feature is lost, if attribute is not available on exchanged device anymore,
					// but it was available on clicked device.
					if (!accessCodeExchanged.IsOkay && accessCode.IsOkay)
					{
						return true;
					}
				}
			}

			return false;
		}
		#endregion

		#region IOS-251875
		/// <summary>
		/// Function to check whether sychronisation is lost because of an exchange action.
		/// </summary>
		/// <param name="currentItem">Contains the new and old config object.</param>
		/// <returns>True if the feature would be lost.</returns>
		public static bool IsSynchronisationLost(IActionDataExchangeItem currentItem)
		{
			if (currentItem == null)
			{
				throw new ArgumentNullException("currentItem");
			}

			IConfigBase objToBeExchanged = currentItem.Target;
			IConfigBase exchangedObj = currentItem.TemporaryObject;
			if (currentItem.Source != null)
			{
				objToBeExchanged = currentItem.Source;
				exchangedObj = currentItem.Target;
			}

			AttributeAccessCode accessCode = new AttributeAccessCode();
			uint prevEnumVal = (uint)objToBeExchanged.AttributeAccess.GetAnyAttribute<uint>("Xdd:PnIrtSupportedSyncProtocols/DEFAULT_VALUE", accessCode.GetNew(), Convert.ToUInt32(PnIrtSupportedSyncProtocol.None));

			uint newEnumVal = (uint)exchangedObj.AttributeAccess.GetAnyAttribute<uint>("Xdd:PnIrtSupportedSyncProtocols/DEFAULT_VALUE", accessCode.GetNew(), Convert.ToUInt32(PnIrtSupportedSyncProtocol.None));

			bool synchronizationLost = false;

			// Get the IoConnectors (interfaces and port1)
			List<ICoreObject> ioConnectors = NavigationUtilities.GetIOConnectors(currentItem.Target.CoreObject);
			if (ioConnectors != null)
			{
				PnIrtSyncRole syncRole = PnIrtSyncRole.NoSynchronizatdranoTor;

				foreach (ICoreObject ioConnector in ioConnectors)
				{
					syncRole = ioConnector.GetAdjustedSyncRole();

					// synchronization is lost if the role is anything besides NoSynchronizatdranoTor and the supported protocols change is from DcId to not DcId
					if ((newEnumVal != (uint)PnIrtSupportedSyncProtocol.DcId) && (prevEnumVal == (uint)PnIrtSupportedSyncProtocol.DcId) && (syncRole != PnIrtSyncRole.NoSynchronizatdranoTor))
					{
						synchronizationLost = true;
						break;
					}
				}
			}

			return synchronizationLost;
		}
		#endregion

		/// <summary>
		/// Checks in the sendclock of a peer controller is still supported by the interface to which the controller should be exchanged to.
		/// </summary>
		/// <param name="currentItem"> Contains the new and old config object.</param>
		/// <returns>True if useable sendclock is still supported.</returns>
		public static bool IsSendclockStillSupported(IActionDataExchangeItem currentItem)
		{
			if (currentItem == null)
			{
				throw new ArgumentNullException("currentItem");
			}

			IConfigObject exchangedObject = (IConfigObject)currentItem.TemporaryObject;
			if (currentItem.Source != null)
			{
				exchangedObject = (IConfigObject)currentItem.Target;
			}

			// Without a configured factor, 32 is assumed.
			long currentSendClockFactor = exchangedObject.AttributeAccess.GetAnyAttribute(PnAttributes.PnIoSendClockFactor, new AttributeAccessCode(), BusinessLogic.Constants.AttributeValues.PnIoSendClockFactor.SendClockFactor32);

			// Only send clock factor 32 is always supported in default.
			List<long> sendClockFactors12 = new List<long>();
			List<long> sendClockFactors3 = new List<long>();

			// When either supported-factor list cannot be read, factor 32 is added as the fallback
			// that is always assumed to be available.
			if (!exchangedObject.GetSupportedSendClockFactors12(out sendClockFactors12) || !exchangedObject.GetSupportedSendClockFactors3(out sendClockFactors3))
			{
				sendClockFactors12.Add(BusinessLogic.Constants.AttributeValues.PnIoSendClockFactor.SendClockFactor32);
			}

			if (sendClockFactors12.Contains(currentSendClockFactor) || sendClockFactors3.Contains(currentSendClockFactor))
			{
				return true;
			}

			return false;
		}

		/// <summary>
		/// Function to check whether the PN IO interface will become redundant
		/// because of ina exchange action.
		/// </summary>
		/// <param name="currentItem">Contains the new and old config object.</param>
		/// <returns>True if the feature would be lost.</returns>
		public static bool IsPNIOInterfaceLost(IActionDataExchangeItem currentItem)
		{
			if (currentItem == null)
			{
				throw new ArgumentNullException("currentItem");
			}

			bool lost = false;
			long iDeviceBit = default(long);

			// only a valid configured interface (means the interface has an operating mode attribute with value != 0) can loose this feature
			if (currentItem.TemporaryObject != null)
			{
				AttributeAccessCode attrAccessCore = new AttributeAccessCode();
				currentItem.TemporaryObject.AttributeAccess.GetAnyAttribute<uint>("Xdd:PnIoOperatingMode/DEFAULT_VALUE", attrAccessCore, 0);

				// get object type of the selected object
				if (currentItem.ConfigObjectType.GetTypeAttributeAsInt64(DeviceItemAttributes.DeviceItemType, out iDeviceBit))
				{
					// feature lost when right clicked object is a device i.e the source and not a PN/PN IO interface
					// if temporary object is a PN IO interface and not configured
					if (((iDeviceBit & (long)DeviceItemType.PnInterface) == 0) || (((iDeviceBit & (long)DeviceItemType.PnInterface) != 0) && !attrAccessCore.IsOkay))
					{
						lost = true;
					}
				}
			}

			return lost;
		}

		/// <summary>
		/// Function deletes all objects (IOSystem CarrierHardware and IOContoller IOD) that should be inserted
		/// on changing by Exchange the PnIo operating mode form device to ControllerMode or to None.
		/// </summary>
		/// <param name="currentItem">Contains the new and old config object.</param>
		public static void DeleteObjectsWhenOperatingModeSupportIsLost(IActionDataExchangeItem currentItem)
		{
			if (currentItem == null)
			{
				throw new ArgumentNullException("currentItem");
			}

			if (currentItem.TemporaryObject != null)
			{
				IConfigBase interfaceSubModule = currentItem.TemporaryObject;

				// call SelfDisconnectIOS before deleting the object
				DisconnectFromIOSystemAndDeleteIODHandler(interfaceSubModule);

				IConfigBase iosCarrier = interfaceSubModule.GetIOControllerIOSystemCarrier();
				if (iosCarrier != null)
				{
					PnObjectUtilities.DeleteObject(iosCarrier);
				}
			}
		}

		#region PNHC 41 New features in engineering
		/// <summary>
		/// Disconnect from IOController and/or IODevice if the feature 'Exchange' is used.
		/// Delete any IODHandler outside IOSystems.
		/// </summary>
		/// <param name="currentItem">The exchangeItem.</param>
		public static void DisconnectFromIOSystemAndDeleteIOC(IActionDataExchangeItem currentItem)
		{
			if (currentItem == null)
			{
				throw new ArgumentNullException("currentItem");
			}

			if (currentItem.Target != null)
			{
				// get the IOController
				IConfigBase interfaceSubModule = currentItem.Target.GetIOController();

				// do an disconnectIOS on the IOController
				IConfigBase newIoSystem = interfaceSubModule.GetIOSystemOfIOController();
				if (newIoSystem != null)
				{
					IMethodData method = currentItem.Target.HwcnBasicsFacade.CreateMethodData();
					method.Name = BusinessLogic.Constants.CoreString.DisconnectFromMastersystem;
					method.Arguments[BusinessLogic.Constants.MethodArgument.Check] = false;
					interfaceSubModule.BaseActions.CallMethod(method);
				}

				// as the ioc was joined to an ioSystem the deletion will delete object in the ioSystem.
				PnObjectUtilities.DeleteObject(interfaceSubModule);
			}
		}
		#endregion

		internal static bool IsAssetManagementSupportLost(IActionDataExchangeItem currentItem)
		{
			if (currentItem == null)
			{
				throw new ArgumentNullException("currentItem");
			}

			IConfigBase objToBeExchanged;
			IConfigBase exchangedObj;

			if (currentItem.Source == null)
			{
				objToBeExchanged = currentItem.Target;
				exchangedObj = currentItem.TemporaryObject;
			}
			else
			{
				objToBeExchanged = currentItem.Source;
				exchangedObj = currentItem.Target;
			}

			AttributeAccessCode accessCode = new AttributeAccessCode();
			bool rightClickedValue = objToBeExchanged.AttributeAccess.GetAnyAttribute<bool>(
				PnAttributes.PnAssetManagementSupported, accessCode, false);

			// The access code is not reset between reads. Only the returned values are used.
			bool exchangedValue = exchangedObj.AttributeAccess.GetAnyAttribute<bool>(
				PnAttributes.PnAssetManagementSupported, accessCode, false);

			return (rightClickedValue == true) && (exchangedValue == false);
		}

		/// <summary>
		/// Disconnect from IODevice if the feature 'Exchange' is used.
		/// Delete any IODHandler outside IOSystems.
		/// </summary>
		/// <param name="currentItem">The exchangeItem.</param>
		public static void DisconnectFromIOSystemAndDeleteIOD(IActionDataExchangeItem currentItem)
		{
			if (currentItem == null)
			{
				throw new ArgumentNullException("currentItem");
			}

			if (currentItem.TemporaryObject != null)
			{
				DisconnectFromIOSystemAndDeleteIODHandler(currentItem.TemporaryObject);
			}
		}

		/// <summary>
		///  Deactivate the shared IO on all IO-Devices which are connected to the controller
		/// </summary>
		/// <param name="currentItem">The exchangeItem.</param>
		/// <param name="IsController">The indication whether to deactivate sharing for all devices
		/// connected to a controller or for an I-Device.</param>
		public static void DisableSharedIoAssignmentOnDevices(IActionDataExchangeItem currentItem, bool IsController)
		{
			if (currentItem == null)
			{
				throw new ArgumentNullException("currentItem");
			}

			if (currentItem.TemporaryObject == null)
			{
				return;
			}

			IConfigBase tempObject = currentItem.TemporaryObject;
			IConfigObjectCollection devices = tempObject.HwcnBasicsFacade.CreateConfigObjectCollection();
			// For an I-Device only the object itself is changed. For a controller, every device
			// attached to it is changed.
			if (!IsController)
			{
				devices.Add(tempObject);
			}
			else
			{
				devices = NavigationUtilities.GetDevicesOfController(tempObject);
			}

			foreach (IConfigObject device in devices)
			{
				SharedDeviceUtility.SetDeviceSharedAccess(device);
			}
		}

		public static bool IsAddressTailoringLost(IActionDataExchangeItem currentItem)
		{
			return IsTailoringLost(currentItem, PnAttributes.PnIoAddressTailoring);
		}

		/// <summary>
		/// This function deactivates the IO address tailoring of the PN IO system which belongs to the given current item.
		/// </summary>
		/// <param name="currentItem">A single exchange item.</param>
		public static void DisableAddressTailoringOnIOSystem(IActionDataExchangeItem currentItem)
		{
			if (currentItem == null)
			{
				throw new ArgumentNullException("currentItem");
			}

			if (currentItem.TemporaryObject == null)
			{
				return;
			}

			IConfigBase ioSystem = NavigationUtilities.GetIOSystemFromIOContollerInterfaceSubmodule(currentItem.TemporaryObject);
			if (ioSystem != null)
			{
				AddressTailorGUICentral addressTailoringGui = new AddressTailorGUICentral(ioSystem);
				// Setting the property through the GUI helper switches off address tailoring for
				// the whole IO system.
				addressTailoringGui.AddressTailoringEnabled = false;
			}
		}

		/// <summary>
		/// Disable expert mode on the Syncdomain, if fragmentation is not possible anymore.
		/// </summary>
		/// <param name="currentItem">A single exchange item.</param>
		public static void DisableExpertModeOnSyncDomainIfFragmentationNotPossible(IActionDataExchangeItem currentItem)
		{
			if (currentItem == null)
			{
				throw new ArgumentNullException("currentItem");
			}

			if (currentItem.TemporaryObject == null)
			{
				return;
			}

			IConfigBase interfaceSubModule = currentItem.TemporaryObject;
			IConfigBase syncDomain = interfaceSubModule.GetSyncDomainOfInterface();
			if (syncDomain == null)
			{
				return;
			}

			AcfSyncDomain syncDomainAcf = syncDomain.AcfManager.GetAcfByName(CoreString.AcfSyncDomain)
										  as AcfSyncDomain;
			AttributeAccessCode attrCode = new AttributeAccessCode();
			PnIrtBandwidthLevel maxBandWidthLevel =
				(PnIrtBandwidthLevel)interfaceSubModule.AttributeAccess.GetAnyAttribute<byte>(PnAttributes.PnIrtMaxSuppBwLevel, attrCode.GetNew(), (byte)PnIrtBandwidthLevel.Mbit2);
			// Expert mode is switched off only when the sync domain cannot fragment and the new
			// interface supports at most the 2 Mbit level; the bandwidth level is reset to Mbit2
			// at the same time. The AcfSyncDomain lookup is used here without a null check, unlike
			// in IsSCF3IDeviceSupportLost.
			if (syncDomainAcf.IsFragmentationPossible == false && maxBandWidthLevel <= PnIrtBandwidthLevel.Mbit2)
			{
				syncDomain.AttributeAccess.SetAnyAttribute<bool>(PnAttributes.PnIrtSyncDomainExpertMode, false);
				syncDomain.AttributeAccess.SetAnyAttribute<byte>(PnAttributes.PnIrtBandwidthLevel, (byte)PnIrtBandwidthLevel.Mbit2);
			}
		}

		public static bool IsMachineTailoringLost(IActionDataExchangeItem currentItem)
		{
			return IsTailoringLost(currentItem, PnAttributes.PnIoMachineTailoring);
		}

		public static void DisallowOptionalDevices(IActionDataExchangeItem currentItem)
		{
			SetAttributeAtIoDevices(PnAttributes.PnIoInterfaceIsOptional, currentItem);
		}

		/// <summary>
		/// This function disallows programmable peer partner port on PN IO interfaces and PN ports.
		/// </summary>
		/// <param name="currentItem">A single exchange item.</param>
		public static void DisallowProgrammablePeerPartnerPorts(IActionDataExchangeItem currentItem)
		{
			if (currentItem == null)
			{
				throw new ArgumentNullException("currentItem");
			}

			if (currentItem.TemporaryObject == null)
			{
				return;
			}

			foreach (IConfigBase device in NavigationUtilities.GetIoDevicesOfIoController(NavigationUtilities.GetIOController(currentItem.TemporaryObject)))
			{
				// The attributes are set on the device proxy reached through the Parent link.
				// Devices without a proxy are skipped.
				IConfigBase deviceProxy = device.LinkAccess.GetLinkedObject((int)BaseDeviceItemData.Parent);
				if (deviceProxy != null)
				{
					foreach (IConfigBase pnPortSubmodule in deviceProxy.GetPortModules())
					{
						pnPortSubmodule.AttributeAccess.SetAnyAttribute<bool>(PnAttributes.PnIoProgrammablePeer, false);
					}
				}
			}
		}


		public static bool IsFeedInLoadLimitationLost(IActionDataExchangeItem currentItem)
		{
			if (currentItem == null)
			{
				throw new ArgumentNullException("currentItem");
			}

			IConfigBase source = currentItem.Target;
			IConfigBase target = currentItem.TemporaryObject;

			AttributeAccessCode accessCode = new AttributeAccessCode();
			bool rightClickedValue = source.AttributeAccess.GetAnyAttribute<bool>(
				PnAttributes.PnNRTFeedInLoadLimitationSupported, accessCode, false);

			bool exchangedValue = target.AttributeAccess.GetAnyAttribute<bool>(
				PnAttributes.PnNRTFeedInLoadLimitationSupported, accessCode, false);

			return (rightClickedValue == true) && (exchangedValue == false);
		}

		/// <summary>
		/// Function checks whether the FSU priority is lost due to device exchange.
		/// </summary>
		/// <param name="currentItem">ATAUE for exchange.</param>
		/// <returns>True, if the feature will be lost.</returns>
		public static bool IsFastStartUpFeatureLost(IActionDataExchangeItem currentItem)
		{
			if (currentItem == null)
			{
				throw new ArgumentNullException("currentItem");
			}

			IConfigBase source = currentItem.Source;
			IConfigBase target = currentItem.Target;

			AttributeAccessCode accessCode = new AttributeAccessCode();
			AttributeAccessCode accessCodeExchanged = new AttributeAccessCode();

			uint rightClickedValue = (uint)source.AttributeAccess.GetAnyAttribute<uint>(
				PnAttributes.PnIoSuppStartupModes, accessCode, 0u);

			PnSuppControllerStartupMode exchangedValue = (PnSuppControllerStartupMode)target.AttributeAccess.GetAnyAttribute<uint>(
				PnAttributes.PnIoSuppStartupModes, accessCodeExchanged, 0u);

			// Only a change from "legacy or advanced" to "legacy only" counts as losing fast
			// start-up. Source is used directly and must not be null here.
			return (rightClickedValue == (uint)PnSuppControllerStartupMode.LegacyOrAdvancedStartupMode) && (exchangedValue == PnSuppControllerStartupMode.LegacyStartupMode);
		}

		/// <summary>
		///  This function disables the FSU priority on all IO-Devices which are connected to the controller
		/// </summary>
		/// <param name="currentItem">The exchangeItem.</param>
		public static void DisableFastStarUpAtConnectedDevices(IActionDataExchangeItem currentItem)
		{
			if (currentItem == null)
			{
				throw new ArgumentNullException("currentItem");
			}

			if (currentItem.TemporaryObject == null)
			{
				return;
			}

			foreach (IConfigBase device in NavigationUtilities.GetIoDevicesOfIoController(NavigationUtilities.GetIOController(currentItem.TemporaryObject)))
			{
				IConfigBase deviceProxy = device.LinkAccess.GetLinkedObject((int)BaseDeviceItemData.Parent);
				if (deviceProxy != null)
				{
					deviceProxy.AttributeAccess.SetAnyAttribute<bool>(PnAttributes.PnIoDeviceFSUPriority, false);
				}
			}
		}



		/// <summary>
		/// This function copies alternative port interconnections from source to target.
		/// </summary>
		/// <param name="currentItem">A single exchange item.</param>
		public static void CopyAlternativePortInterconnections(IActionDataExchangeItem currentItem)
		{
			if (currentItem == null)
			{
				throw new ArgumentNullException("currentItem");
			}

			IConfigBase source;
			IConfigBase target;
			if (currentItem.Source == null)
			{
				source = currentItem.Target;
				target = currentItem.TemporaryObject;
			}
			else
			{
				source = currentItem.Source;
				target = currentItem.Target;
			}

			AttributeAccessCode accessCode = new AttributeAccessCode();
			bool sourceValue = source.AttributeAccess.GetAnyAttribute<bool>(BusinessLogic.Constants.Attributes.PnIsMultipleConnectionEnabled, accessCode, false);
			string sourceInconsistency = source.AttributeAccess.GetAnyAttribute<string>(BusinessLogic.Constants.Attributes.PnWWInconsistencies, accessCode, string.Empty);
			// The copy runs only if the second read, the inconsistency string, succeeded, since
			// the access code is not reset between reads. Missing attributes are created on the
			// target before they are set.
			if (accessCode.IsOkay == true)
			{
				if (target.AttributeAccess.GetAttributeProperties(BusinessLogic.Constants.Attributes.PnIsMultipleConnectionEnabled) == null)
				{
					target.AttributeAccess.AddAnyAttribute<bool>(BusinessLogic.Constants.Attributes.PnIsMultipleConnectionEnabled, null, false, false, true);
				}

				if (target.AttributeAccess.GetAttributeProperties(BusinessLogic.Constants.Attributes.PnWWInconsistencies) == null)
				{
					target.AttributeAccess.AddAnyAttribute<string>(BusinessLogic.Constants.Attributes.PnWWInconsistencies, null, string.Empty, false, true);
				}

				target.AttributeAccess.SetAnyAttribute<bool>(BusinessLogic.Constants.Attributes.PnIsMultipleConnectionEnabled, sourceValue);
				target.AttributeAccess.SetAnyAttribute<string>(BusinessLogic.Constants.Attributes.PnWWInconsistencies, sourceInconsistency);
			}
		}

		/// <summary>
		/// Checks whether the PROFIenergy Use feature is lost.
		/// </summary>
		/// <param name="currentDataItem">Item that contains old and new temporary configuration object.</param>.
		/// <returns>A value indicating whether the PROFIenergy Use is lost.</returns>
		public static bool IsPROFIEnergyUseLost(IActionDataExchangeItem currentDataItem)
		{
			if (currentDataItem == null)
			{
				throw new ArgumentNullException("currentDataItem");
			}

			bool lost = false;

			IConfigBase objToBeExchanged;
			IConfigBase exchangedObj;

			if (currentDataItem.Source == null)
			{
				objToBeExchanged = currentDataItem.Target;
				exchangedObj = currentDataItem.TemporaryObject;
			}
			else
			{
				objToBeExchanged = currentDataItem.Source;
				exchangedObj = currentDataItem.Target;
			}

			bool rightClickedValue = objToBeExchanged.AttributeAccess.GetAnyAttribute<bool>(
				PnAttributes.PnIoIDevicePROFIEnergySupported,
				new AttributeAccessCode(),
				false);

			bool exchangedToValue = exchangedObj.AttributeAccess.GetAnyAttribute<bool>(
				PnAttributes.PnIoIDevicePROFIEnergySupported,
				new AttributeAccessCode(),
				false);

			if (rightClickedValue && !exchangedToValue)
			{
				lost = true;
			}

			return lost;
		}

		/// <summary>
		/// Checks whether the PROFIenergy Use feature can be used upon the device exchange.
		/// </summary>
		/// <param name="currentDataItem">Item that contains old and new temporary configuration object.</param>.
		/// <returns>A value indicating whether the PROFIenergy Use can be used.</returns>
		public static bool IsPROFIEnergyUseAdded(IActionDataExchangeItem currentDataItem)
		{
			if (currentDataItem == null)
			{
				throw new ArgumentNullException("currentDataItem");
			}

			IConfigBase objToBeExchanged;
			IConfigBase exchangedObj;

			if (currentDataItem.Source == null)
			{
				objToBeExchanged = currentDataItem.Target;
				exchangedObj = currentDataItem.TemporaryObject;
			}
			else
			{
				objToBeExchanged = currentDataItem.Source;
				exchangedObj = currentDataItem.Target;
			}

			bool rightClickedValue = objToBeExchanged.AttributeAccess.GetAnyAttribute<bool>(
				PnAttributes.PnIoIDevicePROFIEnergySupported,
				new AttributeAccessCode(),
				false);

			bool exchangedToValue = exchangedObj.AttributeAccess.GetAnyAttribute<bool>(
				PnAttributes.PnIoIDevicePROFIEnergySupported,
				new AttributeAccessCode(),
				false);

			// This is the reverse of IsPROFIEnergyUseLost: it is true only when support goes from
			// false to true.
			if (!rightClickedValue)
			{
				if (exchangedToValue)
				{
					return true;
				}
			}

			return false;
		}

		/// <summary>
		/// Checks whether the multiple mrp feature is enabled for the target feature.
		/// </summary>
		/// <param name="currentDataItem">Item that contains old and new temporary configuration object.</param>.
		/// <returns>A value indicating whether the Multiple Mrp feature is enabled for the target object.</returns>
		public static bool IsMultipleMrpAdded(IActionDataExchangeItem currentDataItem)
		{
			if (currentDataItem == null)
			{
				throw new ArgumentNullException("currentDataItem");
			}

			IConfigBase objToBeExchanged;
			IConfigBase exchangedObj;

			if (currentDataItem.Source == null)
			{
				objToBeExchanged = currentDataItem.Target;
				exchangedObj = currentDataItem.TemporaryObject;
			}
			else
			{
				objToBeExchanged = currentDataItem.Source;
				exchangedObj = currentDataItem.Target;
			}

			int valueOnRightClicked = objToBeExchanged.AttributeAccess.GetAnyAttribute<int>(
				PnAttributes.PnMrpMaxInstances,
				new AttributeAccessCode(),
				0);

			int exchangedValue = exchangedObj.AttributeAccess.GetAnyAttribute<int>(
				PnAttributes.PnMrpMaxInstances,
				new AttributeAccessCode(),
				0);

			// This is the mirror of IsCurrentMultipleMrpLost: fewer than 2 instances before and at
			// least 2 after. For example, 1 becoming 2 counts as added.
			if (valueOnRightClicked < 2 && exchangedValue >= 2)
			{
				return true;
			}

			return false;
		}

		#region PNHC-48.3  New feature "Deterministic Frame Forwarding"
		/// <summary>
		/// This function indicates whether Dfp is lost because of an exchange action.
		/// </summary>
		/// <param name="currentDataItem">The exchange item.</param>
		/// <param name="isIOController">True if object to be exchanged is IO-Controller and false if I-Device.</param>
		/// <returns>TRUE if the feature is lost, otherwise FALSE.</returns>
		public static bool IsDfpFunctionallityLost(IActionDataExchangeItem currentDataItem, bool isIOController)
		{
			if (currentDataItem == null)
			{
				throw new ArgumentNullException("currentDataItem");
			}

			IConfigObject sourceObj = (IConfigObject)currentDataItem.Target;
			IConfigObject targetObj = (IConfigObject)currentDataItem.TemporaryObject;

			if (sourceObj == null || targetObj == null)
			{
				return false;
			}

			// This check always holds here because of the null return above.
			if (sourceObj != null && targetObj != null)
			{
				// Depending upon whether the i-Device is lost or the Io-Controller is lost,
				// the corresponding attribute is checked by setting the bool.
				string attrName = isIOController ? PnAttributes.PnIrtMaxDfpFramesIOC : "PnIrtMaxDfpFrames";

				if (IsDfpFunctionalitySupported(sourceObj, attrName))
				{
					if (!isIOController)
					{
						// currently one should only care about Dfp functionality as DfpGroup willingness is not changing.
						if (!IsCurrentlyPartOfDfpGroup(sourceObj))
						{
							return false;
						}
					}

					if (!IsDfpFunctionalitySupported(targetObj, attrName))
					{
						return true;
					}
				}
			}

			return false;
		}
		#endregion IOS-419675

		#region PNHC 43.1 New Features in Engineering
		/// <summary>
		/// This function indicates whether S1 system redundancy will be lost because of an exchange action.
		/// </summary>
		/// <param name="currentDataItem">The exchange item.</param>
		/// <returns>TRUE if the feature is lost, otherwise FALSE.</returns>

		public static bool IsSwitchedS1CentralSystemRedundancyLost(IActionDataExchangeItem currentDataItem)
		{
			if (currentDataItem == null)
			{
				throw new ArgumentNullException("currentDataItem");
			}

			ISwitchedS1CpuExchangeRole switchedS1ExchangeCpuRole = new SwitchedS1CpuExchangeRole(currentDataItem);
			SwitchedS1CpuExchangeService switchedS1SupportService = new SwitchedS1CpuExchangeService();

			return (switchedS1SupportService as ISwitchedS1CpuExchangeService).SwitchedS1FeatureLost(switchedS1ExchangeCpuRole);
		}

		/// <summary>
		/// This function indicates whether R1 system redundancy will be lost because of an exchange action.
		/// </summary>
		/// <param name="currentDataItem">The exchange item.</param>
		/// <returns>TRUE if the feature is lost, otherwise FALSE.</returns>
		public static bool IsR1CentralSystemRedundancyLost(IActionDataExchangeItem currentDataItem)
		{
			if (currentDataItem == null)
			{
				throw new ArgumentNullException("currentDataItem");
			}

			IR1CpuExchangeRole cpuRole = new R1CpuExchangeRole(currentDataItem);
			IR1CpuExchangeService r1Exchange = new R1CpuExchangeService();
			return r1Exchange.IsR1FeatureLost(cpuRole);
		}

		/// <summary>
		/// This function indicates whether S2 decentral system redundancy will be lost because of an exchange action.
		/// </summary>
		/// <param name="currentDataItem">The exchange item.</param>
		/// <returns>1 if redundancy active but BoP not available
		/// 2 if redundancy and BoP not available
		/// 3 if redundancy, BoP, FO not available but multiple ARIO possible
		/// -1 if no lost of feature appeared
		/// </returns>
		public static int S2DecentralSystemRedundancyLostMessage(IActionDataExchangeItem currentDataItem)
		{
			if (currentDataItem == null)
			{
				throw new ArgumentNullException("currentDataItem");
			}

			IConfigBase objToBeExchanged;
			IConfigBase exchangedObj;
			if (currentDataItem.Source == null)
			{
				objToBeExchanged = currentDataItem.Target;
				exchangedObj = currentDataItem.TemporaryObject;
			}
			else
			{
				objToBeExchanged = currentDataItem.Source;
				exchangedObj = currentDataItem.Target;
			}

			AttributeAccessCode accessCode = new AttributeAccessCode();

			bool rightClickedBoFoAttribute = objToBeExchanged.AttributeAccess.GetAnyAttribute<bool>(
				PnAttributes.PnIoRedundantARSupported, accessCode.GetNew(), false);
			bool rightClickedBoPAttribute = objToBeExchanged.AttributeAccess.GetAnyAttribute<bool>(
				PnAttributes.PnIoPrmBeginPrmEndSequenceSupported, accessCode.GetNew(), false);

			bool exchangedBoFoAttribute = exchangedObj.AttributeAccess.GetAnyAttribute<bool>(
				PnAttributes.PnIoRedundantARSupported, accessCode.GetNew(), false);

			bool exchangedBoPAttribute = exchangedObj.AttributeAccess.GetAnyAttribute<bool>(
				PnAttributes.PnIoPrmBeginPrmEndSequenceSupported, accessCode.GetNew(), false);

			// Cases are tested in order: loss of begin/end sequence with redundant AR still
			// present returns 1, loss of both returns 2, and redundant AR only, with neither side
			// supporting the sequence, returns 3. Every other combination returns -1.
			if (rightClickedBoPAttribute && !exchangedBoPAttribute && exchangedBoFoAttribute)
			{
				return 1;
			}
			else if (rightClickedBoPAttribute && !exchangedBoPAttribute && !exchangedBoFoAttribute)
			{
				return 2;
			}
			else if (rightClickedBoFoAttribute && !rightClickedBoPAttribute && !exchangedBoPAttribute && !exchangedBoFoAttribute)
			{
				return 3;
			}

			return -1;
		}
		#endregion PNHC 43.1  New Features in Engineering

		#region Little cleanups associated with work items under PNHC-43.2

		/// <summary>
		/// Function to check whether the right clicked object was optional.
		/// </summary>
		/// <param name="exchangedObject">The config object exchanged.</param>
		/// <returns> A bool value indicating whether the clicked object is optional.</returns>
		public static bool IsOptionalDevice(IConfigBase exchangedObject)
		{
			AttributeAccessCode accessCode = new AttributeAccessCode();
			// A missing attribute reads as false, and the access code guards against a default
			// slipping through.
			return exchangedObject.AttributeAccess.GetAnyAttribute<bool>(PnAttributes.PnIoInterfaceIsOptional, accessCode, false) && accessCode.IsOkay;
		}

		/// <summary>
		/// Function to check whether the object exchanged to IDevice.
		/// </summary>
		/// <param name="targetObject">The config object exchanged to.</param>
		/// <returns> A bool value indicating whether the object exchanged to is an IDevice.</returns>
		public static bool TargetIsIDeviceCapable(IConfigBase targetObject)
		{
			// An object is I-Device capable only if it supports DeviceAndControllerMode.
			return targetObject.GetPnIoOperatingModesSupported().Contains(PnIoOperatingMode.DeviceAndControllerMode);
		}
		#endregion Little cleanups associated with work items under PNHC-43.2  New Features in Engineering

		#region IOS-496666
		/// <summary>
		/// Function to check whether the NIOCR feature is lost because of an exchange action.
		/// </summary>
		/// <param name="currentDataItem">Contains the new and old config object.</param>
		/// <returns>True if the feature would be lost.</returns>
		public static bool IsNIOCRLostForController(
			IActionDataExchangeItem currentDataItem)
		{
			if (currentDataItem == null)
			{
				throw new ArgumentNullException("currentDataItem");
			}

			IConfigBase source;
			IConfigBase target;
			if (currentDataItem.Source == null)
			{
				source = currentDataItem.Target;
				target = currentDataItem.TemporaryObject;
			}
			else
			{
				source = currentDataItem.Source;
				target = currentDataItem.Target;
			}

			bool suppMultipleIoCRsSource = source.AttributeAccess.GetAnyAttribute<bool>(
				PnIoAttributes.PnIoSupportsMultipleIOCRs,
				new AttributeAccessCode(),
				false);

			bool suppMultipleIoCRsTarget = target.AttributeAccess.GetAnyAttribute<bool>(
				PnIoAttributes.PnIoSupportsMultipleIOCRs,
				new AttributeAccessCode(),
				false);

			if (suppMultipleIoCRsSource && !suppMultipleIoCRsTarget)
			{
				return true;
			}

			return false;
		}

		/// <summary>
		/// Checks whether the NIOCR feature is gained for the IoController.
		/// </summary>
		/// <param name="currentDataItem">Contains the new and old config object.</param>
		/// <returns>True if the feature would be gained.</returns>
		public static bool IsNIOCRGainedForIoController(
			IActionDataExchangeItem currentDataItem)
		{
			if (currentDataItem == null)
			{
				throw new ArgumentNullException("currentDataItem");
			}

			IConfigBase source;
			IConfigBase target;
			if (currentDataItem.Source == null)
			{
				source = currentDataItem.Target;
				target = currentDataItem.TemporaryObject;
			}
			else
			{
				source = currentDataItem.Source;
				target = currentDataItem.Target;
			}

			bool suppMultipleIoCRsSource = source.AttributeAccess.GetAnyAttribute<bool>(
				PnIoAttributes.PnIoSupportsMultipleIOCRs,
				new AttributeAccessCode(),
				false);

			bool suppMultipleIoCRsTarget = target.AttributeAccess.GetAnyAttribute<bool>(
				PnIoAttributes.PnIoSupportsMultipleIOCRs,
				new AttributeAccessCode(),
				false);

			if (!suppMultipleIoCRsSource && suppMultipleIoCRsTarget)
			{
				return true;
			}

			return false;
		}

		/// <summary>
		/// Function to check whether the NIOCR feature is lost for an IoDevice because of an exchange action.
		/// </summary>
		/// <param name="currentDataItem">Contains the new and old config object.</param>
		/// <returns>True if the feature would be lost.</returns>
		public static bool IsNIOCRLostForIoDevice(
			IActionDataExchangeItem currentDataItem)
		{
			if (currentDataItem == null)
			{
				throw new ArgumentNullException("currentDataItem");
			}

			IConfigBase source;
			IConfigBase target;
			if (currentDataItem.Source == null)
			{
				source = currentDataItem.Target;
				target = currentDataItem.TemporaryObject;
			}
			else
			{
				source = currentDataItem.Source;
				target = currentDataItem.Target;
			}

			uint maxIoCrInputSource = source.AttributeAccess.GetAnyAttribute<uint>(
				PnIoAttributes.PnIoMaxNumberOfInputCRPerDevice,
				new AttributeAccessCode(),
				0);

			uint maxIoCrOutputSource = source.AttributeAccess.GetAnyAttribute<uint>(
				PnIoAttributes.PnIoMaxNumberOfOutputCRPerDevice,
				new AttributeAccessCode(),
				0);

			uint maxIoCrInputTarget = target.AttributeAccess.GetAnyAttribute<uint>(
				PnIoAttributes.PnIoMaxNumberOfInputCRPerDevice,
				new AttributeAccessCode(),
				0);

			uint maxIoCrOutputTarget = target.AttributeAccess.GetAnyAttribute<uint>(
				PnIoAttributes.PnIoMaxNumberOfOutputCRPerDevice,
				new AttributeAccessCode(),
				0);

			// Losing the feature requires both input and output CR limits to drop from nonzero to
			// zero. A drop on only one side does not count.
			if (maxIoCrInputSource != 0 && maxIoCrInputTarget == 0 && maxIoCrOutputSource != 0 && maxIoCrOutputTarget == 0)
			{
				return true;
			}

			return false;
		}

		/// <summary>
		/// Function to check whether the NIOCR feature is gained for an IoDevice because of an exchange action.
		/// </summary>
		/// <param name="currentDataItem">Contains the new and old config object.</param>
		/// <returns>True if the feature would be gained.</returns>
		public static bool IsNIOCRGainedForIoDevice(
			IActionDataExchangeItem currentDataItem)
		{
			if (currentDataItem == null)
			{
				throw new ArgumentNullException("currentDataItem");
			}

			IConfigBase source;
			IConfigBase target;
			if (currentDataItem.Source == null)
			{
				source = currentDataItem.Target;
				target = currentDataItem.TemporaryObject;
			}
			else
			{
				source = currentDataItem.Source;
				target = currentDataItem.Target;
			}

			uint maxIoCrInputSource = source.AttributeAccess.GetAnyAttribute<uint>(
				PnIoAttributes.PnIoMaxNumberOfInputCRPerDevice,
				new AttributeAccessCode(),
				0);

			uint maxIoCrOutputSource = source.AttributeAccess.GetAnyAttribute<uint>(
				PnIoAttributes.PnIoMaxNumberOfOutputCRPerDevice,
				new AttributeAccessCode(),
				0);

			uint maxIoCrInputTarget = target.AttributeAccess.GetAnyAttribute<uint>(
				PnIoAttributes.PnIoMaxNumberOfInputCRPerDevice,
				new AttributeAccessCode(),
				0);

			uint maxIoCrOutputTarget = target.AttributeAccess.GetAnyAttribute<uint>(
				PnIoAttributes.PnIoMaxNumberOfOutputCRPerDevice,
				new AttributeAccessCode(),
				0);

			// Gaining the feature requires both input and output CR limits to go from zero to
			// nonzero.
			if (maxIoCrInputSource == 0 && maxIoCrInputTarget != 0 && maxIoCrOutputSource == 0 && maxIoCrOutputTarget != 0)
			{
				return true;
			}

			return false;
		}
		#endregion

		#region Helper
		/// <summary>
		/// Helper function to get the current DfpGroupId attribute value.
		/// </summary>
		/// <param name="obj">Object that should be checked.</param>
		/// <returns>True, if dfp group has at least id 1.</returns>
		private static bool IsCurrentlyPartOfDfpGroup(IConfigObject obj)
		{
			AttributeAccessCode accessCode = new AttributeAccessCode();
			uint dfpGroupId = obj.AttributeAccess.GetAnyAttribute<uint>("PnIrtPackgroupNumber",
				accessCode,
				0);

			// 0 is unconfigured, 1 is DEFAULT DFP group which also counts for Device Constraint.".
			return dfpGroupId >= 1;
		}

		/// <summary>
		/// Helper function to get the value of an Dfp functionality attribute.
		/// </summary>
		/// <param name="obj">Object that should be checked.</param>
		/// <param name="internalAttributeName">Name of attribute that should be checked.</param>
		/// <returns>True, if Dfp functionality is supported.</returns>
		private static bool IsDfpFunctionalitySupported(IConfigObject obj, string internalAttributeName)
		{
			AttributeAccessCode accessCode = new AttributeAccessCode();
			uint maxDfpFrames = obj.AttributeAccess.GetAnyAttribute<uint>(
				internalAttributeName,
				accessCode,
				0);

			// At least one DFP frame means DFP is supported. A missing attribute reads as 0, which
			// means unsupported.
			return maxDfpFrames >= 1;
		}

		private static bool IsTailoringLost(IActionDataExchangeItem currentItem, string attributeName)
		{
			if (currentItem == null)
			{
				throw new ArgumentNullException("currentItem");
			}

			IConfigBase objToBeExchanged;
			IConfigBase exchangedObj;

			if (currentItem.Source == null)
			{
				objToBeExchanged = currentItem.Target;
				exchangedObj = currentItem.TemporaryObject;
			}
			else
			{
				objToBeExchanged = currentItem.Source;
				exchangedObj = currentItem.Target;
			}

			AttributeAccessCode accessCode = new AttributeAccessCode();
			bool rightClickedValue = objToBeExchanged.AttributeAccess.GetAnyAttribute<bool>(attributeName, accessCode, false);

			// The same access code is reused without a reset. Only the values are compared, so its
			// state does not matter here.
			bool exchangedValue = exchangedObj.AttributeAccess.GetAnyAttribute<bool>(attributeName, accessCode, false);

			return (rightClickedValue == true) && (exchangedValue == false);
		}

		/// <summary>
		/// Disconnect from IOController and/or IODevice if the feature 'Exchange' is used.
		/// Delete any IODHandler outside IOSystems.
		/// </summary>
		/// <param name="interfaceSubmodule">The exchangeItem.TemporaryObject.</param>
		private static void DisconnectFromIOSystemAndDeleteIODHandler(IConfigBase interfaceSubmodule)
		{
			// get the IODevice
			IConfigBase ioDevice = interfaceSubmodule.GetIODevice();
			if (ioDevice != null)
			{
				// do an disconnectIOS on the IOContoller of the IODevice
				if (ioDevice.GetIOSystemOfIODevice() != null)
				{
					IMethodData method = interfaceSubmodule.HwcnBasicsFacade.CreateMethodData();
					method.Name = BusinessLogic.Constants.CoreString.DisconnectFromMastersystem;
					method.Arguments[BusinessLogic.Constants.MethodArgument.Check] = false;
					ioDevice.BaseActions.CallMethod(method);
				}

				IConfigBase virtualIptDeviceObject = interfaceSubmodule.GetVirtualIDevice(true);
				IConfigBase virtualIptIopDeviceObject = interfaceSubmodule.GetVirtualIDevice(false);

				// as the ioc was joined to an ioSystem the deletion will delete object in the ioSystem.
				PnObjectUtilities.DeleteObject(ioDevice);
				PnObjectUtilities.DeleteObject(virtualIptDeviceObject);
				PnObjectUtilities.DeleteObject(virtualIptIopDeviceObject);
			}
		}

		/// <summary>
		/// Set an attribute on IO Devices which are connected to the controller
		/// </summary>
		/// <param name="currentItem">The exchangeItem.</param>
		private static void SetAttributeAtIoDevices(string attributeName, IActionDataExchangeItem currentItem)
		{
			if (currentItem == null)
			{
				throw new ArgumentNullException("currentItem");
			}

			if (currentItem.TemporaryObject == null)
			{
				return;
			}

			foreach (IConfigBase device in NavigationUtilities.GetIoDevicesOfIoController(NavigationUtilities.GetIOController(currentItem.TemporaryObject)))
			{
				IConfigBase deviceProxy = device.LinkAccess.GetLinkedObject((int)BaseDeviceItemData.Parent);
				if (deviceProxy != null)
				{
					// The named attribute is always forced to false on each device proxy.
					deviceProxy.AttributeAccess.SetAnyAttribute<bool>(attributeName, false);
				}
			}
		}

		#endregion
	}
}
