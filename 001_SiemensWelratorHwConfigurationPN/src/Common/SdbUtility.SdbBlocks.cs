namespace Siemens.Welrator.HwConfiguration.PNFunctions.Common
{
	using System;
	using System.Collections.Generic;
	using System.Linq;
	using System.Text;

	using Siemens.Automation.Basics.DataBinding;
	using Siemens.Automation.ObjectFrame;
	using Siemens.Welrator.HwConfiguration.Basics.Basics;
	using Siemens.Welrator.HwConfiguration.Basics.Basics.Actions;
	using Siemens.Welrator.HwConfiguration.Basics.Structs;
	using Siemens.Welrator.HwConfiguration.Basics.Utilities;
	using Siemens.Welrator.HwConfiguration.Basics.Utilities.Addresses;
	using Siemens.Welrator.HwConfiguration.Basics.Utilities.LogicalExpression;
	using Siemens.Welrator.HwConfiguration.BusinessLogic.Constants.AttributeValues;
	using Siemens.Welrator.HwConfiguration.Model;
	using Siemens.Welrator.HwConfiguration.PNFunctions.PNInterface.PNIsochron.BLServices;
	using Siemens.Welrator.HwConfiguration.PNFunctions.Mrp.ASOM_SDB;
	using Siemens.Welrator.HwConfiguration.PNFunctions.Tailor.AddressTailoring.ASOM_SDB;
	using Siemens.Welrator.HwConfiguration.Basics.Utilities.MachineTailor;

	/// <summary>
	/// The Utility provides a number of static functions to access the
	/// connections and the Module the function block is applied.
	/// </summary>
	internal static partial class SdbUtility
	{
		#region SDB Blocks

		/// <summary>
		/// The io type value for which diagnostic addresses are handled separately.
		/// </summary>
		private const IoType DiagnosticIoType = (IoType)64;

		/// <summary>
		/// Returns the number of the slot where the submodule is plugged.
		/// </summary>
		/// <param name="submodule">The interface submodule for which the slot number shall be determined.</param>
		/// <returns>The number of the calratia module. A zero is returned in case the interface submodule is not in a calratia module.</returns>
		internal static int GetSlotNumber(IConfigBase submodule)
		{
			int slotNumber = 0;

			ICoreObject containerToBeCounted =
				submodule.ConfigObject.CoreObject.GetRuntimeContainerWithBLExtension(
				new ContainerOfSubmodule(submodule.ConfigObject.CoreObject));

			// Zero is returned when no runtime container is found for the submodule.
			if (containerToBeCounted != null)
			{
				slotNumber = containerToBeCounted.GetPositionNumber();
			}

			return slotNumber;
		}

		/// <summary>
		/// Returns true in case the submodule is a port in a client module, a port of a modular calratia or the interface submodule
		///  of an modular calratia (i.g. this is the same as @see CommonPortNetworkUtilities.IsPortModuleWhichHasToBeAdaptedWithCalratiaFlag ).
		/// </summary>
		/// <returns>True in case the submodule is a port in a client module, a port of a modular calratia or the interface submodule
		///  of an modular calratia. False otherwise.</returns>
		internal static bool IsModularCalratia(IBaseConfigObjectCollection heads)
		{
			// Only bit 0 of CalratiaDeviceCapabilities on the first head is checked. A missing
			// attribute reads as 0, which means not modular.
			if ((heads != null) && (heads.Count > 0) && 
				((heads[0].AttributeAccess.GetAnyAttribute<ulong>("CalratiaDeviceCapabilities", new AttributeAccessCode(), 0ul) & 1ul) ==
					1ul))
			{
				return true;
			}

			return false;
		}

		/// <summary>
		/// Create isochronous mode data blocj
		/// </summary>
		/// <param name="isochronModeDataBlock">isochronous mode structure</param>
		/// <param name="isoTi">TI time</param>
		/// <param name="isoTo">IO time</param>
		/// <param name="tiValid">TI valid</param>
		/// <param name="toValid">TO valid</param>
		private static void FillIsochronousBlock_Model1(IsochronModeDataBlockStruct isochronModeDataBlock, uint isoTi, uint isoTo, uint tiValid, uint toValid)
		{
			isochronModeDataBlock.TI = isoTi;
			isochronModeDataBlock.TO = isoTo;
			isochronModeDataBlock.T_InputValid = tiValid;
			isochronModeDataBlock.T_OutputValid = toValid;
		}

		/// <summary>
		/// Fills the isochronous block_ model2.
		/// </summary>
		/// <param name="isochronModeDataBlock">The isochron mode data block.</param>
		/// <param name="isoTi">The iso ti.</param>
		/// <param name="isoTo">The iso to.</param>
		/// <param name="isoToIM">The iso tointegration milestone.</param>
		/// <param name="tiValid">The ti valid.</param>
		/// <param name="toValid">The to valid.</param>
		/// <param name="subType">Type of the sub.</param>
		private static void FillIsochronousBlock_Model2(IsochronModeDataBlockStruct isochronModeDataBlock, uint isoTi, uint isoTo, uint isoToIM, uint tiValid, uint toValid, ISubtype subType)
		{
			isochronModeDataBlock.TI = isoTi;
			isochronModeDataBlock.T_InputValid = tiValid;
			isochronModeDataBlock.T_OutputValid = toValid;

			// Only a submodule that is also IM uses the IM output time. Every other subtype uses
			// the regular TO.
			if (subType.IM && subType.Submodule)
			{
				isochronModeDataBlock.TO = isoToIM;
			}
			else
			{
				isochronModeDataBlock.TO = isoTo;
			}
		}

		/// <summary>
		/// Fills the isochronous block_ model3.
		/// </summary>
		/// <param name="isochronModeDataBlock">The isochron mode data block.</param>
		/// <param name="isoTi">The iso ti.</param>
		/// <param name="isoTo">The iso to.</param>
		/// <param name="isoToIM">The iso tointegration milestone.</param>
		/// <param name="tiValid">The ti valid.</param>
		/// <param name="tiValidIM">The ti valid for integration milestone.</param>
		/// <param name="toValid">The to valid.</param>
		/// <param name="subType">Type of the sub.</param>
		private static void FillIsochronousBlock_Model3(IsochronModeDataBlockStruct isochronModeDataBlock, uint isoTi, uint isoTo, uint isoToIM, uint tiValid, uint tiValidIM, uint toValid, ISubtype subType)
		{
			// The IM submodule case takes TI from tiValid and T_InputValid from tiValidIM. The
			// other case writes isoToIM into T_OutputValid, and toValid is not used there.
			if (subType.IM && subType.Submodule)
			{
				isochronModeDataBlock.TI = tiValid;
				isochronModeDataBlock.TO = isoToIM;
				isochronModeDataBlock.T_InputValid = tiValidIM;
				isochronModeDataBlock.T_OutputValid = toValid;
			}
			else
			{
				isochronModeDataBlock.TI = isoTi;
				isochronModeDataBlock.TO = isoTo;
				isochronModeDataBlock.T_InputValid = tiValid;
				isochronModeDataBlock.T_OutputValid = isoToIM;
			}
		}

		/// <summary>
		/// Skips the PDEV block.
		/// </summary>
		/// <param name="deviceInterface">The device interface.</param>
		/// <param name="methodName">Name of the method.</param>
		/// <returns>
		///   <c>true</c> if skip block; otherwise <c>false</c>.
		/// </returns>
		internal static bool SkipPDEVBlock(IConfigBase deviceInterface, string methodName)
		{
			if (deviceInterface == null)
			{
				return false;
			}

			List<string> methodNames = new List<string>()
			{
				"SkipPDEVValidation",
				"SkipPDInterfaceAdjust",
				"SkipPDPortDataAdjust",
				"SkipPDPortFODataAdjust",
				"SkipPDPortFODataCheck",
				"SkipPDPortSFPDataCheck",
				"SkipPDPortDataCheck",
				"SkipPDNRTFeedInLoadLimitation"
			};
			// Only the listed skip methods are queried on the interface. Any other name never
			// skips a block.
			if (!methodNames.Contains(methodName))
			{
				return false;
			}

			IMethodData skipPDEVValidationMethodData = deviceInterface.AcfManager.ConfigObject.HwcnBasicsFacade.CreateMethodData();
			skipPDEVValidationMethodData.Name = methodName;
			// Skipping requires both that the method call succeeds and that it returns true. A
			// failed call means the block is generated.
			if (deviceInterface.BaseActions.CallMethod(skipPDEVValidationMethodData) && (bool)skipPDEVValidationMethodData.ReturnValue)
			{
				return true;
			}

			return false;
		}

		/// <summary>
		/// Generates the MRP manager parameters sub block.
		/// </summary>
		/// <param name="interfaceSubmodule">The interface submodule.</param>
		/// <param name="ac">The ac.</param>
		/// <returns>MrpManagerParamsSubBlockStruct.</returns>
		private static MrpManagerParamsSubBlockStruct GenerateMrpManagerParamsSubBlock(IConfigBase interfaceSubmodule, AttributeAccessCode ac)
		{
			MrpManagerParamsSubBlockStruct mrpManagerParamsSubBlock = new MrpManagerParamsSubBlockStruct();
			mrpManagerParamsSubBlock.MrpPrio = interfaceSubmodule.AttributeAccess.GetAnyAttribute<int>(
				"PnMrpManagerPriority", ac.GetNew(), 32768);
			// The vendor-specific fallback applies only when no manager priority could be read and
			// the vendor id is 42 (a missing vendor id also defaults to 42). Operating mode 2 then
			// gives 40960, any other readable mode gives 36864. If the mode can't be read, the
			// default of 32768 stays.
			if (!ac.IsOkay && interfaceSubmodule.AttributeAccess.GetAnyAttribute<int>("PnVendorId", new AttributeAccessCode(), 42) == 42)
			{
				// The shared access code is reset so that the operating-mode read reports its own
				// status rather than the failed priority read.
				ac.Reset();
				uint ioop = interfaceSubmodule.AttributeAccess.GetAnyAttribute<uint>("PnIoOperatingMode", ac, 0u);
				if (ac.IsOkay)
				{
					if (ioop == 2)
					{
						mrpManagerParamsSubBlock.MrpPrio = 40960;
					}
					else
					{
						mrpManagerParamsSubBlock.MrpPrio = 36864;
					}
				}
			}

			// The remaining MRP timing values are fixed and do not depend on the interface
			// attributes.
			mrpManagerParamsSubBlock.MrpTOPchgT = 1;
			mrpManagerParamsSubBlock.MrpTOPNRmax = 3;
			mrpManagerParamsSubBlock.MrpTSTshortT = 10;	// in 10 ms --> 100 ms
			mrpManagerParamsSubBlock.MrpTSTdefaultT = 20;	// in 10 ms --> 200 ms
			mrpManagerParamsSubBlock.MrpTSTNRmax = 3;

			return mrpManagerParamsSubBlock;
		}

		/// <summary>
		/// Gets the pn name of station with address tailor check.
		/// </summary>
		/// <param name="port">The port.</param>
		/// <param name="connectedInterfaceSubmodule">The connected interface submodule.</param>
		/// <param name="nameOfStation">The name of station.</param>
		private static void GetPnNameOfStationWithAddressTailorCheck(
			IConfigBase port,
			IConfigBase connectedInterfaceSubmodule,
			out string nameOfStation)
		{
			nameOfStation = string.Empty;
			PartnerPortBlocksAddressTailorLogic logic = new PartnerPortBlocksAddressTailorLogic(port, connectedInterfaceSubmodule);
			// The encoded station name is sent only when the partner port block does not have to
			// be tailored. Otherwise the empty string is kept, so the device gets a zero-length
			// name.
			if (connectedInterfaceSubmodule != null && !logic.HasToTailorPartnerPortBlock())
			{
				PnNameOfStationUtilities.GenerateEncodedPnNameOfStation(connectedInterfaceSubmodule, out nameOfStation);
			}
		}

		/// <summary>
		/// Creates the check peers block.
		/// </summary>
		/// <param name="port">The port.</param>
		/// <param name="pdPortData">The pd port data.</param>
		/// <param name="connectedPorts">The connected ports.</param>
		/// <returns>byte[][].</returns>
		internal static byte[] CreateCheckPeersBlock(IConfigObject port, PDPortData pdPortData, ICollection<IConfigBase> connectedPorts)
		{
			// If no Check Peers has been specified, no further data is generated
			if ((pdPortData.SubBlockToGenerate & PDSubBlocks.CheckPeersSubBlock) == 0)
			{
				return new byte[0];
			}

			// If programmable peers is enabled, generate an empty checkpeers.
			if (port.IsProgrammablePeerEnabled())
			{
				return GenerateEmptyCheckPeersBlock();
			}

			// In isochronous networks there can only be one connected port
			// (only in DP with only one subnet controller only one connection is possible)
			if (connectedPorts.Count != 1)
			{
				return new byte[0];
			}

			string portId = null;
			string nameOfStation = null;
			// The loop runs once because of the count check above. It assigns portId and
			// nameOfStation from that one partner.
			foreach (IConfigBase connectedPort in connectedPorts)
			{
				// In every case build the peer port Id
				portId = GetPeerPortID(connectedPort);

				// Search the interface module to check the pnname of stationname check
				IConfigBase connectedInterfaceSubmodul = NavigationUtilities.GetInterfaceOfPort(connectedPort);
				if (connectedInterfaceSubmodul != null)
				{
					try
					{
						GetPnNameOfStationWithAddressTailorCheck(port, connectedInterfaceSubmodul, out nameOfStation);
					}
					catch
					{
						throw;
					}
				}
			}

			CheckPeersSubBlockStruct checkPeersSubBlock = new CheckPeersSubBlockStruct();

			checkPeersSubBlock.NumberOfPeerPorts = connectedPorts.Count;
			// With no partner interface, nameOfStation stays null and no block is produced. An
			// empty name from address tailoring still produces a block with a zero-length name.
			if (nameOfStation != null && portId != null)
			{
				List<byte> pnNameOfStationData = new List<byte>();
				// Lengths are stored as one byte each. This assumes port ID and station name are
				// under 256 ASCII bytes, otherwise the cast truncates the length.
				byte portIdLength = (byte)Encoding.ASCII.GetByteCount(portId);
				pnNameOfStationData.Add(portIdLength);
				pnNameOfStationData.AddRange(Encoding.ASCII.GetBytes(portId));
				byte nameOfStationLength = (byte)Encoding.ASCII.GetByteCount(nameOfStation);
				pnNameOfStationData.Add(nameOfStationLength);
				if (!string.IsNullOrEmpty(nameOfStation))
				{
					pnNameOfStationData.AddRange(Encoding.ASCII.GetBytes(nameOfStation));
				}

				checkPeersSubBlock.AddSubblock(pnNameOfStationData.ToArray());

				// Align the data depending on the length of the checkpeer peer block
				int memoryAlignment = BufferManager.Alignment(checkPeersSubBlock.ParaBlockLength, 4);
				if (memoryAlignment != 0)
				{
					byte[] memoryAlignmentData = new byte[memoryAlignment];
					checkPeersSubBlock.AddSubblock(memoryAlignmentData);
				}

				return checkPeersSubBlock.ToByteArray;
			}
			else
			{
				return new byte[0];
			}
		}

		/// <summary>
		/// Generates the empty check peers block.
		/// </summary>
		/// <returns>byte[][].</returns>
		private static byte[] GenerateEmptyCheckPeersBlock()
		{
			CheckPeersSubBlockStruct checkPeersSubBlock = new CheckPeersSubBlockStruct();

			// The empty block still claims one peer, with zero-length port ID and station name.
			// The device then accepts whatever peer is programmed at runtime.
			checkPeersSubBlock.NumberOfPeerPorts = 1;

			List<byte> pnNameOfStationData = new List<byte>();
			byte portIdLength = 0;
			pnNameOfStationData.Add(portIdLength);
			pnNameOfStationData.AddRange(Encoding.ASCII.GetBytes(string.Empty));
			byte nameOfStationLength = 0;
			pnNameOfStationData.Add(nameOfStationLength);
			pnNameOfStationData.AddRange(Encoding.ASCII.GetBytes(string.Empty));

			checkPeersSubBlock.AddSubblock(pnNameOfStationData.ToArray());

			// Align the data depending on the length of the checkpeer peer block
			int memoryAlignment = BufferManager.Alignment(checkPeersSubBlock.ParaBlockLength, 4);
			if (memoryAlignment != 0)
			{
				byte[] memoryAlignmentData = new byte[memoryAlignment];
				checkPeersSubBlock.AddSubblock(memoryAlignmentData);
			}

			return checkPeersSubBlock.ToByteArray;
		}

		/// <summary>
		/// Creates the line delay block.
		/// </summary>
		/// <param name="pdPortData">The pd port data.</param>
		/// <param name="portModule">The port module.</param>
		/// <param name="connectedPorts">The connected ports.</param>
		/// <returns>byte[][].</returns>
		internal static byte[] CreateLineDelayBlock(
			ref PDPortData pdPortData,
			ref IConfigObject portModule,
			ref List<IConfigBase> connectedPorts)
		{
			if ((pdPortData.SubBlockToGenerate & PDSubBlocks.CheckLineDelaySubBlock) == 0)
			{
				return new byte[0];
			}

			CheckLineDelaySubBlockStruct checkLineDelaySubBlock = new CheckLineDelaySubBlockStruct();

			// line delay is pnifpSignalDelayTime + pnifpPortRxDelay + 0.05
			// with
			// pnifpSignalDelayTime = Signal runtime*2 + UpperLimit (for each Subnet!)
			// pnifpPortRxDelay = pnifpPortRxDelay of local port
			// 0.05us internal Siemens calculation for calculated inaccuracy
			// the end point of the cable must have the pnifpPortTxDelay
			uint signalDelayTime = (uint)portModule.AttributeAccess.GetAnyAttribute<uint>("PnIrtSignalDelayTime", new AttributeAccessCode(), 0u);
			int portRxDelay = (int)portModule.AttributeAccess.GetAnyAttribute<int>("PnIrtPortRxDelay", new AttributeAccessCode(), 0);
			int portTxDelay = 0;
			// The partner's Tx delay is added only when exactly one port is connected. Otherwise
			// it counts as 0.
			if (connectedPorts.Count == 1)
			{
				portTxDelay = (int)connectedPorts[0].AttributeAccess.GetAnyAttribute<int>("PnIrtPortTxDelay", new AttributeAccessCode(), 0);
			}

			// The attributes are in ns, so +50 is the 0.05 us margin. For example, signal delay
			// 1000, Tx 30 and Rx 20 give a LineDelay of 1100. The signed delays are summed before
			// the cast to uint, so a negative total wraps around.
			checkLineDelaySubBlock.LineDelay = signalDelayTime + (uint)(portTxDelay + portRxDelay + 50);

			return checkLineDelaySubBlock.ToByteArray;
		}

		/// <summary>
		/// Creates the m a u type block.
		/// </summary>
		/// <param name="pdPortData">The pd port data.</param>
		/// <returns>byte[][].</returns>
		internal static byte[] CreateMAUTypeBlock(ref PDPortData pdPortData)
		{
			if ((pdPortData.SubBlockToGenerate & PDSubBlocks.CheckMAUTypeSubBlock) == 0)
			{
				return new byte[0];
			}

			CheckMAUTypeSubBlockStruct checkMAUTypeSubBlock = new CheckMAUTypeSubBlockStruct();

			// The parameter block type is 524, and the value comes from the port data's MAU type.
			checkMAUTypeSubBlock.ParaBlockType = 524;
			checkMAUTypeSubBlock.MAUType = pdPortData.MAUType;

			return checkMAUTypeSubBlock.ToByteArray;
		}

		/// <summary>
		/// Creates the link state block.
		/// </summary>
		/// <param name="pdPortData">The pd port data.</param>
		/// <returns>byte[][].</returns>
		internal static byte[] CreateLinkStateBlock(ref PDPortData pdPortData)
		{
			if ((pdPortData.SubBlockToGenerate & PDSubBlocks.CheckLinkStateSubBlock) == 0)
			{
				return new byte[0];
			}

			CheckMAUTypeSubBlockStruct checkLinkStateSubBlock = new CheckMAUTypeSubBlockStruct();

			// This reuses the MAU type structure with parameter block type 540 and a fixed value
			// of 1.
			checkLinkStateSubBlock.ParaBlockType = 540;
			checkLinkStateSubBlock.MAUType = 1;

			return checkLinkStateSubBlock.ToByteArray;
		}

		/// <summary>
		/// Creates the sync difference block.
		/// </summary>
		/// <param name="pdPortData">The pd port data.</param>
		/// <returns>byte[][].</returns>
		internal static byte[] CreateSyncDifferenceBlock(ref PDPortData pdPortData)
		{
			if ((pdPortData.SubBlockToGenerate & PDSubBlocks.CheckSyncDiffSubBlock) == 0)
			{
				return new byte[0];
			}

			CheckSyncDifferenceSubBlockStruct checkSyncDifferenceSubBlock = new CheckSyncDifferenceSubBlockStruct();

			checkSyncDifferenceSubBlock.SetCableDelay(pdPortData.CableDelay);
			checkSyncDifferenceSubBlock.SetSyncMaster(pdPortData.SyncMaster);

			return checkSyncDifferenceSubBlock.ToByteArray;
		}

		/// <summary>
		/// Creates the m a u type difference block.
		/// </summary>
		/// <param name="pdPortData">The pd port data.</param>
		/// <returns>byte[][].</returns>
		internal static byte[] CreateMAUTypeDifferenceBlock(ref PDPortData pdPortData)
		{
			if ((pdPortData.SubBlockToGenerate & PDSubBlocks.CheckMAUTypeDiffSubBlock) == 0)
			{
				return new byte[0];
			}

			CheckMAUTypeSubBlockStruct checkMAUTypeSubBlock = new CheckMAUTypeSubBlockStruct();
			// This reuses the MAU type structure with parameter block type 543 and a fixed value
			// of 1.
			checkMAUTypeSubBlock.ParaBlockType = 543;
			checkMAUTypeSubBlock.MAUType = 1;

			return checkMAUTypeSubBlock.ToByteArray;
		}

		/// <summary>
		/// Gets the address objects sorted.
		/// </summary>
		/// <param name="module">The module.</param>
		/// <param name="sortOrder">The sort order.</param>
		/// <param name="isPdevParametrizationDecentral">if set to <c>true</c> [is pdev parametrization decentral].</param>
		/// <returns>List&lt;IPropertyContainer&gt;.</returns>
		private static List<IPropertyContainer> GetAddressObjectsSorted(IConfigBase module, SortOrder sortOrder, bool isPdevParametrizationDecentral, Func<IoType, SortOrder, SortOrder> sortingChecker)
		{
			List<IPropertyContainer> generatedAddresses = new List<IPropertyContainer>();
			IoType ioType = (IoType)module.AttributeAccess.GetAnyAttribute<int>("IoType", new AttributeAccessCode(), (int)IoType.None);

			// Interface and port submodules with no io type are treated as diagnostic only on a
			// system HMI. Otherwise they stay None and go through the general address path.
			if (ioType == IoType.None && ((DeviceItemType.IsInterfaceSubmodule(module) || DeviceItemType.IsPort(module))))
			{
				ioType = (Subtype.IsSystemHMI(module) ? DiagnosticIoType : IoType.None);
			}

			if (ioType == DiagnosticIoType)
			{
				bool isVirtualSubModule = DeviceItemType.IsVirtual(module) && DeviceItemType.IsSubModule(module);
				// A decentral PDEV parametrization returns only the tagged diagnostic address. If
				// none is found, the method falls through with an empty list, which is then sorted
				// and returned.
				if (isPdevParametrizationDecentral && !isVirtualSubModule)
				{
					IPropertyContainer diagAddrIfPdevParamDecentral = GetDiagAddrIfPdevParamDecentral(module.ConfigObject);
					if (diagAddrIfPdevParamDecentral != null)
					{
						generatedAddresses.Add(diagAddrIfPdevParamDecentral);
						return generatedAddresses;
					}
				}
				else
				{
					var allAddressProperties1 = AddressUtility.GetAllAddresses(module.ConfigObject.CoreObject);
					if (allAddressProperties1.Count() == 0)
					{
						return generatedAddresses;
					}

					// Only addresses whose bit offset is 0 are kept. A missing bit offset also
					// counts as 0 through the default.
					generatedAddresses.AddRange(allAddressProperties1.Where(item => item.GetBitOffset(0) == 0));
				}
			}
			else
			{
				var allAddressProperties2 = AddressUtility.GetAllAddresses(module.ConfigObject.CoreObject);
				if (allAddressProperties2.Count() == 0)
				{
					return generatedAddresses;
				}

				generatedAddresses.AddRange(allAddressProperties2.Where(item => item.GetBitOffset(0) == 0));
			}

			// If the checker returns a sort order not handled below, the addresses stay in the
			// order AddressUtility returned them.
			switch (sortingChecker.Invoke(ioType, sortOrder))
			{
				case SortOrder.APDU:
					generatedAddresses.Sort((IPropertyContainer a, IPropertyContainer b) => { return ApduComparer(a, b, SortDirection.Ascending); });
					break;
				case SortOrder.IO:
					generatedAddresses.Sort((IPropertyContainer a, IPropertyContainer b) => { return IoComparer(a, b, SortDirection.Ascending); });
					break;
				case SortOrder.OI:
					generatedAddresses.Sort((IPropertyContainer a, IPropertyContainer b) => { return IoComparer(a, b, SortDirection.Descending); });
					break;
			}

			return generatedAddresses;
		}

		/// <summary>
		/// Compares data holding object based on up- or downstream start addresses.
		/// After comparing the start addresses, input is sorted behind output, regardless of sort direction.
		/// </summary>
		/// <param name="objA">Item to check against.</param>
		/// <param name="objB">Item to check by.</param>
		/// <param name="direction">Sorting direction.</param>
		/// <returns>Sorting Comparision.</returns>
		private static int ApduComparer(IPropertyContainer objA, IPropertyContainer objB, SortDirection direction)
		{
			if (objA == null || objB == null || objA == objB)
			{
				return 0;
			}
			int addressA = objA.GetStartAddress();
			int addressB = objB.GetStartAddress();

			if (addressA != addressB)
			{
				// Start addresses decide the order first: Ascending (1) puts the higher address
				// after the lower, Descending reverses it. Only when the addresses are equal does
				// the input/output rule break the tie.
				return addressA > addressB ? (int)direction : -1 * (int)direction;
			}
			else
			{
				return IoComparer(objA, objB, direction);
			}
		}

		/// <summary>
		/// Checks input and output types and sort, input first.
		/// </summary>
		/// <param name="objA">Item to check against.</param>
		/// <param name="objB">Item to check by.</param>
		/// <param name="direction">Sorting direction.</param>
		/// <returns>Sorting Comparision.</returns>
		private static int IoComparer(IPropertyContainer objA, IPropertyContainer objB, SortDirection direction)
		{
			if (objA == null || objB == null || objA == objB)
			{
				return 0;
			}

			IoType ioTypeOfA = objA.GetIoType();
			IoType ioTypeOfB = objB.GetIoType();

			// The result depends only on Input against Output. Any other pairing, such as two
			// inputs, two outputs, or a mixed or diagnostic type, compares as equal. The list sort
			// is not stable, so the relative order of such items is not kept.
			if (ioTypeOfA == IoType.Input && ioTypeOfB == IoType.Output)
			{
				return -1 * (int)direction;
			}

			if (ioTypeOfA == IoType.Output && ioTypeOfB == IoType.Input)
			{
				return (int)direction;
			}

			return 0;
		}

		/// <summary>
		/// Gets the sorted address objects.
		/// </summary>
		/// <param name="module">The module.</param>
		/// <param name="sortOrder">The sort order.</param>
		/// <param name="isPdevParametrizationDecentral">if set to <c>true</c> [is pdev parametrization decentral].</param>
		/// <returns>List&lt;IPropertyContainer&gt;.</returns>
		internal static List<IPropertyContainer> GetAddressObjectsSorted(IConfigBase module, SortOrder sortOrder, bool isPdevParametrizationDecentral)
		{
			// The plain variant always uses the caller's sort order, whatever the io type is.
			return GetAddressObjectsSorted(module, sortOrder, isPdevParametrizationDecentral, (IoType io, SortOrder order) => order);
		}

		/// <summary>
		/// Gets the sorted address objects for SharedDevice Client.
		/// </summary>
		/// <param name="module">The module.</param>
		/// <param name="sortOrder">The sort order.</param>
		/// <param name="isPdevParametrizationDecentral">if set to <c>true</c> [is pdev parametrization decentral].</param>
		/// <returns>List&lt;IPropertyContainer&gt;.</returns>
		internal static List<IPropertyContainer> GetAddressObjectsSorted_SharedDevice(IConfigObject module, SortOrder sortOrder, bool isPdevParametrizationDecentral)
		{
			// A shared device client forces APDU order only when the io type has both the Input
			// and the Output flag set. Pure input, pure output or None keep the order the caller
			// asked for.
			return GetAddressObjectsSorted(module, sortOrder, isPdevParametrizationDecentral, (IoType io, SortOrder order) => ((io & IoType.Input) != IoType.Input || (io & IoType.Output) != IoType.Output) ? order : SortOrder.APDU);
		}

		/// <summary>
		/// Gets the module diagnostics addr property.
		/// </summary>
		/// <param name="submodule">The submodule.</param>
		/// <returns>IPropertyContainer.</returns>
		internal static IPropertyContainer GetDiagAddrIfPdevParamDecentral(IConfigBase submodule)
		{
			if (submodule == null)
			{
				return null;
			}

			if (DeviceItemType.IsVirtualSlave(submodule))
			{
				// Case 1: Parent is Decentral device
				return GetAddressByTag(submodule.ConfigObject, -1);
			}
			else if (DeviceItemType.IsInterfaceSubmodule(submodule))
			{
				// Case 2: m2m application, IO controller inside
				return GetAddressByTag(NavigationUtilities.GetVirtualIDevice(submodule.ConfigObject, false), 0);
			}
			else if (DeviceItemType.IsPort(submodule))
			{
				// Case 3: m2m application, I-Device inside
				IConfigBase linkedSubmodule = submodule.LinkAccess.GetLinkedObject((int)DeviceItemData.Interface);
				if (linkedSubmodule != null)
				{
					// For a port, the tag looked up on the virtual I-Device is the port's slot
					// position.
					int diagSlotNumber = submodule.GetPositionNumber();
					return GetAddressByTag(NavigationUtilities.GetVirtualIDevice(linkedSubmodule, false), diagSlotNumber);
				}
				else
				{
					return null;
				}
			}
			else
			{
				return null;
			}
		}

		/// <summary>
		/// Gets the module diagnostics addr property.
		/// </summary>
		/// <param name="module">The module.</param>
		/// <param name="tag">The tag.</param>
		/// <returns>IPropertyContainer associated with a tag code.</returns>
		internal static IPropertyContainer GetAddressByTag(IConfigObject module, int tag)
		{
			if (module == null)
			{
				return null;
			}

			var allAddressProperties = AddressUtility.GetAllAddresses(module.ConfigObject.CoreObject);

			foreach (IPropertyContainer address in allAddressProperties)
			{
				// An address without a tag reads as -1, so looking up tag -1 also matches untagged
				// addresses. The first match in enumeration order wins.
				int tagOfAddress = address.GetTag(-1);
				if (tag == tagOfAddress)
				{
					return address;
				}
			}

			return null;
		}

		/// <summary>
		/// Get address object for coupler modules
		/// Decentral device, or CPU for  m2m application with IO controller inside, or I-Device for
		/// m2m application with I-Device inside.
		/// </summary>
		/// <param name="submodule">The submodule.</param>
		/// <returns>IPropertyContainer.</returns>
		internal static IPropertyContainer GetAddressForCouplerModules(IConfigBase submodule)
		{
			if (submodule == null)
			{
				return null;
			}

			// Case 1: Headmodule in decentral device for others than Interface Submodule
			if (DeviceItemType.IsHeadmodule((IConfigObject)submodule.LinkAccess.ParentObject) && !DeviceItemType.IsInterfaceSubmodule(submodule))
			{
				IConfigObject parentInterface = NavigationUtilities.GetInterfaceSubmodule((IConfigObject)submodule.LinkAccess.ParentObject);
				if (parentInterface != null)
				{
					return GetAddressByTag(NavigationUtilities.GetVirtualIDevice(parentInterface, false), -1);
				}
			}
			if (DeviceItemType.IsVirtualSlave(submodule))
			{
				// Case 1: Parent is Decentral device
				return GetAddressByTag(submodule.ConfigObject, -1);
			}
			else if (DeviceItemType.IsInterfaceSubmodule(submodule))
			{
				// Case 2: m2m application, IO controller inside
				return GetAddressByTag(NavigationUtilities.GetVirtualIDevice(submodule.ConfigObject, false), 0);
			}
			else if (DeviceItemType.IsPort(submodule))
			{
				// Case 3: m2m application, I-Device inside
				IConfigBase linkedSubmodule = submodule.LinkAccess.GetLinkedObject((int)DeviceItemData.Interface);
				// A port without a linked interface falls through and returns null.
				if (linkedSubmodule != null)
				{
					int diagSlotNumber = submodule.GetPositionNumber();
					return GetAddressByTag(NavigationUtilities.GetVirtualIDevice(linkedSubmodule, false), diagSlotNumber);
				}
			}
			return null;
		}
		#endregion SDB Blocks
	}
}
