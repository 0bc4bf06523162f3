/*
 * Serializes a module's shared-device submodules into a marker-delimited text record string and
 * rebuilds shared-access flags, names and I/O addresses from such a string.
 * CollectSharedObjectInfo writes an optional module header, then one field group per submodule
 * address. ProcessSharedObjectInfo splits that text into records, registers the module's nested
 * submodules by slot and subslot, marks the listed submodules and possibly the module as shared,
 * and hands the parsed addresses to an UploadSlaveDescriptor for packing. The remaining members
 * delegate shared-access queries and property-adapter extension to SharedDeviceUtility.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Text;
using Siemens.Automation.Basics;
using Siemens.Automation.Basics.DataBinding;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.Basics.Basics.Actions;
using Siemens.Welrator.HwConfiguration.Basics.Utilities;
using Siemens.Welrator.HwConfiguration.Basics.Utilities.Addresses;
using Siemens.Welrator.HwConfiguration.Model;
using Siemens.Welrator.HwConfiguration.PNFunctions.IODevice.SharedDevice;
using IoType = Siemens.Welrator.HwConfiguration.BusinessLogic.Constants.AttributeValues.IoType;
using SharedIoAssignment = Siemens.Welrator.HwConfiguration.BusinessLogic.Constants.AttributeValues.SharedIoAssignment;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.Common
{
	/// <summary>
	/// Holds no fields, so every result comes from the passed objects, the facade or the DLC
	/// manager of the attached working context.
	/// </summary>
	internal class SharedDeviceService : DlcBase, ISharedDeviceService
	{
		public override IDlc Clone(IWorkingContext workingContext)
		{
			// Nothing is copied from this instance because the class holds no state; the new
			// service is only attached to the given context.
			SharedDeviceService newSharedDeviceService = new SharedDeviceService();
			newSharedDeviceService.Attach(workingContext);

			return newSharedDeviceService;
		}

		public override bool Attach(IWorkingContext workingContext)
		{
			return base.Attach(workingContext);
		}

		public override void PostAttach()
		{
			base.PostAttach();
		}

		public override void Detach()
		{
			base.Detach();
		}

		/// <summary>
		/// Gets the shared access.
		/// </summary>
		/// <param name="sharedObject">The shared object.</param>
		/// <param name="facade">The facade.</param>
		/// <param name="checkIfDisabled">Just check if submodul is disabled or hidden 'parent is disabled'?</param>
		/// <returns>
		/// Shared access
		/// </returns>
		public SharedIoAssignment GetSharedAccess(ICoreObject sharedObject, IHwcnBasicsFacade facade, bool checkIfDisabled)
		{
			if (sharedObject == null)
			{
				throw new ArgumentNullException("sharedObject");
			}

			if (facade == null)
			{
				throw new ArgumentNullException("facade");
			}

			// Only sharedObject is passed on; facade is checked for null but not used, so callers
			// must still pass a non-null facade.
			return SharedDeviceUtility.GetSharedAccess(sharedObject);
		}

		/// <summary>
		/// Gets the shared access.
		/// </summary>
		/// <param name="sharedObject">The shared object.</param>
		/// <param name="facade">The facade.</param>
		/// <param name="checkIfDisabled">if set to <c>true</c> [check if disabled].</param>
		/// <param name="scope">The scope.</param>
		/// <returns>
		/// Shared access
		/// </returns>
		public SharedIoAssignment GetSharedAccess(ICoreObject sharedObject, IHwcnBasicsFacade facade, bool checkIfDisabled, ICoreObject scope)
		{
			if (sharedObject == null)
			{
				throw new ArgumentNullException("sharedObject");
			}

			if (facade == null)
			{
				throw new ArgumentNullException("facade");
			}

			// Like the overload above, but the scope object is passed to the utility along with
			// the shared object.
			return SharedDeviceUtility.GetSharedAccess(sharedObject, scope);
		}

		/// <summary>
		/// Collects the submodule shared access and address infos into the sharedObjectInfo parameter.
		/// </summary>
		/// <param name="submodule">The submodule.</param>
		/// <param name="module">The module.</param>
		/// <param name="facade">The facade.</param>
		/// <param name="sharedObjectInfo">The shared object info.</param>
		public void CollectSharedObjectInfo(ICoreObject submodule, ICoreObject module, IHwcnBasicsFacade facade, StringBuilder sharedObjectInfo)
		{
			if (submodule == null)
			{
				throw new ArgumentNullException("submodule");
			}

			if (module == null)
			{
				throw new ArgumentNullException("module");
			}

			if (facade == null)
			{
				throw new ArgumentNullException("facade");
			}

			if (sharedObjectInfo == null)
			{
				throw new ArgumentNullException("sharedObjectInfo");
			}

			// The attribute is read with a default of 0u, so a submodule without the attribute is
			// cast to whatever SharedIoAssignment value 0 is and, unless that is Yes, nothing is
			// appended.
			uint submoduleSharedAccessTypeValue;
			CoreAttributeAccess.GetAttributeFast(submodule, "SharedIoAssignment", typeof(IPersistentExpandoData), out submoduleSharedAccessTypeValue, 0u, false);
			var submoduleAssignment = (SharedIoAssignment)submoduleSharedAccessTypeValue;

			if (submoduleAssignment != SharedIoAssignment.Yes)
			{
				return;
			}

			int slotNumberSource = AttributeUtilities.GetPositionNumber(module);
			// A missing PnSubslotNumber attribute yields -1, which is then written into every
			// record of this submodule.
			int subSlotNumberSource = ((IConfigObject)facade.GetConfigObject(submodule)).AttributeAccess.GetAnyAttribute("PnSubslotNumber", new AttributeAccessCode(), -1);

			// The module header is written only while the builder is still empty, so when several
			// submodules are collected into one builder the header appears once, ahead of the
			// first submodule.
			if (DeviceItemType.IsModule(module) && sharedObjectInfo.Length == 0)
			{
				var moduleAssignment = SharedDeviceUtility.GetSharedAccess(module);
				if (moduleAssignment == SharedIoAssignment.Yes)
				{
					// Parent module infos
					// Fill marker char
					sharedObjectInfo.Append('\u0088');
					sharedObjectInfo.Append(AttributeUtilities.GetName(module));
					sharedObjectInfo.Append('\u0002');

					// SharedIoAssignment
					sharedObjectInfo.Append('\u0087');
					// The value is appended as its number, but ProcessSharedObjectInfo only checks
					// that this marker is present and ignores the value.
					sharedObjectInfo.Append((uint)moduleAssignment);
					sharedObjectInfo.Append('\u0002');
				}
			}

			// Submodule infos
			// Fill marker char
			sharedObjectInfo.Append('\u0089');
			sharedObjectInfo.Append(AttributeUtilities.GetName(submodule));
			sharedObjectInfo.Append('\u0002');

			IEnumerable<IPropertyContainer> adresses = AddressUtility.GetAllAddresses(submodule);
			foreach (var address in adresses)
			{
				int startAddress = address.GetStartAddress(null);
				IoType ioType = address.GetIoType(null);
				int size = address.GetLengthInByte(0);
				// Defaults to 40 when the address has no alarm OB number; ProcessSharedObjectInfo
				// uses the same default when the field is absent.
				long alarmObNumber = address.GetAlarmObNumber(40L);
				int processImagePartNumber = address.GetProcessImagePartNumber(0);

				// /0x80/SlotNumber/Value:0/0x02
				sharedObjectInfo.Append('\u0080');
				sharedObjectInfo.Append(slotNumberSource);
				sharedObjectInfo.Append('\u0002');

				// /0x81/SubslotNumber/Value:0/0x02
				sharedObjectInfo.Append('\u0081');
				sharedObjectInfo.Append(subSlotNumberSource);
				sharedObjectInfo.Append('\u0002');

				// /0x82/StartAddress/Value:0/0x02
				sharedObjectInfo.Append('\u0082');
				sharedObjectInfo.Append(startAddress);
				sharedObjectInfo.Append('\u0002');

				// /0x83/Size/Value:0/0x02
				sharedObjectInfo.Append('\u0083');
				sharedObjectInfo.Append(size);
				sharedObjectInfo.Append('\u0002');

				// /0x84/IoType/Value:0/0x02
				sharedObjectInfo.Append('\u0084');
				sharedObjectInfo.Append((int)ioType);
				sharedObjectInfo.Append('\u0002');

				// /0x85/AlarmObNumber/Value:0/0x02
				sharedObjectInfo.Append('\u0085');
				sharedObjectInfo.Append(alarmObNumber);
				sharedObjectInfo.Append('\u0002');

				// /0x86/ProcessImagePartNumber/Value:0/0x02
				sharedObjectInfo.Append('\u0086');
				sharedObjectInfo.Append(processImagePartNumber);
				sharedObjectInfo.Append('\u0002');

				// /0x0
				sharedObjectInfo.Append('\0');
			}

			// A shared submodule with no addresses still gets a record, with every address field
			// set to 0, so the reader learns its slot and subslot and can mark it shared.
			if (adresses == null || adresses.Count() == 0)
			{
				if (SharedDeviceUtility.GetSharedAccess(submodule) == SharedIoAssignment.Yes)
				{
					// /0x80/SlotNumber/Value:0/0x02
					sharedObjectInfo.Append('\u0080');
					sharedObjectInfo.Append(slotNumberSource);
					sharedObjectInfo.Append('\u0002');

					// /0x81/SubslotNumber/Value:0/0x02
					sharedObjectInfo.Append('\u0081');
					sharedObjectInfo.Append(subSlotNumberSource);
					sharedObjectInfo.Append('\u0002');

					// /0x82/StartAddress/Value:0/0x02
					sharedObjectInfo.Append('\u0082');
					sharedObjectInfo.Append(0);
					sharedObjectInfo.Append('\u0002');

					// /0x83/Size/Value:0/0x02
					sharedObjectInfo.Append('\u0083');
					sharedObjectInfo.Append(0);
					sharedObjectInfo.Append('\u0002');

					// /0x84/IoType/Value:0/0x02
					sharedObjectInfo.Append('\u0084');
					// An IoType of 0 written here makes ProcessSharedObjectInfo skip adding an
					// address descriptor for this record, since it compares against
					// default(IoType).
					sharedObjectInfo.Append(0);
					sharedObjectInfo.Append('\u0002');

					// /0x85/AlarmObNumber/Value:0/0x02
					sharedObjectInfo.Append('\u0085');
					sharedObjectInfo.Append(0);
					sharedObjectInfo.Append('\u0002');

					// /0x86/ProcessImagePartNumber/Value:0/0x02
					sharedObjectInfo.Append('\u0086');
					sharedObjectInfo.Append(0);
					sharedObjectInfo.Append('\u0002');

					// /0x0
					sharedObjectInfo.Append('\0');
				}
			}
		}

		/// <summary>
		/// Processes the information about the infos about shared device in OnlineIo.
		/// </summary>
		/// <param name="module">The module.</param>
		/// <param name="sharedObjectInfo">The shared object info.</param>
		/// <param name="facade">The facade.</param>
		public void ProcessSharedObjectInfo(ICoreObject module, string sharedObjectInfo, IHwcnBasicsFacade facade)
		{
			if (module == null)
			{
				throw new ArgumentNullException("module");
			}

			if (facade == null)
			{
				throw new ArgumentNullException("facade");
			}

			if (string.IsNullOrEmpty(sharedObjectInfo))
			{
				return;
			}

			// new char[1] is a one-element array holding '\0', so the string is split on the
			// record terminators; empty records are dropped.
			string[] parts = sharedObjectInfo.Split(new char[1], StringSplitOptions.RemoveEmptyEntries);

			bool assignIoToMainModule = false;

			UploadSlaveDescriptor slaveDescriptor = new UploadSlaveDescriptor();
			IConfigBase mainConfigObject = facade.GetConfigObject(module);
			int mainSlotNumber = AttributeUtilities.GetPositionNumber(module);
			Dictionary<int, List<int>> sourceSlotNumbersToProcess = new Dictionary<int, List<int>>();
			Dictionary<int, Dictionary<int, ICoreObject>> submoduleSlotNumbers = new Dictionary<int, Dictionary<int, ICoreObject>>();
			string moduleName = null;

			slaveDescriptor.AddConfigObject((IConfigObject)mainConfigObject, mainSlotNumber);
			// Fills the descriptor and the slot-to-subslot map before parsing, so record lookups
			// can only find submodules that already exist under this module.
			ProcessSubmodules(module, facade, slaveDescriptor, submoduleSlotNumbers);

			foreach (string part in parts)
			{
				string[] slaveParts = part.Split(new char[] { '\u0002' }, StringSplitOptions.RemoveEmptyEntries);
				if (slaveParts.Length < 1)
				{
					return;
				}

				int sourceSlotNumber = 0;
				int sourceSubslotNumber = 0;
				int processImageOffset = 0;
				int processImageSize = 0;
				// These defaults apply to fields missing from a record; with IoType left at its
				// default the record adds no address descriptor.
				IoType processImagePartType = default(IoType);
				int alarmObNumber = 40;
				int processImagePartNumber = 0;
				string submoduleName = null;
				foreach (string slavePart in slaveParts)
				{
					// The first character of a field selects its meaning and the rest is its
					// value; unknown markers are ignored, and Convert.ToInt32 throws on
					// non-numeric text.
					switch (slavePart[0])
					{
						case '\u0087':
							assignIoToMainModule = true;
							break;
						case '\u0088':
							// Kept across records, so the last module name seen wins when it is
							// applied after the loop.
							moduleName = slavePart.Substring(1);
							break;
						case '\u0089':
							submoduleName = slavePart.Substring(1);
							break;
						case '\u0080':
							sourceSlotNumber = Convert.ToInt32(slavePart.Substring(1));
							break;
						case '\u0081':
							sourceSubslotNumber = Convert.ToInt32(slavePart.Substring(1));
							break;
						case '\u0082':
							processImageOffset = Convert.ToInt32(slavePart.Substring(1));
							break;
						case '\u0083':
							processImageSize = Convert.ToInt32(slavePart.Substring(1));
							break;
						case '\u0084':
							processImagePartType = (IoType)Convert.ToInt32(slavePart.Substring(1));
							break;
						case '\u0085':
							alarmObNumber = Convert.ToInt32(slavePart.Substring(1));
							break;
						case '\u0086':
							processImagePartNumber = Convert.ToInt32(slavePart.Substring(1));
							break;
					}
				}

				// Set submodule name
				if (submoduleName != null)
				{
					// A name whose slot and subslot match no registered submodule is silently
					// dropped.
					if (submoduleSlotNumbers.ContainsKey(sourceSlotNumber))
					{
						if (submoduleSlotNumbers[sourceSlotNumber].ContainsKey(sourceSubslotNumber))
						{
							CoreAttributeAccess.SetAttribute(submoduleSlotNumbers[sourceSlotNumber][sourceSubslotNumber], "Name", "Siemens.Automation.ObjectFrame.ICoreAttributes", submoduleName);
						}
					}
				}

				// source submodule exists?
				if (!sourceSlotNumbersToProcess.ContainsKey(sourceSlotNumber))
				{
					// Collects each distinct slot and subslot pair so the shared marking below
					// runs once per pair even if several address records name it.
					sourceSlotNumbersToProcess[sourceSlotNumber] = new List<int>();
				}

				if (!sourceSlotNumbersToProcess[sourceSlotNumber].Contains(sourceSubslotNumber))
				{
					sourceSlotNumbersToProcess[sourceSlotNumber].Add(sourceSubslotNumber);
				}

				if (processImagePartType != default(IoType))
				{
					// The first call passes the exact subslot; a false result causes the retry
					// with -1 so the address can still be placed on the slot.
					if (!slaveDescriptor.AddAddressDescriptor(processImageOffset, processImageSize, alarmObNumber, 0, processImagePartType, processImagePartNumber, sourceSlotNumber, sourceSubslotNumber))
					{
						// don't care about subslot number
						slaveDescriptor.AddAddressDescriptor(processImageOffset, processImageSize, alarmObNumber, 0, processImagePartType, processImagePartNumber, sourceSlotNumber, -1);
					}
				}
			}

			// set sub modules to shared
			foreach (KeyValuePair<int, List<int>> sourceSlotNumberToProcess in sourceSlotNumbersToProcess)
			{
				foreach (int sourceSubslotNumberToProcess in sourceSlotNumberToProcess.Value)
				{
					if (submoduleSlotNumbers.ContainsKey(sourceSlotNumberToProcess.Key))
					{
						if (submoduleSlotNumbers[sourceSlotNumberToProcess.Key].ContainsKey(sourceSubslotNumberToProcess))
						{
							// Only pairs that map to a submodule registered by ProcessSubmodules
							// are marked shared; others are skipped.
							SharedDeviceUtility.SetAccess(submoduleSlotNumbers[sourceSlotNumberToProcess.Key][sourceSubslotNumberToProcess], SharedIoAssignment.Yes, false, true, facade);
						}
					}
				}
			}

			// The module name is applied only when the header's shared-assignment field was seen,
			// even if a module name field arrived on its own.
			if (assignIoToMainModule)
			{
				SharedDeviceUtility.SetAccess(module, SharedIoAssignment.Yes, false, false, facade);
				if (moduleName != null)
				{
					CoreAttributeAccess.SetAttribute(module, "Name", "Siemens.Automation.ObjectFrame.ICoreAttributes", moduleName);
				}
			}

			// pack addresses
			IConfigObject headOrItfModule = NavigationUtilities.GetHeadmodule((IConfigObject)mainConfigObject);
			if (headOrItfModule != null)
			{
				slaveDescriptor.PackAddresses(headOrItfModule);
			}

			slaveDescriptor.CreateModuleAddressesClassicFormat();
		}

		/// <summary>
		/// Determines whether device item has shared access.
		/// </summary>
		/// <param name="deviceItem">The device item.</param>
		/// <param name="sharedIoAssignment">The shared device assignment.</param>
		/// <returns>
		///   <c>true</c> if [has shared access] [the specified device item]; otherwise, <c>false</c>.
		/// </returns>
		public bool HasSharedIoAssignment(ICoreObject deviceItem, SharedIoAssignment sharedIoAssignment)
		{
			ICoreObject deviceItemToSearch = null;
			// The facade is loaded by name from the working context's DLC manager, so the service
			// must be attached before this is called.
			SharedDeviceUtility.FindSubModule(deviceItem, sharedIoAssignment, WorkingContext.DlcManager.Load("Siemens.Welrator.HwConfiguration.Basics.Basics.HwcnBasicsFacade") as IHwcnBasicsFacade, out deviceItemToSearch);

			// A match exists only when FindSubModule sets its out parameter to a non-null item.
			return deviceItemToSearch != null;
		}

		/// <summary>
		/// Gets the extended property adapter.
		/// </summary>
		/// <param name="currentItem">The current item.</param>
		/// <param name="propertyAdapter">The property adapter.</param>
		/// <param name="checkIfSharedDeviceSupported">if set to <c>true</c> [check if shared device is active].</param>
		/// <returns>IPropertyAdapter with additional adapter for shared device</returns>
		public IPropertyAdapter GetExtendedPropertyAdapter(ICoreObject currentItem, IPropertyAdapter propertyAdapter, bool checkIfSharedDeviceSupported = false)
		{
			// When the utility returns no extending adapter, the original adapter is returned
			// unchanged; otherwise both are combined in an ExtendedPropertyAdapter.
			IPropertyAdapter extendingPropertyAdapter = SharedDeviceUtility.GetExtendingPropertyAdapter(currentItem, propertyAdapter, checkIfSharedDeviceSupported);

			if (extendingPropertyAdapter != null)
			{
				propertyAdapter = new ExtendedPropertyAdapter(propertyAdapter, extendingPropertyAdapter);
			}

			return propertyAdapter;
		}

		/// <summary>
		/// Gets the extended property adapter.
		/// </summary>
		/// <param name="currentItem">The current item.</param>
		/// <param name="propertyAdapter">The property adapter.</param>
		/// <param name="checkIfSharedDeviceSupported">if set to <c>true</c> [check if shared device is supported].</param>
		/// <returns>IPropertyAdapter with additional adapter for shared device</returns>
		public IPropertyAdapter GetExtendedPropertyAdapter(IConfigBase currentItem, IPropertyAdapter propertyAdapter, bool checkIfSharedDeviceSupported = false)
		{
			// Same wrapping rule as the ICoreObject overload, for items already available as
			// config objects.
			IPropertyAdapter extendingPropertyAdapter = SharedDeviceUtility.GetExtendingPropertyAdapter(currentItem, propertyAdapter, checkIfSharedDeviceSupported);

			if (extendingPropertyAdapter != null)
			{
				propertyAdapter = new ExtendedPropertyAdapter(propertyAdapter, extendingPropertyAdapter);
			}

			return propertyAdapter;
		}

		/// <summary>
		/// Walks the whole element tree under the module depth first; each item is stored under the
		/// position number of the object whose elements are being listed, keyed further by its own
		/// subslot number.
		/// </summary>
		private void ProcessSubmodules(ICoreObject module, IHwcnBasicsFacade facade, UploadSlaveDescriptor slaveDescriptor, Dictionary<int, Dictionary<int, ICoreObject>> submoduleSlotNumbers)
		{
			int mainSlotNumber = AttributeUtilities.GetPositionNumber(module);

			using (var linkedObjects = module.GetLinkedObjects(DeviceItemData.Elements))
			{
				foreach (ICoreObject linkedObject in linkedObjects)
				{
					IConfigBase linkedConfigObject = facade.GetConfigObject(linkedObject);
					AttributeAccessCode accessCode = new AttributeAccessCode();
					// The access code decides registration: items whose subslot attribute cannot
					// be read are neither added to the descriptor nor mapped, but their children
					// are still visited.
					int subSlotNumber = ((IConfigObject)linkedConfigObject).AttributeAccess.GetAnyAttribute("PnSubslotNumber", accessCode.GetNew(), -1);
					if (accessCode.IsOkay)
					{
						slaveDescriptor.AddConfigObject((IConfigObject)linkedConfigObject, mainSlotNumber, subSlotNumber);
						if (!submoduleSlotNumbers.ContainsKey(mainSlotNumber))
						{
							submoduleSlotNumbers[mainSlotNumber] = new Dictionary<int, ICoreObject>();
						}

						// A later item with the same slot and subslot overwrites the earlier map
						// entry.
						submoduleSlotNumbers[mainSlotNumber][subSlotNumber] = linkedObject;
					}

					// Recursion runs for every linked item, registered or not, so submodules
					// nested below items without a subslot number are still found.
					ProcessSubmodules(linkedObject, facade, slaveDescriptor, submoduleSlotNumbers);
				}
			}
		}
	}
}
