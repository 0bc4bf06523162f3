/*
 * Matches devices and ports found on a live network against devices and ports in the offline
 * hardware configuration, and copies the online port interconnections and cable data into that
 * configuration. GetUniqueOnlineDeviceData and GetPossibleOnlineDeviceData both go through
 * GetOnlineDeviceData. That method first separates passive devices from ordinary ones, then
 * narrows the candidates by order number, type ID, PROFINET device name and IP address.
 * AssignOnlineDeviceData and TakeOverAssignments find offline ports through DeviceMatchInfo,
 * replace existing interconnections and write the larger applicable cable delay to both ends. The
 * GetPropertyAdaptersOf methods turn online data into read-only table cells, and the IDlc members
 * only hold the working context given to Attach.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Globalization;
using System.Linq;
using System.Net;
using System.Text.RegularExpressions;
using Siemens.Automation.Basics;
using Siemens.Automation.Basics.DataBinding;
using Siemens.Automation.CommonServices;
using Siemens.Automation.ObjectFrame.Meta;
using Siemens.Automation.DomainServices;
using Siemens.Welrator.HwConfiguration.Application.UserInterface.Basics.TopologicalDetection;
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Automation.Basics.Extensions;
using Siemens.Welrator.HwConfiguration.Basics.Basics.Actions;
using Siemens.Welrator.HwConfiguration.Basics.Utilities;
using Siemens.Welrator.HwConfiguration.Model;
using Siemens.Welrator.HwConfiguration.PNFunctions.Common;
using Siemens.Welrator.HwConfiguration.BusinessLogic.Constants.AttributeValues;
using Siemens.Welrator.HwConfiguration.PNFunctions.Constants;
using TopologyUtility = Siemens.Welrator.HwConfiguration.PNFunctions.Common.TopologyUtility;
using BaseDeviceItemData = Siemens.Automation.DomainModel.BaseDeviceItemData;
using System.Diagnostics.CodeAnalysis;
using Siemens.Automation.Basics.Diagnostics;
using Siemens.Welrator.HwConfiguration.Basics.Diagnostics;
using Siemens.Automation.ObjectFrame;
using Attributes = Siemens.Welrator.HwConfiguration.BusinessLogic.Constants.Attributes;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.Topology
{
	public class TopologyCompareService : IDlc, ITopologyCompareService
	{
		/// <summary>
		/// Text forms of "no value" in online data. m_EmptyMac is never compared when matching by
		/// MAC, m_EmptyIp is excluded from IP matches, and m_EmptyTypeId selects the candidates for
		/// step 3 of GetOnlineDevice.
		/// </summary>
		public const string m_EmptyMac = "00-00-00-00-00-00";
		public const string m_EmptyIp = "0.0.0.0";
		public const string m_EmptyTypeId = "0x00000000";
		/// <summary>
		/// Pattern used by IsVailidOrderNr: three hyphen-separated groups of eight (plus optional
		/// spaces), five and four characters, each group starting with a digit, two letters and a
		/// digit. For example, "1AB2 345-6CD78-9EF0" matches.
		/// </summary>
		private const string m_expression = "([0-9][a-zA-Z][a-zA-Z][0-9][ ]*[0-9][0-9][0-9])-([0-9][a-zA-Z][a-zA-Z][0-9][0-9])-([0-9][a-zA-Z][a-zA-Z][0-9])";
		/// <summary>
		/// Wildcards accepted in an offline order number by DoOrderNumbersMatch. '*', 'x', 'y' and
		/// 'z' each stand for exactly one character, and '%' stands for any run of characters,
		/// including none. Only lowercase x, y and z act as wildcards, because the string
		/// replacement in DoOrderNumbersMatch is case-sensitive.
		/// </summary>
		internal const char c_SingleWildCardCharacter = '*';
		internal const char c_SingleWildCardCharacter_x = 'x';
		internal const char c_SingleWildCardCharacter_y = 'y';
		internal const char c_SingleWildCardCharacter_z = 'z';
		internal const char c_MultiWildCardCharacter = '%';
		/// <summary>
		/// Compared with the PnVendorId attribute in IsThirdParty. Any other value, including the
		/// -1 read when the attribute is missing, makes the item third party.
		/// </summary>
		private const int s_siemensVendorID = 0x2a;
		/// <summary>
		/// Set by Attach and exposed through WorkingContext. The matching and assignment code in
		/// this class does not read it.
		/// </summary>
		private IWorkingContext m_WorkingContext;

		public TopologyCompareService()
		{
		}

		/// <summary>
		/// Searches the modules in enumeration order and returns the first port whose
		/// PortNumberInModule equals portNumber. When considerModuleNumber is false, the module
		/// number is ignored, so the first module that has such a port wins. The out value is null
		/// whenever false is returned.
		/// </summary>
		[SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes")]
		internal static bool TryGetMatchingOnlinePort(int portNumber, int moduleNumber, bool considerModuleNumber, IEnumerable<IOnlineModuleData> modules, out IOnlinePortData onlinePortData)
		{
			if (modules == null)
			{
				throw new ArgumentNullException("modules");
			}
			onlinePortData = null;
			foreach (IOnlineModuleData mData in modules)
			{
				// Module filter is applied only when requested; inside a matching module the ports
				// are scanned in their own order.
				if (!considerModuleNumber || (moduleNumber == mData.ModuleNumber))
				{
					foreach (IOnlinePortData pData in mData.Ports)
					{
						if (pData.PortNumberInModule == portNumber)
						{
							onlinePortData = pData;
							return true;
						}
					}
				}
			}
			return false;
		}

		/// <summary>
		/// Tries three strategies in order and returns the first positive result. It returns 0 when
		/// port is null or no strategy gives a positive number. The container strategy yields 0 for
		/// ports held by a module, so those ports fall through to the direct PnPortNumber read.
		/// Only if that also fails is the number counted from the port's position among its
		/// container's elements.
		/// </summary>
		internal static int GetPortNumberInModule(IConfigObject port)
		{
			if (port == null)
			{
				return 0;
			}
			int portNumber = TryGetPnPortNumberByContainerStrategy(port);
			if (portNumber > 0)
			{
				return portNumber;
			}

			portNumber = TryGetPnPortNumber(port);
			if (portNumber > 0)
			{
				return portNumber;
			}

			portNumber = CalculatePortNumberByContainerElements(port);
			if (portNumber > 0)
			{
				return portNumber;
			}

			return 0;
		}

		/// <summary>
		/// Determines if the online device has an order number which matches the offline order number by using wildcards.
		/// </summary>
		/// <param name="offlineOrderNr">Order number of the offline device</param>
		/// <param name="onlineOrderNr">Order number of the online device</param>
		/// <param name="isThirdParty">true, if the offline device item is a third party device</param>
		/// <returns>A boolean value indicating, whether the order numbers match or not</returns>
		internal static bool DoOrderNumbersMatch(string offlineOrderNr, string onlineOrderNr, bool isThirdParty = false)
		{
			// A third-party item with no offline order number accepts any online order number.
			if (isThirdParty && offlineOrderNr.IsNullOrEmpty())
			{
				return true;
			}

			// With either side null or empty, no pattern is built. Equal values match, and an
			// offline value that does not look like a valid order number (empty included) matches
			// anything. Only a well-formed offline number against an empty online one fails. For
			// example, offline "" with online "1AB2 345-6CD78-9EF0" gives true, while the reverse
			// gives false.
			if (string.IsNullOrEmpty(offlineOrderNr) || string.IsNullOrEmpty(onlineOrderNr))
			{
				if (offlineOrderNr == onlineOrderNr)
				{
					return true;
				}
				if (!IsVailidOrderNr(offlineOrderNr))
				{
					return true;
				}
				return false;
			}

			// Escaped forms of the wildcard characters, so they can still be found after
			// Regex.Escape has run over the whole offline number. '*' becomes "\*", while 'x',
			// 'y', 'z' and '%' come back unchanged.
			string singleWildCardString = Regex.Escape(new string(c_SingleWildCardCharacter, 1));
			string singleWildCardString_x = Regex.Escape(new string(c_SingleWildCardCharacter_x, 1));
			string singleWildCardString_y = Regex.Escape(new string(c_SingleWildCardCharacter_y, 1));
			string singleWildCardString_z = Regex.Escape(new string(c_SingleWildCardCharacter_z, 1));
			string multiWildCardString = Regex.Escape(new string(c_MultiWildCardCharacter, 1));
			string replacedOfflineOrderNr;
			string replacedOnlineOrderNr;
			RegexOptions regexOptions = RegexOptions.IgnoreCase | RegexOptions.Compiled;

			try
			{
				// Whitespace and hyphens are removed from both numbers, so layout differences do
				// not matter. The offline number is then escaped, each single wildcard is replaced
				// by "." and '%' by ".*", and the result is anchored. Example: "AB-1x3%" becomes
				// "AB1x3%", then "^AB1.3.*$". This matches online "ab-1239" (stripped to "ab1239")
				// because the pattern ignores case.
				replacedOfflineOrderNr = Regex.Replace(offlineOrderNr, @"\s", string.Empty, regexOptions, RegexTimeoutValues.SimplePattern);
				replacedOfflineOrderNr = Regex.Replace(replacedOfflineOrderNr, @"-", string.Empty, regexOptions, RegexTimeoutValues.SimplePattern);
				replacedOfflineOrderNr = Regex.Escape(replacedOfflineOrderNr);
				replacedOfflineOrderNr = replacedOfflineOrderNr.Replace(singleWildCardString, ".");
				replacedOfflineOrderNr = replacedOfflineOrderNr.Replace(singleWildCardString_x, ".");
				replacedOfflineOrderNr = replacedOfflineOrderNr.Replace(singleWildCardString_y, ".");
				replacedOfflineOrderNr = replacedOfflineOrderNr.Replace(singleWildCardString_z, ".");
				replacedOfflineOrderNr = System.String.Concat("^", replacedOfflineOrderNr.Replace(multiWildCardString, ".*"), "$");

				replacedOnlineOrderNr = Regex.Replace(onlineOrderNr, @"\s", string.Empty, regexOptions, RegexTimeoutValues.SimplePattern);
				replacedOnlineOrderNr = Regex.Replace(replacedOnlineOrderNr, @"-", string.Empty, regexOptions, RegexTimeoutValues.SimplePattern);

				// The offline number is the pattern and the online number the subject, so
				// wildcards only work on the offline side; a '*' in the online number is just a
				// character.
				Regex compareRegion = new Regex(replacedOfflineOrderNr, regexOptions, RegexTimeoutValues.ModeratePattern);
				return compareRegion.IsMatch(replacedOnlineOrderNr);
			}
			catch (TimeoutException)
			{
				return false;
			}
		}

		/// <summary>
		/// Builds the numeric type ID with the vendor ID in the upper 16 bits and the device ID in
		/// the lower bits. For example, vendor 0x2A and device 0x0202 give 0x002A0202.
		/// </summary>
		internal static int GetTypeId(ILeanConfigObject offlineDeviceItem)
		{
			if (offlineDeviceItem == null)
			{
				throw new ArgumentNullException("offlineDeviceItem");
			}

			ILeanConfigObject offlineNodeIf = ((IConfigObject)offlineDeviceItem).LinkAccess.GetLinkedObject((int)BaseDeviceItemData.Container) as ILeanConfigObject;
			// When the containing node interface has PnCustomizationEnabled, the customized vendor
			// and device IDs stored on that interface replace the item's own attributes.
			if ((offlineNodeIf != null) && ((IConfigObject)offlineNodeIf).AttributeAccess.GetAnyAttribute<bool>(Attributes.NodeIF.PnCustomizationEnabled, new
				AttributeAccessCode(), false))
			{
				int venodrIDofNodeIF = ((IConfigObject)offlineNodeIf).AttributeAccess.GetAnyAttribute<int>(Attributes.NodeIF.PnVendorIdCustomized, new
					AttributeAccessCode(), -1);
				int deviceIDofNodeIF = ((IConfigObject)offlineNodeIf).AttributeAccess.GetAnyAttribute<int>(Attributes.NodeIF.PnDeviceIdCustomized, new
					AttributeAccessCode(), -1);

				return venodrIDofNodeIF << 16 | deviceIDofNodeIF;
			}
			else
			{
				int venodrID = offlineDeviceItem.GetAttributeLean<int>(Attributes.NodeIF.PnVendorId, new
					AttributeAccessCode(), -1);
				int deviceID = offlineDeviceItem.GetAttributeLean<int>(Attributes.NodeIF.PnDeviceId, new
					AttributeAccessCode(), -1);

				return venodrID << 16 | deviceID;
			}
		}

		/// <summary>
		/// Formats the ID as "0x" plus eight uppercase hex digits, so 0x002A0202 gives
		/// "0x002A0202". This is the form compared case-insensitively against each online device's
		/// Type in GetOnlDevices_SameTypeID.
		/// </summary>
		internal static string GetTypeIdAsString(ILeanConfigObject offlineDeviceItem)
		{
			return string.Format(CultureInfo.InvariantCulture, "0x{0:X8}", GetTypeId(offlineDeviceItem));
		}

		/// <summary>
		/// Reads only the item's own PnVendorId, not the customized vendor ID that GetTypeId may
		/// use.
		/// </summary>
		internal static bool IsThirdParty(ILeanConfigObject offlineDeviceItem)
		{
			return offlineDeviceItem.GetAttributeLean<int>(Attributes.NodeIF.PnVendorId, new AttributeAccessCode(), -1) != s_siemensVendorID;
		}

		/// <summary>
		/// Accepts either an IOnlineDeviceData or an IOnlineRemotePartnerData. For a remote
		/// partner, the linked Device's values are preferred when that device is known. Any other
		/// object leaves all three values empty and returns false. The criteria are tried in the
		/// order name, MAC address, IP address, and the first one that matches returns true.
		/// </summary>
		internal static bool OnlineOfflineDeviceMatch(object onlineDeviceItem, ILeanConfigObject offlineDeviceItem)
		{
			string onlDeviceName = string.Empty;
			string onlMacAddress = string.Empty;
			string onlIpAddress = string.Empty;

			IOnlineDeviceData onDevice = onlineDeviceItem as IOnlineDeviceData;
			if (onDevice != null)
			{
				onlDeviceName = onDevice.Name;
				onlMacAddress = onDevice.MacAddress;
				onlIpAddress = onDevice.IPAddress;
			}
			else
			{
				IOnlineRemotePartnerData onPeerDevice = onlineDeviceItem as IOnlineRemotePartnerData;
				if (onPeerDevice != null)
				{
					onlDeviceName = (onPeerDevice.Device == null) ? onPeerDevice.DeviceName : onPeerDevice.Device.Name;
					onlMacAddress = (onPeerDevice.Device == null) ? onPeerDevice.MacAddress : onPeerDevice.Device.MacAddress;
					onlIpAddress = (onPeerDevice.Device == null) ? onPeerDevice.DeviceIPAddress : onPeerDevice.Device.IPAddress;
				}
			}

			if (!string.IsNullOrEmpty(onlDeviceName))
			{
				if (HaveSameProfinetDeviceName(onlDeviceName, offlineDeviceItem))
				{
					return true;
				}
			}

			if (!string.IsNullOrEmpty(onlMacAddress))
			{
				// The m_EmptyMac placeholder is never compared against the offline node.
				if (!string.Equals(onlMacAddress, m_EmptyMac, StringComparison.OrdinalIgnoreCase))
				{
					IConfigBase offNode = offlineDeviceItem.GetNode();
					if (offNode != null)
					{
						long offMacValue = offNode.GetNodeMacAddress();
						// Renders the low 48 bits of the node MAC as six hyphen-separated
						// uppercase hex pairs. Each nibble is formatted separately, so leading
						// zeros are kept. For example, 0x0A1B2C3D4E5F becomes "0A-1B-2C-3D-4E-5F",
						// which is then compared with the online string ignoring case.
						string offMacAdress = string.Format(CultureInfo.InvariantCulture, "{0:X}{1:X}-", (offMacValue >> 44) & 0xF, (offMacValue >> 40) & 0xF) +
										string.Format(CultureInfo.InvariantCulture, "{0:X}{1:X}-", (offMacValue >> 36) & 0xF, (offMacValue >> 32) & 0xF) +
										string.Format(CultureInfo.InvariantCulture, "{0:X}{1:X}-", (offMacValue >> 28) & 0xF, (offMacValue >> 24) & 0xF) +
										string.Format(CultureInfo.InvariantCulture, "{0:X}{1:X}-", (offMacValue >> 20) & 0xF, (offMacValue >> 16) & 0xF) +
										string.Format(CultureInfo.InvariantCulture, "{0:X}{1:X}-", (offMacValue >> 12) & 0xF, (offMacValue >> 8) & 0xF) +
										string.Format(CultureInfo.InvariantCulture, "{0:X}{1:X}", (offMacValue >> 4) & 0xF, offMacValue & 0xF);

						if (string.Compare(offMacAdress, onlMacAddress, StringComparison.OrdinalIgnoreCase) == 0)
						{
							return true;
						}
					}
				}
			}
			if (!string.IsNullOrEmpty(onlIpAddress))
			{
				// The IP address is compared only when IsIpSuiteSetViaOtherPath is false for the
				// offline item. The offline address is produced in dotted decimal form by
				// GetFormattedIPAddress.
				if (!IsIpSuiteSetViaOtherPath(offlineDeviceItem) &&
					string.Compare(GetFormattedIPAddress(offlineDeviceItem), onlIpAddress, StringComparison.OrdinalIgnoreCase) == 0)
				{
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// Checks whether an online remote partner points at the same module and port as the
		/// offline partner port. The port's container is taken as the module, except that when the
		/// container is interfaceOfPort itself, the walk goes one level higher. The module's
		/// PositionNumber must equal the online ModuleNumber, and GetPortNumberInModule must equal
		/// PortNumberInModule. For example, position 0 with port number 2 matches online module 0,
		/// port 2.
		/// </summary>
		internal static bool OnlineOfflineRemotePartnerMatch(IOnlineRemotePartnerData onlineRemotePartner, IConfigBase interfaceOfPort, IConfigObject partnerPort)
		{
			ILeanConfigObject offlinePartnerPort = partnerPort.LinkAccess.GetLinkedObject((int)DeviceItemData.Container) as ILeanConfigObject;
			if (offlinePartnerPort == null)
			{
				return false;
			}
			// Identity is compared by core object Id, not by reference.
			if (offlinePartnerPort.ConfigObject.CoreObject.Id == interfaceOfPort.CoreObject.Id)
			{
				offlinePartnerPort = offlinePartnerPort.LinkAccess.GetLinkedObject((int)DeviceItemData.Container) as ILeanConfigObject;
			}
			if (offlinePartnerPort == null)
			{
				return false;
			}

			//check if the other remote partner match
			int offModNumber = offlinePartnerPort.GetAttributeLean<int>(Attributes.DeviceItem.PositionNumber, new AttributeAccessCode(), -1);
			// A missing PositionNumber reads as -1, and a port without a number gives 0, so such
			// items only match online values that are the same.
			int offPortNumberInMod = GetPortNumberInModule(partnerPort);
			if (offModNumber == onlineRemotePartner.ModuleNumber &&
				offPortNumberInMod == onlineRemotePartner.PortNumberInModule)
			{
				return true;
			}

			return false;
		}

		/// <summary>
		/// Tries several name comparisons against the online name and returns true on the first
		/// hit. First, the encoded name of the interface owner is compared exactly with the raw
		/// online name. Then the item name, the owner name, "owner.item" and finally the generated
		/// unencoded station name are compared with the decoded online name, all ignoring case. An
		/// online name that decodes to empty never matches.
		/// </summary>
		private static bool HaveSameProfinetDeviceName(string onlDeviceName, ILeanConfigObject offDeviceItem)
		{
			if (offDeviceItem == null)
			{
				return false;
			}

			if (string.IsNullOrEmpty(onlDeviceName))
			{
				return false;
			}
			string onlProfinetDeviceName;
			// The online name arrives encoded; comparisons below, other than the encoded-interface
			// check, use this decoded form.
			PnNameOfStationConverter.DecodePnNameOfStation(onlDeviceName, out onlProfinetDeviceName);
			if (string.IsNullOrEmpty(onlProfinetDeviceName))
			{
				return false;
			}

			string encodedInterface = GetOfflineInterfaceNameEncoded(offDeviceItem);
			if (!string.IsNullOrEmpty(encodedInterface))
			{
				if (onlDeviceName.Equals(encodedInterface))
				{
					return true;
				}
			}

			string offDeviceItemName = offDeviceItem.GetAttributeLean<string>(Attributes.Object.Name, new AttributeAccessCode(), string.Empty);
			if (0 == string.Compare(offDeviceItemName, onlProfinetDeviceName, StringComparison.OrdinalIgnoreCase))
			{
				return true;
			}

			// The parent's name covers the case where the online name was given to the whole
			// device rather than to the interface item.
			ILeanConfigObject owner = NavigationUtilities.GetParent(offDeviceItem) as ILeanConfigObject;
			if (owner != null)
			{
				string ownerName = owner.GetAttributeLean<string>(Attributes.Object.Name, new AttributeAccessCode(), string.Empty);
				if (!string.IsNullOrEmpty(ownerName) &&
					0 == string.Compare(ownerName, onlProfinetDeviceName, StringComparison.OrdinalIgnoreCase))
				{
					return true;
				}

				if (!string.IsNullOrEmpty(ownerName))
				{
					// Example: owner "Dev1" and item "If1" give "Dev1.If1".
					string offDeviceNameComplete = ownerName + "." + offDeviceItemName;
					if (!string.IsNullOrEmpty(offDeviceNameComplete) &&
						0 == string.Compare(offDeviceNameComplete, onlProfinetDeviceName, StringComparison.OrdinalIgnoreCase))
					{
						return true;
					}
				}
			}

			//as last resort check unencoded name
			string offProfinetDeviceNameUnencoded;
			// Last comparison uses the station name generated from the offline item itself.
			PnNameOfStationUtilities.GenerateUnencodedPnNameOfStation(offDeviceItem, out offProfinetDeviceNameUnencoded);
			if (0 == string.Compare(offProfinetDeviceNameUnencoded, onlProfinetDeviceName, StringComparison.OrdinalIgnoreCase))
			{
				return true;
			}
			return false; //no match
		}

		/// <summary>
		/// Compares the online IP string exactly (ordinal, case-sensitive) with the offline node
		/// address formatted by GetFormattedIPAddress. It does not consult
		/// IsIpSuiteSetViaOtherPath.
		/// </summary>
		public static bool HaveSameIpAddress(string onlIpAddress, IConfigBase offDeviceItem)
		{
			if (string.IsNullOrEmpty(onlIpAddress))
			{
				return false;
			}
			if (offDeviceItem == null)
			{
				return false;
			}
			return onlIpAddress.Equals(GetFormattedIPAddress(offDeviceItem));
		}

		/// <summary>
		/// Returns true when the item's first node says the IP suite is set elsewhere: either
		/// via-other-path flag is set, or the IP configuration is DHCP or IEC. It returns false for
		/// items that are not base device items, have no nodes, or whose node yields no expando
		/// attribute set.
		/// </summary>
		public static bool IsIpSuiteSetViaOtherPath(IConfigBase interfaceDeviceItem)
		{
			if (interfaceDeviceItem == null)
			{
				return false;
			}

			IObjectTypeInfo typeInfo = interfaceDeviceItem.CoreObject.GetObjectType();
			if (typeInfo == null)
			{
				return false;
			}
			if (!typeInfo.IsTypeOf(BaseDeviceItemData.FullName))
			{
				return false;
			}
			// Nodes are read with links expanded, and only the first node is inspected. The
			// collection is disposed when the block ends.
			using (ICoreObjectCollection childCoreObjects = interfaceDeviceItem.CoreObject.GetLinkedObjects(DeviceItemData.DeviceItemNodes,
				GetLinkedObjectsFlags.LinksExpanded))
			{
				if ((childCoreObjects == null) || (!childCoreObjects.ToArray().Any()))
				{
					return false;
				}
				// The node flags are read from the expando attribute set, through a generic
				// attribute set opened for read and write.
				IAttributeSetInfo ipConfigAttrSetInfo = childCoreObjects[0].GetObjectType().AttributeSets[typeof(IPersistentExpandoData).FullName];
				IGenericAttributeSet ipConfigAttrSet = (IGenericAttributeSet)childCoreObjects[0].GetAttributeSet(ipConfigAttrSetInfo,
					GenericInterfaceMode.ReadWrite, GenericAccessMode.Safe);
				if (ipConfigAttrSet == null)
				{
					return false;
				}
				if ((bool)ipConfigAttrSet.GetAttribute(Attributes.Node.PnIoIpSuiteViaOtherPath))
				{
					return true;
				}
				if ((bool)ipConfigAttrSet.GetAttribute(Attributes.Node.PnPnIpSuiteViaOtherPath))
				{
					return true;
				}
				NodeIPConfiguration ipConfigurationValue = (NodeIPConfiguration)ipConfigAttrSet.GetAttribute(Attributes.Node.NodeIPConfiguration);
				if ((ipConfigurationValue == NodeIPConfiguration.DHCP) || (ipConfigurationValue == NodeIPConfiguration.IEC))
				{
					return true;
				}
			}

			return false;
		}

		/// <summary>
		/// Returns the PnPortNumber attribute of a port. It returns 0 for non-ports, for a missing
		/// attribute access, for a missing attribute (read as -1) and for a ConfigException while
		/// reading.
		/// </summary>
		private static int TryGetPnPortNumber(IConfigObject port)
		{
			if ((port == null) || !DeviceItemType.IsPort(port))
			{
				return 0;
			}

			IAttributeAccess portAttributeAccess = port.ConfigObject.AttributeAccess;
			if (portAttributeAccess == null)
			{
				return 0;
			}

			int portNumber;
			try
			{
				portNumber = portAttributeAccess.GetAnyAttribute<int>(Attributes.Port.PnPortNumber, new AttributeAccessCode(), -1);
				if (portNumber < 0)
				{
					return 0;
				}
			}
			catch (ConfigException)
			{
				portNumber = 0;
			}

			return portNumber;
		}

		/// <summary>
		/// Reads the same attribute as TryGetPnPortNumber, but only for ports whose container
		/// exists and is not a module. Otherwise it returns 0.
		/// </summary>
		private static int TryGetPnPortNumberByContainerStrategy(IConfigObject port)
		{
			if ((port == null) || !DeviceItemType.IsPort(port))
			{
				return 0;
			}

			ILeanConfigObject container = TryGetContainerOfPort(port);
			if (container == null)
			{
				return 0;
			}

			//in case the container is a module the port number for the online topology is allways zero because the ports are allways outside port
			if (DeviceItemType.IsModule(container))
			{
				return 0;
			}

			int portNumber = TryGetPnPortNumber(port);
			if (portNumber < 0)
			{
				return 0;
			}
			return portNumber;
		}

		/// <summary>
		/// Numbers ports by their order among the container's Elements, starting at 1 and counting
		/// only elements that are ports. For Elements [interface, portA, portB], portB gets 2
		/// because the interface is not counted. Returns 0 when the port is not among the elements.
		/// </summary>
		private static int CalculatePortNumberByContainerElements(IConfigObject port)
		{
			if ((port == null) || !DeviceItemType.IsPort(port))
			{
				return 0;
			}

			ILeanConfigObject container = TryGetContainerOfPort(port);
			if (container == null)
			{
				return 0;
			}

			int tmpPosNum = 1;
			using (IConfigLinkCollection portCollection = ((IConfigObject)container).LinkAccess.GetLinkCollection((int)DeviceItemData.Elements))
			{
				foreach (ILeanConfigObject portItem in portCollection)
				{
					// The match is checked before counting, so the port itself never increases its
					// own number.
					if (portItem.ConfigObject.CoreObject.Id == port.ConfigObject.CoreObject.Id)
					{
						return tmpPosNum;
					}
					if (DeviceItemType.IsPort(portItem))
					{
						tmpPosNum++;
					}
				}
			}

			return 0;
		}

		/// <summary>
		/// Returns the Container link of the port as an ILeanConfigObject. It returns null when
		/// there is no link access or the linked object is not of that type.
		/// </summary>
		private static ILeanConfigObject TryGetContainerOfPort(IConfigObject port)
		{
			ILinkAccess portLinkAccess = port.LinkAccess;
			if (portLinkAccess == null)
			{
				return null;
			}

			return portLinkAccess.GetLinkedObject((int)DeviceItemData.Container) as ILeanConfigObject;
		}

		/// <summary>
		/// Stores the context and always reports success; it throws only for a null context.
		/// </summary>
		public bool Attach(IWorkingContext workingContext)
		{
			if (workingContext == null)
			{
				throw new ArgumentNullException("workingContext");
			}
			m_WorkingContext = workingContext;
			return true;
		}

		/// <summary>
		/// Unloading is always allowed, since the service keeps nothing but the working context.
		/// </summary>
		public PreDetachResults CanUnload
		{
			get { return PreDetachResults.Ok; }
		}

		public string ClassName
		{
			get { return GetType().Name; }
		}

		/// <summary>
		/// Creates a fresh instance attached to the given context. The working context is the only
		/// instance state, so nothing else needs copying.
		/// </summary>
		public IDlc Clone(IWorkingContext workingContext)
		{
			if (workingContext == null)
			{
				throw new ArgumentNullException("workingContext");
			}
			TopologyCompareService clone = new TopologyCompareService();
			if (!clone.Attach(workingContext))
			{
				throw new DlcManagerException("TopologyCompareService.Attach method failed");
			}
			return clone;
		}

		/// <summary>
		/// The remaining lifecycle hooks have no work to do.
		/// </summary>
		public void Detach()
		{
		}

		public void PostAttach()
		{
		}

		public void PreDetach()
		{
		}

		public IWorkingContext WorkingContext
		{
			get { return m_WorkingContext; }
		}

		/// <summary>
		/// Gets the match-info for the specified online device relative to the specified offline device.
		/// </summary>
		/// <param name="offlineDeviceItem">Offline device</param>
		/// <param name="onlineDeviceData">Online device</param>
		/// <param name="isAutoAssigned">
		/// A value indicating whether the match was found by the auto-assign algorithm or user made the manual assignment.
		/// </param>
		/// <returns>The match-info</returns>
		public IDeviceMatchInfo GetMatchInfo(ILeanConfigObject offlineDeviceItem, IOnlineDeviceData onlineDeviceData, bool isAutoAssigned = true)
		{
			if (offlineDeviceItem == null)
			{
				throw new ArgumentNullException("offlineDeviceItem");
			}
			if (onlineDeviceData == null)
			{
				throw new ArgumentNullException("onlineDeviceData");
			}

			// All port comparison happens inside DeviceMatchInfo; this method only validates the
			// arguments and wraps them.
			return new DeviceMatchInfo(offlineDeviceItem, onlineDeviceData, isAutoAssigned);
		}

		/// <summary>
		/// Gets the online devices which are matching the specified offline device item.
		/// </summary>
		/// <param name="offlineDeviceItem">Offline device item</param>
		/// <param name="availableOnlineDeviceData">The available online device data.</param>
		/// <returns>
		/// An <see cref="IEnumerable"/> containing all online device data which are matching the specified offline device item. 
		/// The matching online devices are sorted from the best to the worst (like listed in the compare dialog).
		/// </returns>
		public IEnumerable<IOnlineDeviceData> GetPossibleOnlineDeviceData(ILeanConfigObject offlineDeviceItem,
			IEnumerable<IOnlineDeviceData> availableOnlineDeviceData)
		{
			if (offlineDeviceItem == null)
			{
				throw new ArgumentNullException("offlineDeviceItem");
			}
			if (availableOnlineDeviceData == null)
			{
				throw new ArgumentNullException("availableOnlineDeviceData");
			}

			// Stays null when no candidate is found, so callers receive null rather than an empty
			// sequence. Otherwise it holds a materialized list.
			ICollection<IOnlineDeviceData> possibleOnlDevices = null;
			GetOnlineDeviceData(offlineDeviceItem, availableOnlineDeviceData, false, ref possibleOnlDevices);
			return possibleOnlDevices;
		}

		/// <summary>
		/// Gets the adapters for the online device.
		/// </summary>
		/// <param name="onlineDeviceData">Online device</param>
		/// <param name="requestedAdapters">The requested adapters.</param>
		/// <returns>An enumeration containing all property-adapters of the specified online device</returns>
		public IEnumerable<IPropertyAdapter> GetPropertyAdaptersOfOnlineDevice(IOnlineDeviceData onlineDeviceData, IEnumerable<string> requestedAdapters)
		{
			if (onlineDeviceData == null)
			{
				throw new ArgumentNullException("onlineDeviceData");
			}
			if (requestedAdapters == null)
			{
				throw new ArgumentNullException("requestedAdapters");
			}

			// Each requested column yields one read-only, enabled adapter with an empty-string
			// default. Names not handled by the switch produce no adapter, so the result can be
			// shorter than requestedAdapters.
			List<IPropertyAdapter> propertyAdapters = new List<IPropertyAdapter>();

			foreach (string strRequestedAdapter in requestedAdapters)
			{
				SimplePropertyAdapter tAdapter = null;

				switch (strRequestedAdapter)
				{
					case ProjectTreeColumnDescriptions.Column_TopoTable_OnlineObject_DevicePort:
					case ProjectTreeColumnDescriptions.Column_TopoTable_OnlineObject_Device:
						tAdapter = new SimplePropertyAdapter(strRequestedAdapter, typeof(string)) { PropertyValue = string.Empty };
						string name;

						// Device and DevicePort columns show the decoded PROFINET name. A name
						// that decodes to empty keeps the empty default.
						PnNameOfStationConverter.DecodePnNameOfStation(onlineDeviceData.Name, out name);
						if (!string.IsNullOrEmpty(name))
						{
							tAdapter.PropertyValue = name;
						}
						break;

					case ProjectTreeColumnDescriptions.Column_TopoTable_OnlineObject_IPAddress:
						tAdapter = new SimplePropertyAdapter(strRequestedAdapter, typeof(string)) { PropertyValue = string.Empty };
						if (!string.IsNullOrEmpty(onlineDeviceData.IPAddress))
						{
							tAdapter.PropertyValue = onlineDeviceData.IPAddress;
						}
						break;

					case ProjectTreeColumnDescriptions.Column_TopoTable_OnlineObject_Type:
						tAdapter = new SimplePropertyAdapter(strRequestedAdapter, typeof(string)) { PropertyValue = string.Empty };
						// Shown as "TypeName [Type]", for example "Switch [0x002A0202]". It is
						// filled only when TypeName is set.
						if (!string.IsNullOrEmpty(onlineDeviceData.TypeName))
						{
							tAdapter.PropertyValue = onlineDeviceData.TypeName + " [" + onlineDeviceData.Type + "]";
						}
						break;

					case ProjectTreeColumnDescriptions.Column_TopoTable_OnlineObject_OrderNumber:
						tAdapter = new SimplePropertyAdapter(strRequestedAdapter, typeof(string)) { PropertyValue = string.Empty };
						if (!string.IsNullOrEmpty(onlineDeviceData.Mlfb))
						{
							tAdapter.PropertyValue = onlineDeviceData.Mlfb;
						}
						break;
				}

				if (tAdapter != null)
				{
					tAdapter.ReadOnly = true;
					tAdapter.Enable = true;
					propertyAdapters.Add(tAdapter);
				}
			}
			return propertyAdapters;
		}

		/// <summary>
		/// Gets the adapters for the online port.
		/// </summary>
		/// <param name="onlinePortData">Online port</param>
		/// <param name="requestedAdapters">The requested adapters.</param>
		/// <returns>An enumeration containing all property-adapters of the specified online port</returns>
		public IEnumerable<IPropertyAdapter> GetPropertyAdaptersOfOnlinePort(IOnlinePortData onlinePortData, IEnumerable<string> requestedAdapters)
		{
			if (onlinePortData == null)
			{
				throw new ArgumentNullException("onlinePortData");
			}
			if (requestedAdapters == null)
			{
				throw new ArgumentNullException("requestedAdapters");
			}

			List<IPropertyAdapter> propertyAdapters = new List<IPropertyAdapter>();

			foreach (string strRequestedAdapter in requestedAdapters)
			{
				SimplePropertyAdapter tAdapter = null;
				switch (strRequestedAdapter)
				{
					case ProjectTreeColumnDescriptions.Column_TopoTable_OnlineObject_DevicePort:
					case ProjectTreeColumnDescriptions.Column_TopoTable_OnlineObject_Port:
						tAdapter = new SimplePropertyAdapter(strRequestedAdapter, typeof(string)) { PropertyValue = string.Empty };
						if (!string.IsNullOrEmpty(onlinePortData.Name))
						{
							tAdapter.PropertyValue = onlinePortData.Name;
						}
						break;

					case ProjectTreeColumnDescriptions.Column_TopoTable_OnlineObject_CableData:
						tAdapter = new SimplePropertyAdapter(strRequestedAdapter, typeof(string)) { PropertyValue = string.Empty };
						string cableData = GetCableDataAsString(onlinePortData);
						if (!string.IsNullOrEmpty(cableData))
						{
							tAdapter.PropertyValue = cableData;
						}
						break;

					case ProjectTreeColumnDescriptions.Column_TopoTable_OnlineObject_Interconnection:
						// This column holds a bitmap instead of text, chosen by whether the port
						// reports any remote partner. Each icon is disposed once converted, and
						// the bitmap produced by ToBitmap stays in the adapter.
						tAdapter = new SimplePropertyAdapter(strRequestedAdapter, typeof(Bitmap))
						{
							TypeConverter = TypeDescriptor.GetConverter(typeof(Bitmap))
						};
						if ((onlinePortData.RemotePartners != null) && onlinePortData.RemotePartners.Any())
						{
							using (Icon conIcon = PNFunctions.ICO_HWCN_INTERCONNECTION)
							{
								tAdapter.PropertyValue = conIcon.ToBitmap();
							}
						}
						else
						{
							using (Icon noConIcon = PNFunctions.ICO_HWCN_NO_INTERCONNECTION)
							{
								tAdapter.PropertyValue = noConIcon.ToBitmap();
							}
						}
						break;

					case ProjectTreeColumnDescriptions.Column_TopoTable_OnlineObject_PartnerPort:
						tAdapter = new SimplePropertyAdapter(strRequestedAdapter, typeof(string)) { PropertyValue = string.Empty };
						// Partner columns on a port use only the first remote partner, even if
						// several are reported.
						if (onlinePortData.RemotePartners != null && onlinePortData.RemotePartners.Any())
						{
							IOnlineRemotePartnerData partnerData = onlinePortData.RemotePartners.FirstOrDefault();
							if (!string.IsNullOrEmpty(partnerData?.PortName))
							{
								tAdapter.PropertyValue = partnerData.PortName;
							}
						}
						break;

					case ProjectTreeColumnDescriptions.Column_TopoTable_OnlineObject_PartnerIPAddress:
						tAdapter = new SimplePropertyAdapter(strRequestedAdapter, typeof(string)) { PropertyValue = string.Empty };
						if (onlinePortData.RemotePartners != null && onlinePortData.RemotePartners.Any())
						{
							IOnlineRemotePartnerData partnerData = onlinePortData.RemotePartners.FirstOrDefault();
							if (!string.IsNullOrEmpty(partnerData?.DeviceIPAddress))
							{
								tAdapter.PropertyValue = partnerData.DeviceIPAddress;
							}
						}
						break;
					case ProjectTreeColumnDescriptions.Column_TopoTable_OnlineObject_PartnerDevice:
					case ProjectTreeColumnDescriptions.Column_TopoTable_OnlineObject_PartnerDeviceName:
						tAdapter = new SimplePropertyAdapter(strRequestedAdapter, typeof(string)) { PropertyValue = string.Empty };
						if (onlinePortData.RemotePartners != null && onlinePortData.RemotePartners.Any())
						{
							IOnlineRemotePartnerData partnerData = onlinePortData.RemotePartners.FirstOrDefault();
							if (!string.IsNullOrEmpty(partnerData?.DeviceName))
							{
								string profinetDeviceName;
								PnNameOfStationConverter.DecodePnNameOfStation(partnerData.DeviceName, out profinetDeviceName);
								tAdapter.PropertyValue = profinetDeviceName;
							}
						}
						break;

					case ProjectTreeColumnDescriptions.Column_TopoTable_OnlineObject_PartnerOrderNumber:
						tAdapter = new SimplePropertyAdapter(strRequestedAdapter, typeof(string)) { PropertyValue = string.Empty };
						if (onlinePortData.RemotePartners != null && onlinePortData.RemotePartners.Any())
						{
							IOnlineRemotePartnerData partnerData = onlinePortData.RemotePartners.FirstOrDefault();
							// Order number and type come from the partner's resolved Device, so
							// they stay empty when that device is unknown.
							if (!string.IsNullOrEmpty(partnerData?.Device?.Mlfb))
							{
								tAdapter.PropertyValue = partnerData.Device.Mlfb;
							}
						}
						break;

					case ProjectTreeColumnDescriptions.Column_TopoTable_OnlineObject_PartnerType:
						tAdapter = new SimplePropertyAdapter(strRequestedAdapter, typeof(string)) { PropertyValue = string.Empty };
						if (onlinePortData.RemotePartners != null && onlinePortData.RemotePartners.Any())
						{
							IOnlineRemotePartnerData partnerData = onlinePortData.RemotePartners.FirstOrDefault();
							if (!string.IsNullOrEmpty(partnerData?.Device?.TypeName))
							{
								tAdapter.PropertyValue = partnerData.Device.TypeName + " [" + partnerData.Device.Type + "]";
							}
						}
						break;
				}
				if (tAdapter != null)
				{
					tAdapter.ReadOnly = true;
					tAdapter.Enable = true;
					propertyAdapters.Add(tAdapter);
				}
			}
			return propertyAdapters;
		}

		/// <summary>
		/// Gets the adapters for the online remote partner.
		/// </summary>
		/// <param name="onlineRemotePartnerData">Online remote partner</param>
		/// <param name="requestedAdapters">The requested adapters.</param>
		/// <returns>An enumeration containing all property-adapters of the specified online remote partner</returns>
		public IEnumerable<IPropertyAdapter> GetPropertyAdaptersOfOnlineRemotePartner(IOnlineRemotePartnerData onlineRemotePartnerData, IEnumerable<string> requestedAdapters)
		{
			if (onlineRemotePartnerData == null)
			{
				throw new ArgumentNullException("onlineRemotePartnerData");
			}
			if (requestedAdapters == null)
			{
				throw new ArgumentNullException("requestedAdapters");
			}

			List<IPropertyAdapter> propertyAdapters = new List<IPropertyAdapter>();

			foreach (string strRequestedAdapter in requestedAdapters)
			{
				// Typed as the interface because the DevicePort case can return an adapter built
				// by GetPropertyAdaptersOfOnlinePort.
				IPropertyAdapter tAdapter = null;

				switch (strRequestedAdapter)
				{
					case ProjectTreeColumnDescriptions.Column_TopoTable_OnlineObject_PartnerPort:
						tAdapter = new SimplePropertyAdapter(strRequestedAdapter, typeof(string)) { PropertyValue = string.Empty };
						if (!string.IsNullOrEmpty(onlineRemotePartnerData.PortName))
						{
							tAdapter.PropertyValue = onlineRemotePartnerData.PortName;
						}
						break;

					case ProjectTreeColumnDescriptions.Column_TopoTable_OnlineObject_PartnerIPAddress:
						tAdapter = new SimplePropertyAdapter(strRequestedAdapter, typeof(string)) { PropertyValue = string.Empty };
						if (!string.IsNullOrEmpty(onlineRemotePartnerData.DeviceIPAddress))
						{
							tAdapter.PropertyValue = onlineRemotePartnerData.DeviceIPAddress;
						}
						break;

					case ProjectTreeColumnDescriptions.Column_TopoTable_OnlineObject_PartnerDevice:
					case ProjectTreeColumnDescriptions.Column_TopoTable_OnlineObject_PartnerDeviceName:
						tAdapter = new SimplePropertyAdapter(strRequestedAdapter, typeof(string)) { PropertyValue = string.Empty };
						string partnerName = onlineRemotePartnerData.DeviceName;
						// The device name falls back to the linked Device's Name when the partner
						// itself carries none.
						if (string.IsNullOrEmpty(partnerName) && (onlineRemotePartnerData.Device != null))
						{
							partnerName = onlineRemotePartnerData.Device.Name;
						}

						string profinetDeviceName;
						PnNameOfStationConverter.DecodePnNameOfStation(partnerName, out profinetDeviceName);
						if (!string.IsNullOrEmpty(profinetDeviceName))
						{
							tAdapter.PropertyValue = profinetDeviceName;
						}
						break;

					case ProjectTreeColumnDescriptions.Column_TopoTable_OnlineObject_PartnerOrderNumber:
						tAdapter = new SimplePropertyAdapter(strRequestedAdapter, typeof(string)) { PropertyValue = string.Empty };
						if (!string.IsNullOrEmpty(onlineRemotePartnerData.Device?.Mlfb))
						{
							tAdapter.PropertyValue = onlineRemotePartnerData.Device.Mlfb;
						}
						break;

					case ProjectTreeColumnDescriptions.Column_TopoTable_OnlineObject_CableData:
						tAdapter = new SimplePropertyAdapter(strRequestedAdapter, typeof(string)) { PropertyValue = string.Empty };
						// Cable data belongs to the local port (Parent) from which this partner
						// link is reported, not to the partner device.
						string cableData = GetCableDataAsString(onlineRemotePartnerData.Parent);
						if (!cableData.IsNullOrEmpty())
						{
							tAdapter.PropertyValue = cableData;
						}
						break;

					case ProjectTreeColumnDescriptions.Column_TopoTable_OnlineObject_DevicePort:
						// Delegates to the parent port's adapters, so this column shows exactly
						// what the port row shows, and the adapter arrives already read-only and
						// enabled.
						IEnumerable<IPropertyAdapter> portAdapters = GetPropertyAdaptersOfOnlinePort(onlineRemotePartnerData.Parent, new[] { strRequestedAdapter });
						if (portAdapters != null && portAdapters.Any())
						{
							tAdapter = portAdapters.First();
						}
						break;
					case ProjectTreeColumnDescriptions.Column_TopoTable_OnlineObject_PartnerType:
						tAdapter = new SimplePropertyAdapter(strRequestedAdapter, typeof(string)) { PropertyValue = string.Empty };
						if (!string.IsNullOrEmpty(onlineRemotePartnerData.Device?.TypeName))
						{
							tAdapter.PropertyValue = onlineRemotePartnerData.Device.TypeName + " [" + onlineRemotePartnerData.Device.Type + "]";
						}
						break;
				}

				if (tAdapter != null)
				{
					// The cast restores access to ReadOnly and Enable. Adapters of other types are
					// added unchanged.
					SimplePropertyAdapter simpleTAdapter = tAdapter as SimplePropertyAdapter;
					if (simpleTAdapter != null)
					{
						simpleTAdapter.ReadOnly = true;
						simpleTAdapter.Enable = true;
					}
					propertyAdapters.Add(tAdapter);
				}
			}
			return propertyAdapters;
		}

		/// <summary>
		/// Gets the unique online device matching the specified offline device which does not have an MRP-Name.
		/// </summary>
		/// <param name="offlineDeviceItem">Offline device item</param>
		/// <param name="availableOnlineDeviceData">The available online device data.</param>
		/// <returns>
		/// The first online device data which is matching the specified offline device item without an assigned MRP-Name; null if no matching online device was found.
		/// </returns>
		public IOnlineDeviceData GetUniqueOnlineDeviceData(ILeanConfigObject offlineDeviceItem,
			IEnumerable<IOnlineDeviceData> availableOnlineDeviceData)
		{
			if (offlineDeviceItem == null)
			{
				throw new ArgumentNullException("offlineDeviceItem");
			}
			if (availableOnlineDeviceData == null)
			{
				throw new ArgumentNullException("availableOnlineDeviceData");
			}
			ICollection<IOnlineDeviceData> possibleOnlDevices = null;
			// Auto-assign path: returns at most one device, or null when the rules find none.
			return GetOnlineDeviceData(offlineDeviceItem, availableOnlineDeviceData, true, ref possibleOnlDevices);
		}

		/// <summary>
		/// Assigns the online devices.
		/// </summary>
		/// <param name="onlineDeviceToDeviceItemAssignment">The assignment between the offline device and online device.</param>
		/// <param name="currentAssignments">All <see cref="IOnlineDeviceToDeviceItemAssignment"/> the list should traversed for removing the current assigned port from the offline devices as to be deleted partner.</param>
		/// <returns>
		/// true, if all port interconnections of the online device could be created at the specified offline device; otherwise, false.
		/// </returns>
		public bool AssignOnlineDeviceData(IOnlineDeviceToDeviceItemAssignment onlineDeviceToDeviceItemAssignment, IEnumerable<IOnlineDeviceToDeviceItemAssignment> currentAssignments)
		{
			// isSuccessful holds only the result of the last CreatePortInterconnection call, while
			// hasFailed remembers any failure. The return is therefore true only if at least one
			// interconnection was created and none failed. With no takeover connections, or none
			// whose ports resolve, it returns false.
			bool isSuccessful = false;
			bool hasFailed = false;

			if (onlineDeviceToDeviceItemAssignment == null)
			{
				throw new ArgumentNullException("onlineDeviceToDeviceItemAssignment");
			}

			foreach (IOnlineRemotePartnerData onPartner in onlineDeviceToDeviceItemAssignment.TakeOverConnections)
			{
				// The local offline port comes from the online port that reported the link. The
				// remote offline port comes from the offline item already assigned to the
				// partner's online device.
				var offPortSource = GetOfflinePort(onPartner.Parent, onlineDeviceToDeviceItemAssignment.OfflineDeviceItem);
				if (offPortSource != null)
				{
					IOnlineRemotePartnerData onlinePartnerOfOnlinePartner;
					var offPortDestination = GetOfflinePort(onPartner, GetOfflineDeviceItemByOnlineDevice(onPartner.Device, currentAssignments), out onlinePartnerOfOnlinePartner);
					if (offPortDestination != null)
					{
						// Ports with PnIsMultipleConnectionEnabled keep their other
						// interconnections and only lose an existing link to the new partner.
						// Other ports lose all their links. Both ends are cleaned before the new
						// interconnection is created.
						bool towayNetSourcePort = offPortSource.GetAttributeLean<bool>(Attributes.Port.PnIsMultipleConnectionEnabled, new AttributeAccessCode(), false);
						bool towayNetDestinationPort = offPortDestination.GetAttributeLean<bool>(Attributes.Port.PnIsMultipleConnectionEnabled, new AttributeAccessCode(), false);

						RemovePartnerPortsBeforeAssignment(offPortSource, towayNetSourcePort, offPortDestination);
						RemovePartnerPortsBeforeAssignment(offPortDestination, towayNetDestinationPort, offPortSource);

						// The interconnection is created by calling the CreatePortInterconnection
						// method on the source port's config object, with the destination as
						// PartnerPort.
						IMethodData createInterconnectionMethod = onlineDeviceToDeviceItemAssignment.OfflineDeviceItem.HwcnBasicsFacade.CreateMethodData();
						createInterconnectionMethod.Name = LinkAttributes.CreatePortInterconnection;
						createInterconnectionMethod.Arguments.Add("PartnerPort", offPortDestination);

						isSuccessful = ((IConfigObject)offPortSource.HwcnBasicsFacade.GetConfigObject(offPortSource.CoreObject)).BaseActions.CallMethod(createInterconnectionMethod);
						hasFailed |= !isSuccessful;

						//take cable data information from partner
						CableData cableDataSource = GetCableDataFromOnlineSignalDelayTime(onPartner.Parent.CableLength);
						CableData cableDataDestination = new CableData(0, 0, CableDataEditMode.LineLength);
						if (onlinePartnerOfOnlinePartner != null)
						{
							cableDataDestination = GetCableDataFromOnlineSignalDelayTime(onlinePartnerOfOnlinePartner.Parent.CableLength);
						}

						CableData worstCalbleData = GetWorstCableData(cableDataSource, offPortSource, cableDataDestination, offPortDestination);
						PortUtility.SetCableData(offPortSource, worstCalbleData);
						PortUtility.SetCableData(offPortDestination, worstCalbleData);
					}
				}
			}

			return isSuccessful && !hasFailed;
		}

		/// <summary>
		/// When the port is a towaynet port and isToolChanger is true, then only interconnections to the partnerPort will be removed.
		/// </summary>
		/// <param name="port">The port to be checked for existing interconnections.</param>
		/// <param name="isToolChanger">If true, this is an tool changer.</param>
		/// <param name="partnerPort">If isToolChanger is true, then interconnections to the partner port will be removed.</param>
		private void RemovePartnerPortsBeforeAssignment(ILeanConfigObject port, bool isToolChanger, IConfigBase partnerPort)
		{
			// Existing links are read through the port's AcfManager. Links to delete are gathered
			// into a list first, so the deletions do not alter existingLinks while it is being
			// enumerated.
			int attributeValue = (int)DeviceItemData.PortToPorts;
			using (IConfigLinkCollection existingLinks = ((IConfigObject)((IConfigObject)port).AcfManager).LinkAccess.GetLinkCollection(attributeValue))
			{
				if (existingLinks.Count > 0)
				{
					List<ILeanConfigObject> linkedPartnerPorts = new List<ILeanConfigObject>(existingLinks.Count);
					foreach (ILeanConfigObject currentLink in existingLinks)
					{
						if (!isToolChanger)
						{
							linkedPartnerPorts.Add(currentLink);
						}
						else
						{
							// With the multiple-connection flag set, only a link whose core object
							// Id equals the new partner is removed.
							if (partnerPort.CoreObject.Id == currentLink.CoreObject.Id)
							{
								linkedPartnerPorts.Add(currentLink);
							}
						}
					}

					foreach (ILeanConfigObject partnerPortToDelete in linkedPartnerPorts)
					{
						IMethodData deleteInterconnectionMethod = port.HwcnBasicsFacade.CreateMethodData();
						deleteInterconnectionMethod.Name = LinkAttributes.DeletePortInterconnection;
						deleteInterconnectionMethod.Arguments.Add("PartnerPort", partnerPortToDelete);
						// Each deletion calls DeletePortInterconnection on the port with the old
						// partner as PartnerPort.
						port.CallMethodLean(deleteInterconnectionMethod);
					}
				}
			}
		}

		/// <summary>
		/// Takes over assignments without any visualization; your ascertain that the assigned online device is not null
		/// </summary>
		/// <param name="currentAssignments">The current assignments.</param>
		public void TakeOverAssignments(IEnumerable<IOnlineDeviceToDeviceItemAssignment> currentAssignments, IFeedbackContext feedbackContext)
		{
			if (currentAssignments == null)
			{
				throw new ArgumentNullException("currentAssignments");
			}

			// Each assignment gets the whole list, so it can find the offline item of its partner
			// device. Individual results are not collected.
			foreach (IOnlineDeviceToDeviceItemAssignment tDeviceAssignment in currentAssignments)
			{
				AssignOnlineDeviceData(tDeviceAssignment, currentAssignments);
			}
		}

		/// <summary>
		/// Linear search by reference identity of the online device object. It returns the offline
		/// item of the first assignment holding that exact object, or null when onlineDevice or the
		/// list is null or nothing matches.
		/// </summary>
		public ILeanConfigObject GetOfflineDeviceItemByOnlineDevice(IOnlineDeviceData onlineDevice, IEnumerable<IOnlineDeviceToDeviceItemAssignment> currentAssignments)
		{
			if (onlineDevice == null)
			{
				return null;
			}
			if (currentAssignments == null)
			{
				return null;
			}

			foreach (IOnlineDeviceToDeviceItemAssignment i in currentAssignments)
			{
				if (i.OnlineDeviceData != null && (object)i.OnlineDeviceData == (object)onlineDevice)
				{
					return i.OfflineDeviceItem;
				}
			}

			return null;
		}

		private ILeanConfigObject GetOfflinePort(IOnlinePortData onlinePort, ILeanConfigObject offlineDeviceItem)
		{
			if (offlineDeviceItem == null)
			{
				return null;
			}

			// A fresh DeviceMatchInfo is built for the port's device (port, then module, then
			// device). The offline port is returned that is paired with this exact online port
			// object.
			DeviceMatchInfo offDevMatchInfo = new DeviceMatchInfo(offlineDeviceItem, onlinePort.Parent.Parent, true);
			foreach (IPortMatchInfo portMatchInfo in offDevMatchInfo.PortMatchInfo)
			{
				if (portMatchInfo.OnlinePortData == onlinePort)
				{
					return portMatchInfo.OfflinePort;
				}
			}

			return null;
		}

		/// <summary>
		/// Finds the offline port that the partner link points to by matching module number and
		/// port number, within a DeviceMatchInfo built for the partner device.
		/// </summary>
		private ILeanConfigObject GetOfflinePort(IOnlineRemotePartnerData onlineRemotePartnerData, ILeanConfigObject offlineDeviceItem,
	out IOnlineRemotePartnerData onlineRemotePartnerDataOnPartner)
		{
			onlineRemotePartnerDataOnPartner = null;
			if (offlineDeviceItem == null)
			{
				return null;
			}

			DeviceMatchInfo offDevMatchInfo = new DeviceMatchInfo(offlineDeviceItem, onlineRemotePartnerData.Device, true);
			foreach (IPortMatchInfo portMatchInfo in offDevMatchInfo.PortMatchInfo)
			{
				// If OnlinePortData is null, the left comparison is against null and fails, so the
				// second condition never dereferences it.
				if (onlineRemotePartnerData.ModuleNumber == (portMatchInfo.OnlinePortData?.Parent.ModuleNumber) &&
					onlineRemotePartnerData.PortNumberInModule == portMatchInfo.OnlinePortData.PortNumberInModule)
				{
					// The partner port's own link back is returned only when it is unique, so its
					// cable length can be used for the destination side.
					if (portMatchInfo.OnlinePortData.RemotePartners.Count() == 1)
					{
						onlineRemotePartnerDataOnPartner = portMatchInfo.OnlinePortData.RemotePartners.First();
					}

					return portMatchInfo.OfflinePort;
				}
			}

			return null;
		}

		/// <summary>
		/// Gets the online device data for the specified offline device.
		/// </summary>
		/// <param name="offDeviceItem">Offline device item</param>
		/// <param name="onlDeviceData">All online devices</param>
		/// <param name="autoAssign">A flag, whether the assignment is done via auto-assign or manual</param>
		/// <param name="possibleOnlDevices">the possible online devices output parameter</param>
		/// <returns>The assigned online device data or null if the auto-assign could not handle the offline device item.</returns>
		private IOnlineDeviceData GetOnlineDeviceData(ILeanConfigObject offDeviceItem,
			IEnumerable<IOnlineDeviceData> onlDeviceData, bool autoAssign, ref ICollection<IOnlineDeviceData> possibleOnlDevices)
		{
			if (offDeviceItem == null)
			{
				throw new ArgumentNullException("offDeviceItem");
			}
			if (onlDeviceData == null)
			{
				throw new ArgumentNullException("onlDeviceData");
			}

			// Passive devices (empty order number and a type ID listed in PassiveDeviceTypeIDs)
			// are matched through IP address and name among devices without an order number. All
			// others go through order-number matching. With autoAssign, one device or null is
			// returned; otherwise candidates go into possibleOnlDevices and null is returned.
			string strOfflOrderNumber = GetMlfbForInterface(offDeviceItem);
			int offlTypeID = GetTypeId(offDeviceItem);
			bool thirdParty = IsThirdParty(offDeviceItem);

			if (IsPassiveDevice(strOfflOrderNumber, offlTypeID))
			{
				if (autoAssign)
				{
					return GetPassiveOnlineDevice(offDeviceItem, onlDeviceData);
				}
				else
				{
					IEnumerable<IOnlineDeviceData> possibleOnlineDevices = GetOnlDevices_EmptyOrderNr(onlDeviceData);
					if (possibleOnlineDevices != null && possibleOnlineDevices.Any())
					{
						// possibleOnlDevices is written only when candidates exist, so an empty
						// result leaves the caller's null in place.
						possibleOnlDevices = possibleOnlineDevices.ToList();
					}
				}
			}
			else
			{
				#region Algorithm step 1: Try to find matching online devices with same order numbers

				if (autoAssign)
				{
					return GetOnlineDevice(offDeviceItem, onlDeviceData);
				}
				else
				{
					IEnumerable<IOnlineDeviceData> possibleOnlineDevices = GetOnlineDevices_SameOrderNr(strOfflOrderNumber, thirdParty, onlDeviceData);
					if (possibleOnlineDevices != null && possibleOnlineDevices.Any())
					{
						possibleOnlDevices = possibleOnlineDevices.ToList();
					}
				}

				#endregion

			}

			return null;
		}

		/// <summary>
		/// Auto-assign for non-passive devices in three steps, each returning the first device that
		/// survives its filters. Step 1 requires a matching order number, and without one the
		/// result is null. Step 2 adds devices without an order number, then filters by type ID and
		/// PROFINET name. Step 3 looks at order-number matches with an empty type ID and filters
		/// them by IP address and name.
		/// </summary>
		private IOnlineDeviceData GetOnlineDevice(ILeanConfigObject offDeviceItem, IEnumerable<IOnlineDeviceData> onlDeviceData)
		{
			if (offDeviceItem == null)
			{
				return null;
			}
			if (onlDeviceData == null)
			{
				return null;
			}
			#region Algorithm step 1: Try to find matching online devices with same order numbers
			// This is a lazy filtered sequence, so each Any, Concat or later enumeration re-runs
			// DoOrderNumbersMatch on every online device.
			IEnumerable<IOnlineDeviceData> onlineDevices = GetOnlineDevices_SameOrderNr(GetMlfbForInterface(offDeviceItem), IsThirdParty(offDeviceItem), onlDeviceData);
			if (onlineDevices == null)
			{
				return null;
			}
			if (!onlineDevices.Any())
			{
				return null;
			}

			#endregion

			#region Algorithm step 2: try to find a device with an exact match of the type ID and profinet name

			IEnumerable<IOnlineDeviceData> matchingOnlDevToUse = GetOnlDevices_EmptyOrderNr(onlDeviceData);
			if (matchingOnlDevToUse != null && matchingOnlDevToUse.Any())
			{
				// Order-number matches come first in the combined sequence, so when several
				// survive the later filters, one of them is preferred over a device without an
				// order number.
				matchingOnlDevToUse = onlineDevices.Concat(matchingOnlDevToUse);
			}
			else
			{
				matchingOnlDevToUse = onlineDevices;
			}

			// Type is compared against the "0x"-prefixed eight-digit form from GetTypeIdAsString.
			matchingOnlDevToUse = GetOnlDevices_SameTypeID(GetTypeIdAsString(offDeviceItem), matchingOnlDevToUse);
			if (matchingOnlDevToUse != null && matchingOnlDevToUse.Any())
			{
				matchingOnlDevToUse = GetOnlineDevice_SameProfinetDeviceName(offDeviceItem, matchingOnlDevToUse);
				if (matchingOnlDevToUse != null && matchingOnlDevToUse.Any())
				{
					return matchingOnlDevToUse.FirstOrDefault();
				}
			}

			#endregion

			#region Algorithm step 3: try to find an exact match of the empty order number and empty type ID and IP address

			// Step 3 uses only the order-number matches, not the devices added in step 2.
			matchingOnlDevToUse = GetOnlDevices_EmptyTypeID(onlineDevices);
			if (matchingOnlDevToUse != null && matchingOnlDevToUse.Any())
			{
				#region step 3.1 when the device has a node IF with an application relation, then skip this step

				// When the offline IP address is set through another path, step 3 is abandoned and
				// auto-assignment returns null.
				if (IsIpSuiteSetViaOtherPath(offDeviceItem))
				{
					return null;
				}

				#endregion

				#region step 3.2 find matching online device due to same IP address

				matchingOnlDevToUse = GetOnlDevices_SameIPaddress(GetFormattedIPAddress(offDeviceItem),
					matchingOnlDevToUse); //same ip address and empty or null order number
				if (matchingOnlDevToUse != null && matchingOnlDevToUse.Any())
				{
					matchingOnlDevToUse = GetOnlineDevice_SameProfinetDeviceName(offDeviceItem, matchingOnlDevToUse);
					if (matchingOnlDevToUse != null && matchingOnlDevToUse.Any())
					{
						//auto assign found matching device
						return matchingOnlDevToUse.FirstOrDefault();
					}
				}

				#endregion
			}

			#endregion

			return null;
		}

		/// <summary>
		/// Returns at most one device, because the loop stops at the first match. A device matches
		/// when its encoded name equals the offline encoded name, or its decoded name equals the
		/// offline name ignoring case. The offline name is the generated unencoded name, or the
		/// decoded device name when that is empty; with neither, the list stays empty.
		/// </summary>
		private IEnumerable<IOnlineDeviceData> GetOnlineDevice_SameProfinetDeviceName(ILeanConfigObject offDeviceItem, IEnumerable<IOnlineDeviceData> onlDeviceData)
		{
			if (offDeviceItem == null)
			{
				throw new ArgumentNullException("offDeviceItem");
			}
			if (onlDeviceData == null)
			{
				throw new ArgumentNullException("onlDeviceData");
			}

			string offProfinetDeviceName;
			string offEncodedProfinetDeviceName;
			List<IOnlineDeviceData> matchingDevices = new List<IOnlineDeviceData>();
			PnNameOfStationUtilities.GenerateUnencodedPnNameOfStation(offDeviceItem, out offProfinetDeviceName);
			if (string.IsNullOrEmpty(offProfinetDeviceName))
			{
				//In case of IO-Device there is no unencoded name
				TopologyUtility.Lean_GetProfinetDeviceNameDecoded(offDeviceItem, out offProfinetDeviceName);
				if (string.IsNullOrEmpty(offProfinetDeviceName))
				{
					return matchingDevices;
				}
			}


			// Both names are passed through the same encoder, so they can be compared exactly in
			// encoded form.
			PnNameOfStationConverter.EncodePnNameOfStation(offProfinetDeviceName, null, null, out offEncodedProfinetDeviceName);
			foreach (IOnlineDeviceData onlDev in onlDeviceData)
			{
				if (!string.IsNullOrEmpty(onlDev.Name))
				{
					string onlEncodedProfinetDeviceName;
					PnNameOfStationConverter.EncodePnNameOfStation(onlDev.Name, null, null, out onlEncodedProfinetDeviceName);
					if (!string.IsNullOrEmpty(offEncodedProfinetDeviceName) && !string.IsNullOrEmpty(onlEncodedProfinetDeviceName) &&
						offEncodedProfinetDeviceName.Equals(onlEncodedProfinetDeviceName))
					{
						matchingDevices.Add(onlDev);
						break;
					}
					else
					{
						string onlPnDeviceName;
						// Fallback to the decoded online name, compared ignoring case.
						PnNameOfStationConverter.DecodePnNameOfStation(onlDev.Name, out onlPnDeviceName);
						if (!string.IsNullOrEmpty(offProfinetDeviceName) && !string.IsNullOrEmpty(onlPnDeviceName) &&
							offProfinetDeviceName.Equals(onlPnDeviceName, StringComparison.OrdinalIgnoreCase))
						{
							matchingDevices.Add(onlDev);
							break;
						}
					}
				}
			}

			return matchingDevices;
		}

		private static string GetFormattedIPAddress(IConfigBase interfaceOfPartnerPort)
		{
			string ipAddress = string.Empty;
			IConfigBase node = interfaceOfPartnerPort.GetNode();
			if (node != null)
			{
				long offIpValue = node.GetNodeIPAddress();
				ipAddress = string.Format("{0}.{1}.{2}.{3}", (offIpValue >> 24) & 0xFF, (offIpValue >> 16) & 0xFF, (offIpValue >> 8) & 0xFF,
					offIpValue & 0xFF);
			}
			return ipAddress;
		}

		/// <summary>
		/// Takes the order number from LogicalContainer when PnUseStationNameAsNoI is set, and from
		/// Container otherwise. Returns empty when there is no such container or attribute.
		/// </summary>
		internal static string GetMlfbForInterface(ILeanConfigObject offlineInterfaceDeviceItem)
		{
			if (offlineInterfaceDeviceItem == null)
			{
				return string.Empty;
			}

			ILeanConfigObject offModOrDevIn;

			if (offlineInterfaceDeviceItem.GetAttributeLean<bool>(Attributes.NodeIF.PnUseStationNameAsNoI, new AttributeAccessCode(), false))
			{
				offModOrDevIn = ((IConfigObject)offlineInterfaceDeviceItem).LinkAccess.GetLinkedObject((int)BaseDeviceItemData.LogicalContainer) as ILeanConfigObject;

			}
			else
			{
				offModOrDevIn = ((IConfigObject)offlineInterfaceDeviceItem).LinkAccess.GetLinkedObject((int)BaseDeviceItemData.Container) as ILeanConfigObject;
			}

			string offOrderNumber = string.Empty;
			if (offModOrDevIn != null)
			{
				offOrderNumber = offModOrDevIn.GetAttributeLean<string>(Attributes.DeviceItem.OrderNumber, new AttributeAccessCode(), string.Empty);
			}

			return offOrderNumber;
		}

		/// <summary>
		/// Encodes the name of the interface's owner, chosen as LogicalContainer when
		/// PnUseStationNameAsNoI is set and otherwise by GetOwnerOfInterface. Returns null when no
		/// owner name exists.
		/// </summary>
		internal static string GetOfflineInterfaceNameEncoded(ILeanConfigObject offlineInterfaceDeviceItem)
		{
			if (offlineInterfaceDeviceItem == null)
			{
				return null;
			}

			ILeanConfigObject owner;

			if (offlineInterfaceDeviceItem.GetAttributeLean<bool>(Attributes.NodeIF.PnUseStationNameAsNoI, new AttributeAccessCode(), false))
			{
				int attValue = (int)BaseDeviceItemData.LogicalContainer;
				owner = ((IConfigObject)offlineInterfaceDeviceItem).LinkAccess.GetLinkedObject(attValue) as ILeanConfigObject;
			}
			else
			{
				owner = NavigationUtilities.GetOwnerOfInterface(((IConfigObject)offlineInterfaceDeviceItem).ConfigObject) as ILeanConfigObject;
			}
			string offlineInterfaceDeviceName = owner?.GetAttributeLean<string>(Attributes.Object.Name, new AttributeAccessCode(), string.Empty);
			if (string.IsNullOrEmpty(offlineInterfaceDeviceName))
			{
				return null;
			}
			string profinetDeviceNameEncoded;
			PnNameOfStationConverter.EncodePnNameOfStation(offlineInterfaceDeviceName, null, null, out profinetDeviceNameEncoded);

			return profinetDeviceNameEncoded;
		}

		/// <summary>
		/// Shows "- - -" for unspecified cable data. Otherwise the delay is divided by 1000 and
		/// shown in microseconds, so a delay of 1500 gives "(1.5 µs)".
		/// </summary>
		private static string GetCableDataAsString(IOnlinePortData onlineRemotePartner)
		{
			CableData cableData = GetCableDataFromOnlineSignalDelayTime(onlineRemotePartner.CableLength);
			if (cableData.IsUnspecified)
			{
				return "- - -";
			}
			else
			{
				return "(" + (cableData.SignalDelayTime / 1000.0).ToString(CultureInfo.InvariantCulture) + " µs)";
			}
		}

		/// <summary>
		/// Negative online values become a zero LineLength CableData. Values from 0 up to just
		/// below MinSignalDelayTime are raised to MinSignalDelayTime. Larger values pass through
		/// unchanged in SignalDelayTime mode.
		/// </summary>
		private static CableData GetCableDataFromOnlineSignalDelayTime(int signalDelayTime)
		{
			int effectiveSignalDelayTime = signalDelayTime;

			if ((effectiveSignalDelayTime >= 0) && (effectiveSignalDelayTime < (int)CableDataConstantsPN.MinSignalDelayTime))
			{
				effectiveSignalDelayTime = (int)CableDataConstantsPN.MinSignalDelayTime;
			}

			if (signalDelayTime < 0)
			{
				return new CableData(0, 0, CableDataEditMode.LineLength);
			}
			else
			{
				return new CableData(0, (uint)effectiveSignalDelayTime, CableDataEditMode.SignalDelayTime);
			}

		}

		/// <summary>
		/// Each candidate is dropped when it is unspecified or not applicable to either port. With
		/// both left, the larger SignalDelayTime wins, and a tie keeps cableData1. With one left,
		/// that one is used; with none, a zero LineLength value is returned.
		/// </summary>
		private CableData GetWorstCableData(CableData cableData1, ILeanConfigObject port1, CableData cableData2, ILeanConfigObject port2)
		{
			if (cableData1.IsUnspecified ||
				!IsCableDataApplicable(port1, cableData1) ||
				!IsCableDataApplicable(port2, cableData1))
			{
				cableData1 = null;
			}
			if (cableData2.IsUnspecified ||
				!IsCableDataApplicable(port1, cableData2) ||
				!IsCableDataApplicable(port2, cableData2))
			{
				cableData2 = null;
			}

			if ((cableData1 == null) && (cableData2 == null))
			{
				return new CableData(0, 0, CableDataEditMode.LineLength);
			}

			if ((cableData1 != null) && (cableData2 != null))
			{
				if (cableData1.SignalDelayTime < cableData2.SignalDelayTime)
				{
					return cableData2;
				}
				else
				{
					return cableData1;
				}
			}

			if (cableData1 != null)
			{
				return cableData1;
			}

			return cableData2;
		}

		/// <summary>
		/// Cable data is applicable when its delay is at least MinSignalDelayTime and not above the
		/// port's limit. The limit is the first child of PnIrtSignalDelayTimeMaxValues, further
		/// capped at SF_MaxSignalDelayTime when the interface uses PnIrtForwardingMode.Sf.
		/// </summary>
		private static bool IsCableDataApplicable(ILeanConfigObject port, CableData cableData)
		{
			//Minimal Delay time
			if (cableData.SignalDelayTime < (uint)CableDataConstantsPN.MinSignalDelayTime)
			{
				return false;
			}

			//min Propagation delay time
			uint minErlaubteKabellaenge = uint.MaxValue;
			AttributeAccessCode accessCode = new AttributeAccessCode();
			ICompositeAttribute tMaxValues = port.GetAttributeLean<ICompositeAttribute>(
			Attributes.Port.PnIrtSignalDelayTimeMaxValues,
			accessCode, null);

			// The limit is taken only when the read succeeded, and only from the first child
			// value.
			if (accessCode.IsOkay)
			{
				ICompositeAttribute tMaxValue = tMaxValues.Children.FirstOrDefault();
				if (tMaxValue != null)
				{
					minErlaubteKabellaenge = Convert.ToUInt32(tMaxValue.Value);
				}
			}

			ILeanConfigObject nodeIf = NavigationUtilities.GetInterfaceOfPort((IConfigObject)port) as ILeanConfigObject;
			if (nodeIf != null)
			{
				uint forwardingMode = nodeIf.GetAttributeLean<uint>(Attributes.NodeIF.PnIrtForwardingMode, accessCode.GetNew(), 0);
				if (forwardingMode == (uint)PnIrtForwardingMode.Sf)
				{
					minErlaubteKabellaenge = Math.Min((uint)CableDataConstantsPN.SF_MaxSignalDelayTime, minErlaubteKabellaenge);
				}
			}

			if (minErlaubteKabellaenge != uint.MaxValue && cableData.SignalDelayTime > minErlaubteKabellaenge)
			{
				return false;
			}

			return true;
		}

		/// <summary>
		/// Returns false for empty input or a regex timeout. The pattern is unanchored, so extra
		/// characters around a match still count.
		/// </summary>
		internal static bool IsVailidOrderNr(string orderNumber)
		{
			if (string.IsNullOrEmpty(orderNumber))
			{
				return false;
			}
			try
			{
				RegexOptions regexOptions = RegexOptions.IgnoreCase | RegexOptions.Compiled;
				Regex matchOrderNr = new Regex(m_expression, regexOptions, RegexTimeoutValues.SimplePattern);
				return matchOrderNr.IsMatch(orderNumber);
			}
			catch (TimeoutException)
			{
				return false;
			}
		}

		/// <summary>
		/// Gets the online devices with the same order number.
		/// </summary>
		/// <param name="orderNumber">Device's order number</param>
		/// <param name="isThirdPartyDevice"></param>
		/// <param name="onlDeviceData">All online devices</param>
		/// <returns>
		/// The same online devices with the specified order number
		/// </returns>
		private IEnumerable<IOnlineDeviceData> GetOnlineDevices_SameOrderNr(string orderNumber, bool isThirdPartyDevice, IEnumerable<IOnlineDeviceData> onlDeviceData)
		{
			// A null order number gives null, which callers treat as no match. An empty one is
			// passed on to DoOrderNumbersMatch, where it matches any online number.
			if (orderNumber == null)
			{
				return null;
			}

			if (onlDeviceData == null)
			{
				return null;
			}
			return onlDeviceData.Cast<IOnlineDeviceData>().Where(onlDevice => DoOrderNumbersMatch(orderNumber, onlDevice.Mlfb, isThirdPartyDevice));
		}

		/// <summary>
		/// Gets all online devices with an empty order number.
		/// </summary>
		/// <param name="onlDeviceData">All online devices</param>
		/// <returns>
		/// The online devices with an empty order number
		/// </returns>
		private IEnumerable<IOnlineDeviceData> GetOnlDevices_EmptyOrderNr(IEnumerable<IOnlineDeviceData> onlDeviceData)
		{
			if (onlDeviceData == null)
			{
				throw new ArgumentNullException("onlDeviceData");
			}

			// Lazy filter for devices whose Mlfb is null or empty.
			return onlDeviceData.Cast<IOnlineDeviceData>().Where(
				onlDevice => onlDevice.Mlfb.IsNullOrEmpty());
		}

		/// <summary>
		/// Gets all online devices with the same IP address.
		/// </summary>
		/// <param name="ipAddress">The IP-Address</param>
		/// <param name="onlDeviceData">All online devices</param>
		/// <returns>
		/// The online devices with the same IP address.
		/// </returns>
		private IEnumerable<IOnlineDeviceData> GetOnlDevices_SameIPaddress(string ipAddress, IEnumerable<IOnlineDeviceData> onlDeviceData)
		{
			if (ipAddress == null)
			{
				throw new ArgumentNullException("ipAddress");
			}

			if (onlDeviceData == null)
			{
				throw new ArgumentNullException("onlDeviceData");
			}
			return onlDeviceData.Cast<IOnlineDeviceData>().Where(onlDevice => string.Equals(onlDevice.IPAddress, ipAddress) &&
				!onlDevice.IPAddress.IsNullOrEmpty() && !onlDevice.IPAddress.Equals(m_EmptyIp));
		}

		/// <summary>
		/// Gets all online devices with specified type ID.
		/// </summary>
		/// <param name="typeID">The type ID</param>
		/// <param name="onlDeviceData">All online devices</param>
		/// <returns>
		/// The online devices with the specified type ID.
		/// </returns>
		private IEnumerable<IOnlineDeviceData> GetOnlDevices_SameTypeID(string typeID, IEnumerable<IOnlineDeviceData> onlDeviceData)
		{
			if (onlDeviceData == null)
			{
				throw new ArgumentNullException("onlDeviceData");
			}
			// Case-insensitive, so "0x002a0202" and "0x002A0202" match.
			return onlDeviceData.Cast<IOnlineDeviceData>().Where(onlDevice => string.Equals(onlDevice.Type, typeID, StringComparison.OrdinalIgnoreCase));
		}

		/// <summary>
		/// Gets all online devices with empty type ID.
		/// </summary>
		/// <param name="onlDeviceData">All online devices</param>
		/// <returns>
		/// The online devices with empty type id.
		/// </returns>
		private IEnumerable<IOnlineDeviceData> GetOnlDevices_EmptyTypeID(IEnumerable<IOnlineDeviceData> onlDeviceData)
		{
			if (onlDeviceData == null)
			{
				throw new ArgumentNullException("onlDeviceData");
			}
			// Exact, case-sensitive comparison with m_EmptyTypeId.
			return onlDeviceData.Cast<IOnlineDeviceData>().Where(onlDevice => onlDevice.Type.Equals(m_EmptyTypeId));
		}

		/// <summary>
		/// Example: an empty order number with type ID 0x2A0202 gives true. An item with any order
		/// number is never passive.
		/// </summary>
		internal static bool IsPassiveDevice(string offOrderNumber, int offlineTypeId)
		{
			if (offOrderNumber.IsNullOrEmpty() &&
				((Enum.IsDefined(typeof(PassiveDeviceTypeIDs), offlineTypeId))))
			{
				return true;
			}

			return false;
		}

		// ReSharper disable UnusedMember.Local
		private enum PassiveDeviceTypeIDs
		{
			PC_SYSTEM = 0x2A0202,
			ADD_ETHERNET_DEVICE = 0x2A0000
		}
		// ReSharper restore UnusedMember.Local

		private IOnlineDeviceData GetPassiveOnlineDevice(ILeanConfigObject offDeviceItem, IEnumerable<IOnlineDeviceData> onlDeviceData)
		{
			// Candidates are online devices without an order number. IP address is tried first
			// unless the offline address is set through another path, then the PROFINET name; the
			// first hit is returned.
			IEnumerable<IOnlineDeviceData> onlDevs = GetOnlDevices_EmptyOrderNr(onlDeviceData);
			if (onlDevs == null || !(onlDevs.Any()))
			{
				return null;
			}
			if (!IsIpSuiteSetViaOtherPath(offDeviceItem))
			{
				//6. IP-Address
				IEnumerable<IOnlineDeviceData> matchingIpDevices = GetOnlDevices_SameIPaddress(GetFormattedIPAddress(offDeviceItem), onlDevs);
				if (matchingIpDevices != null && matchingIpDevices.Any())
				{
					return matchingIpDevices.FirstOrDefault();
				}
			}

			//7. Device-Name
			IEnumerable<IOnlineDeviceData> matchingNameDevices = GetOnlineDevice_SameProfinetDeviceName(offDeviceItem, onlDevs);
			if (matchingNameDevices != null && matchingNameDevices.Any())
			{
				return matchingNameDevices.FirstOrDefault();
			}

			return null;
		}
	}
}
