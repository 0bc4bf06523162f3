/*
 * Reads, writes, validates, exports and prints the distributor ID settings of an interface
 * submodule, which are stored in the PnUseDistributorID flag and the PnDistributorID text
 * attribute. Support needs both attributes to be readable and a PnIoVersion of at least V2.45 by
 * ordinal comparison. The consistency check runs only when GSD export applies, and it logs format
 * or length errors. The backpack methods pack the flag and the ID into one string under key 1099
 * and unpack it again; when the packed value is malformed, they log a message instead of writing.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using Siemens.Automation.CommonServices;
using Siemens.Automation.Features;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.HwConfiguration.Application.Services.Printing.PropertyPrinting;
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.Basics.Basics.Actions;
using Siemens.Welrator.HwConfiguration.Basics.Utilities;
using Siemens.Welrator.HwConfiguration.BusinessLogic.Constants;
using Siemens.Welrator.HwConfiguration.PNFunctions.Common;
using Siemens.Welrator.HwConfiguration.PNFunctions.Common.Constants;
using Siemens.Welrator.HwConfiguration.PNFunctions.IDevice.GSDExport;
using AttributeValues = Siemens.Welrator.HwConfiguration.BusinessLogic.Constants.AttributeValues;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.IDevice.PnSecurityClass
{
	internal sealed class IDeviceDistributorIDHelper : IIDeviceDistributorIDHelper
	{
		private const string s_PnGsdDistributorID = "PnGsdDistributorId";

		private const string s_PnUseGsdDistributorId = "PnUseGsdDistributorId";

		private const string s_DistributorIdSectionId = "DistributorIdSectionId";

		private const string s_GsdExportSectionTitle = "Gsd Export";

		private const string s_CCErrorDistributorIdMinMaxLength = "CC_ERROR_DISTRIBUTORID_MIN_MAX_LENGTH";

		private const string s_CCErrorDistributorIdInvalid = "CC_ERROR_DISTRIBUTORID_INVALID";

		private readonly ICoreObject m_InterfaceSubmodule;

		public ICoreObject InterfaceSubmodule => m_InterfaceSubmodule;

		public bool UseDistributorID
		{
			get
			{
				return m_InterfaceSubmodule.GetConfigObject().AttributeAccess.GetAnyAttribute("PnUseDistributorID", new AttributeAccessCode(), defaultValue: false);
			}
			set
			{
				m_InterfaceSubmodule.GetConfigObject().AttributeAccess.SetAnyAttribute("PnUseDistributorID", value);
			}
		}

		public string DistributorID
		{
			get
			{
				return m_InterfaceSubmodule.GetConfigObject().AttributeAccess.GetAnyAttribute("PnDistributorID", new AttributeAccessCode(), string.Empty);
			}
			set
			{
				// A null ID is stored as empty.
				string value2 = value ?? string.Empty;
				m_InterfaceSubmodule.GetConfigObject().AttributeAccess.SetAnyAttribute("PnDistributorID", value2);
			}
		}

		public IDeviceDistributorIDHelper(ICoreObject interfaceSubmodule)
		{
			m_InterfaceSubmodule = (interfaceSubmodule ?? throw new ArgumentNullException("interfaceSubmodule"));
		}

		public bool IsDistributorIDSupported()
		{
			string anyAttribute = m_InterfaceSubmodule.GetConfigObject().AttributeAccess.GetAnyAttribute("PnIoVersion", new AttributeAccessCode(), string.Empty);
			return IsDistributorIDSupported(m_InterfaceSubmodule.GetConfigObject(), anyAttribute);
		}

		/// <summary>
		/// Valid means not null or whitespace and 1 to 40 characters; for example, a 41-character
		/// ID or "   " fails.
		/// </summary>
		public bool IsValidDistributorID(string id)
		{
			if (string.IsNullOrWhiteSpace(id) || id.Length < 1 || id.Length > 40)
			{
				return false;
			}
			return true;
		}

		/// <summary>
		/// The ID checked is the one on the helper's own submodule, while checkData.ConfigObject
		/// decides whether the check applies and where errors are logged; both errors can be logged
		/// for one ID.
		/// </summary>
		public void CheckConsistencyDistributorIdIsSetCorrectly(ICheckConsistencyMethodData checkData)
		{
			if (checkData == null)
			{
				throw new ArgumentNullException("checkData");
			}
			IConfigBase configObject = checkData.ConfigObject;
			if (GSDExportIsSupported(configObject))
			{
				// If stripping invalid XML characters changes the ID, then the ID contains such
				// characters.
				if (DistributorID.RemoveInvalidXmlChars() != DistributorID)
				{
					LogError(checkData, configObject, null, "CC_ERROR_DISTRIBUTORID_INVALID");
				}
				if (!IsValidDistributorID(DistributorID))
				{
					// The two parameters are the allowed minimum and maximum length shown in the
					// message.
					object[] errorParameters = new object[2] { 1, 40 };
					LogError(checkData, configObject, errorParameters, "CC_ERROR_DISTRIBUTORID_MIN_MAX_LENGTH");
				}
			}
		}

		/// <summary>
		/// Writes the packed entry only when the flag read succeeded, the submodule is in IODevice
		/// operating mode and the stored ID is valid; Add throws if key 1099 is already present.
		/// </summary>
		public void GetDistributorIDAttributes(IMethodData methodData, IDictionary<long, string> backPackAttributes)
		{
			AttributeAccessCode code = new AttributeAccessCode();
			IConfigBase configObject = methodData.ConfigObject ?? throw new ArgumentNullException("methodData");
			bool anyAttribute = configObject.AttributeAccess.GetAnyAttribute("PnUseDistributorID", code, defaultValue: false);
			AttributeValues.PnIoOperatingMode operatingMode = configObject.GetOperatingMode();
			// The flag becomes the first character: use enabled with ID "ABC" packs to "1ABC", and
			// use disabled packs to "0ABC".
			char value = ((!anyAttribute) ? '0' : '1');
			if (code.IsOkay && operatingMode == AttributeValues.PnIoOperatingMode.IODevice)
			{
				string anyAttribute2 = configObject.AttributeAccess.GetAnyAttribute("PnDistributorID", code.GetNew(), string.Empty);
				if (IsValidDistributorID(anyAttribute2))
				{
					backPackAttributes.Add(1099L, value + anyAttribute2);
				}
			}
		}

		/// <summary>
		/// Reverses GetDistributorIDAttributes. An absent key leaves the attributes untouched, and
		/// a malformed value logs an information message and writes nothing.
		/// </summary>
		public void SetDistributorIDAttributes(IDictionary<long, string> backPackAttributes, IMethodData methodData)
		{
			IConfigObject configObject = methodData.ConfigObject ?? throw new ArgumentNullException("methodData");
			if (!backPackAttributes.TryGetValue(1099L, out var value))
			{
				return;
			}
			// The ID is everything after the first character, so "1" alone leaves an empty ID and
			// is rejected.
			if (string.IsNullOrEmpty(value) || !IsValidDistributorID(value.Substring(1)))
			{
				CreateGeneralMessage("CC_IDEVICE_INFORMATION_LOG_DISTRIBUTORID_INFO", new string[1] { Utility.GetNameWithContainer(methodData.ConfigObject) }, methodData.ConfigObject);
				return;
			}
			// The first character must parse to 0 or 1: "2ABC" and "xABC" are rejected, while
			// "1ABC" sets the flag to true and the ID to "ABC".
			if (!int.TryParse(value.Substring(0, 1), out var result) || result > 1)
			{
				CreateGeneralMessage("CC_IDEVICE_INFORMATION_LOG_DISTRIBUTORID_INFO", new string[1] { Utility.GetNameWithContainer(methodData.ConfigObject) }, methodData.ConfigObject);
				return;
			}
			configObject.AttributeAccess.SetAnyAttribute("PnUseDistributorID", Convert.ToBoolean(result));
			configObject.AttributeAccess.SetAnyAttribute("PnDistributorID", value.Substring(1));
		}

		/// <summary>
		/// Adds a Gsd Export sub-section holding the flag and the ID, then returns the parent
		/// section so the caller continues at the level it passed in.
		/// </summary>
		public IPrintingSection AddGsdExport(IPrintingSection iDeviceCommunicationSection, IActionDataPrintItem printItem, IPrintActionData printData, System.Resources.ResourceManager resourceManager)
		{
			iDeviceCommunicationSection = iDeviceCommunicationSection.AddSubSection("DistributorIdSectionId", "Gsd Export", 1, PrintingSectionStyle.General, 100, printItem);
			string @string = resourceManager.GetString("Heading_IDevicePnDistributorId_Print_Label", printData.Culture);
			string string2 = resourceManager.GetString("Heading_IDevicePnUseDistributorId_Print_Label", printData.Culture);
			iDeviceCommunicationSection.AddProperty("PnUseGsdDistributorId", string2, UseDistributorID.ToString(), null, 1, needsTranslation: false, 100, printItem);
			iDeviceCommunicationSection.AddProperty("PnGsdDistributorId", @string, DistributorID, null, 1, needsTranslation: false, 100, printItem);
			return iDeviceCommunicationSection.ParentSection;
		}

		/// <summary>
		/// A null submodule is unsupported; otherwise the version check and the interface check
		/// must both pass.
		/// </summary>
		public static bool IsDistributorIDSupported(IConfigBase interfaceSubModule, string pnIoVersion)
		{
			if (interfaceSubModule == null)
			{
				return false;
			}
			bool isSupportedByInterface = IsDistirbutorIDSupportedByInterface(interfaceSubModule);
			return IsGsdmlVersionValid(pnIoVersion) && isSupportedByInterface;
		}

		private static bool IsGsdmlVersionValid(string pnIoVersion)
		{
			// Ordinal comparison: "V2.45" and "V2.5" pass ('5' is greater than '4' at the fourth
			// character), while "V2.4", an empty string and null fall below.
			return string.Compare(pnIoVersion, "V2.45", StringComparison.Ordinal) >= 0;
		}

		private static bool IsDistirbutorIDSupportedByInterface(IConfigBase interfaceSubModule)
		{
			// Only the access codes matter and the values read are discarded, so an interface
			// counts as supporting the ID when both attributes can be read from it.
			AttributeAccessCode code = new AttributeAccessCode();
			interfaceSubModule.AttributeAccess.GetAnyAttribute("PnUseDistributorID", code, defaultValue: false);
			AttributeAccessCode code2 = new AttributeAccessCode();
			interfaceSubModule.AttributeAccess.GetAnyAttribute("PnDistributorID", code2, string.Empty);
			return code.IsOkay && code2.IsOkay;
		}

		/// <summary>
		/// Logs to the default feedback context with a location pointing at PnDistributorID under
		/// PNOperatingModeMenu, shown as message attributes and a message box.
		/// </summary>
		private static void CreateGeneralMessage(string messageId, string[] parameters, IConfigBase controllerInterface)
		{
			IFeedbackContext defaultContext = controllerInterface.ConfigObject.HwcnBasicsFacade.FeedbackService.DefaultContext;
			string propertyName = string.Format(CultureInfo.InvariantCulture, "{0}", "PNOperatingModeMenu");
			ILocationNavigator locationNavigator = controllerInterface.GetLocationNavigator("LogicalNet", propertyName, "PnDistributorID");
			defaultContext.Log("PnFunctionsInterfaceSubmodulesFeedback", messageId, DisplayStrategy.MessageAttributes | DisplayStrategy.MessageBox, new MessageCellParameters(locationNavigator, "", false, parameters));
		}

		private bool GSDExportIsSupported(IConfigBase interfaceSubmodule)
		{
			// All four conditions must hold: GSD export is not ruled out for the object, the
			// feature switch is enabled, the distributor ID is supported, and its use is switched
			// on.
			return !GsdExportUtility.IsGsdExportNotSupported(interfaceSubmodule) && FeatureSet.Current.IsEnabled("Hwcn-PnFunctions-Gsdml-Export-DistributorID") && IsDistributorIDSupported() && UseDistributorID;
		}

		private static void LogError(ICheckConsistencyMethodData checkData, IConfigBase interfaceSubmodule, object[] errorParameters, string errorId)
		{
			// Errors point at InterfaceOperatingMode under PNOperatingModeMenu.
			checkData.Log(interfaceSubmodule, "PnFunctionsInterfaceSubmodulesFeedback", errorId, new MessageCellParameters(interfaceSubmodule.ConfigObject.GetLocationNavigator("LogicalNet", "PNOperatingModeMenu", "InterfaceOperatingMode"), errorParameters));
		}
	}
}
