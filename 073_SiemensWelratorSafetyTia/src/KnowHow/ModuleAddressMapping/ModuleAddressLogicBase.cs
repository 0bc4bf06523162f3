/*
 * Checks whether a periphery access (a raw ident, an ident wrapper or a tag) fits the fail-safe
 * module channel it lands on, and maps periphery addresses to F-modules, module data infos and
 * tags. Public entry points derive start and end addresses with GetStartAdr and GetEndAdr, then
 * pass them to the private string-based CheckFPeripherieAccessChannelCompliance, which asks the
 * given module's address logic or, when no module is given, searches the CPU's periphery through
 * FindFModuleByPeripherieAddress. UDT tags are split into leaf members, each checked at its own
 * bit offset, and their feedback is merged by message id. Subclasses decide how module data infos
 * are built, how range membership and activated channels are tested, and which ranges count as
 * inputs. The injected collector enumerates module infos, and the address service finds tags by
 * address.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Automation.DomainClasses;
using Siemens.Automation.DomainModel;
using Siemens.Automation.DomainServices;
using Siemens.Welrator.PlcLanguages.Extensions;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.Common.Idents;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.FOM.Internal;
using Siemens.Welrator.Safety.Interface.Feedback;
using Siemens.Welrator.Safety.Interface.KnowHow.ModuleAddressHandling;
using Siemens.Welrator.Safety.Interface.KnowHow.ModuleAddressMapping;
using Siemens.Welrator.Safety.Interface.Utilities;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using IIdent = Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.IIdent;

namespace Siemens.Welrator.Safety.Tia.KnowHow.ModuleAddressMapping
{
	internal abstract partial class ModuleAddressLogicBase : IAddressModuleKnowHow
	{
		/// <summary>
		/// The same object as m_AddressService, cast in the constructor; it is used here only to
		/// find tags inside a module's address range.
		/// </summary>
		private readonly IAddressFinder m_AddressFinder;
		private readonly IAddressService m_AddressService;
		/// <summary>
		/// Enumerates module data infos for a controller; every call passes CreateModuleDataInfo as
		/// the factory for each entry.
		/// </summary>
		private readonly IModuleInfoCollector m_ModuleInfoCollector;

		public abstract IFailsafeModuledataInfo CreateFailsafeModuledataInfo(IFCpu cpu);

		/// <summary>
		/// Used by FindBgInfoByPeripherieAddr, where the first module info that returns true is the
		/// match.
		/// </summary>
		protected abstract bool IsAddressInModuleAddressRange(IFailsafeAddress address, IFailsafeModuledataInfo moduledataInfo);

		public abstract bool IsActivatedChannel(IFailsafeAddress address, IFailsafeModuledataInfo moduleInfo);

		/// <summary>
		/// Factory callback handed to the module info collector by GetModuleInfos and by the
		/// address lookup.
		/// </summary>
		protected abstract IFailsafeModuledataInfo CreateModuleDataInfo(ModuleDataCreationInfo creationInfo);

		protected abstract bool IsInput(OperandRange range);

		protected IFailsafeObjectFactory FailsafeObjectFactory { get; }

		protected ModuleAddressLogicBase(IFailsafeObjectFactory failsafeObjectFactory, IAddressService addressService, IModuleInfoCollector moduleInfoCollector)
		{
			if (failsafeObjectFactory == null)
			{
				throw new ArgumentNullException("failsafeObjectFactory");
			}
			if (addressService == null)
			{
				throw new ArgumentNullException("addressService");
			}
			if (moduleInfoCollector == null)
			{
				throw new ArgumentNullException("moduleInfoCollector");
			}
			FailsafeObjectFactory = failsafeObjectFactory;
			// The cast throws InvalidCastException unless the address service also implements
			// IAddressFinder, so the object passed in must implement both interfaces.
			m_AddressFinder = (IAddressFinder)addressService;
			m_AddressService = addressService;
			m_ModuleInfoCollector = moduleInfoCollector;
		}


		/// <summary>
		/// A simple access whose tag reference can be created as an F tag goes through the tag
		/// path, where its start and end addresses limit which UDT members are checked. Any other
		/// ident is checked by its display text, operand range and bit length.
		/// </summary>
		[Obsolete("Don´t use IIdent directly. Please use equally named method with IIdentWrapper instead.")]
		public bool CheckFPeripherieAccessChannelCompliance(IIdent periphParam, IFModule fModule, IFCpu fCpu, out IFeedbackDescription[] feedbackDescriptions)
		{
			if (periphParam == null)
			{
				throw new ArgumentNullException("periphParam");
			}
			ISimpleAccess simpleAccess = periphParam as ISimpleAccess;

			if (simpleAccess?.TagRef != null && FailsafeObjectFactory.TryCreate(simpleAccess.TagRef, out ITag tag))
			{
				IFailsafeAddress endAdr = GetEndAdr(simpleAccess, out IFailsafeAddress checkStartAdr);
				return CheckFPeripherieAccessChannelCompliance(tag, checkStartAdr, endAdr, fModule, fCpu, out feedbackDescriptions);
			}

			IFailsafeAddress endAdr2 = GetEndAdr(periphParam, out IFailsafeAddress checkStartAdr2);
			OperandRange opRange = GetRange(periphParam);
			uint bitLen = GetBitLength(periphParam);
			return CheckFPeripherieAccessChannelCompliance(periphParam.Display(), checkStartAdr2, endAdr2, opRange, bitLen, fModule, fCpu, out feedbackDescriptions);
		}
		/// <summary>
		/// Start and end are computed before branching, so a tag check can limit UDT members to the
		/// accessed span. A non-tag wrapper is reported under its variable name.
		/// </summary>
		public bool CheckFPeripherieAccessChannelCompliance(ISimpleAccessWrapper periphParam, IFModule fModule, IFCpu fCpu, out IFeedbackDescription[] feedbackDescriptions)
		{
			if (periphParam == null)
			{
				throw new ArgumentNullException("periphParam");
			}
			IFailsafeAddress endAdr = GetEndAdr(periphParam, out IFailsafeAddress checkStartAdr);
			if (periphParam.IsBlTag)
			{
				return CheckFPeripherieAccessChannelCompliance(FailsafeObjectFactory.Create<ITag>(periphParam.BlTag.GetCoreObject()), checkStartAdr, endAdr, fModule, fCpu, out feedbackDescriptions);
			}
			OperandRange opRange = GetRange(periphParam);
			uint bitLen = GetBitLength(periphParam);
			return CheckFPeripherieAccessChannelCompliance(periphParam.VariableName, checkStartAdr, endAdr, opRange, bitLen, fModule, fCpu, out feedbackDescriptions);
		}

		/// <summary>
		/// Non-UDT tags ignore checkStartAdr and checkEndAdr and are checked over the tag's own
		/// address range and included bit count.
		/// </summary>
		private bool CheckFPeripherieAccessChannelCompliance(ITag tag, IFailsafeAddress checkStartAdr, IFailsafeAddress checkEndAdr, IFModule fModule, IFCpu fCpu, out IFeedbackDescription[] clientInfo)
		{
			if (tag == null)
			{
				throw new ArgumentNullException("tag");
			}
			if (tag.TryGetUdtOfTag(out IUdt userDataType))
			{
				return CheckFPeripherieAccessChannelComplianceForUdtTag(tag, userDataType, checkStartAdr, checkEndAdr, fModule, fCpu, out clientInfo);
			}
			return CheckFPeripherieAccessChannelCompliance(tag.Name, tag.AddressRange.StartAdress, tag.AddressRange.EndAdress, tag.AddressRange.OperandRange, (uint)tag.AddressRange.IncludedBitCount, fModule, fCpu, out clientInfo);
		}

		/// <summary>
		/// Each leaf member gets start = tag start + member bit offset and end = start + bitSize -
		/// 1. Example: tag at 10.0, a member at offset 19 with size 1 gives start and end 12.3 (19
		/// / 8 = 2 bytes, 19 % 8 = 3 bits).
		/// </summary>
		private bool CheckFPeripherieAccessChannelComplianceForUdtTag(ITag tag, IUdt userDataType, IFailsafeAddress checkStartAdr, IFailsafeAddress checkEndAdr, IFModule fModule, IFCpu fCpu, out IFeedbackDescription[] clientInfo)
		{
			if (tag == null)
			{
				throw new ArgumentNullException("tag");
			}
			if (userDataType == null)
			{
				throw new ArgumentNullException("userDataType");
			}
			if (fCpu == null)
			{
				throw new ArgumentNullException("fCpu");
			}

			IList<IFeedbackDescription> clientInfos = new List<IFeedbackDescription>();

			// With either bound missing, every leaf member is checked instead of only those the
			// access covers.
			bool checkingNotRequired = checkStartAdr == null || checkEndAdr == null;
			// Without a structural view, the result is false with an empty, non-null feedback
			// array.
			if (!userDataType.TryCreateMemberStructuralViewWithOffsets(out Siemens.Welrator.PlcLanguages.Public.BlockInterface.IMemberStructuralView memberStructualView))
			{
				clientInfo = clientInfos.ToArray();
				return false;
			}
			bool result = false;
			IFailsafeAddress tagStartAddress = tag.AddressRange.StartAdress;
			// Only leaves (ChildrenCount 0) are taken, so struct members are not checked in
			// addition to their own fields.
			foreach (var uDTMember in Siemens.Welrator.PlcLanguages.Public.BlockInterface.MemberUtilities.RecursiveAll(memberStructualView).Where((Siemens.Welrator.PlcLanguages.Public.BlockInterface.IMember member) => member.ChildrenCount == 0))
			{
				int absoluteOffset = uDTMember.MemoryLayout.Member.AbsoluteOffset;
				int bitSize = uDTMember.MemoryLayout.Member.BitSize;
				IFailsafeAddress startAddress = AddBitsToAddress(tagStartAddress, absoluteOffset);
				IFailsafeAddress endAdr = AddBitsToAddress(startAddress, bitSize - 1);
				// Only the member's start address is tested against the bounds; its end address is
				// not.
				if (checkingNotRequired || (startAddress.IsGte(checkStartAdr) && startAddress.IsLte(checkEndAdr)))
				{
					// Member feedback is collected only when the member check returns true, and
					// result becomes true if any member does.
					if (CheckFPeripherieAccessChannelCompliance(tag.Name, startAddress, endAdr, tagStartAddress.Range, (uint)bitSize, fModule, fCpu, out IFeedbackDescription[] memberFeedback))
					{
						IFeedbackDescription[] memberClientInfos = memberFeedback;
						foreach (IFeedbackDescription memberClientInfo in memberClientInfos)
						{
							// A message id is kept only once across all members. Every message
							// from the member check carries tag.Name as its parameter, so
							// duplicates are identical.
							if (!clientInfos.Any((IFeedbackDescription t) => t.MessageId.Equals(memberClientInfo.MessageId)))
							{
								clientInfos.Add(memberClientInfo);
							}
						}
						result = true;
					}
				}
			}
			// OrderBy on a bool sorts false first, so BTJ_PIdentHasWronglyUsedFmodule entries
			// lead. OrderBy is stable, so the other messages keep the order they were added in.
			clientInfo = clientInfos.OrderBy((IFeedbackDescription ch) => ch.MessageId != FeedbackMessage.BTJ_PIdentHasWronglyUsedFmodule).ToArray();
			return result;
		}


		/// <summary>
		/// Returns true exactly when feedbackDescriptions holds one message; otherwise it returns
		/// false and the array stays null. With a module, channel type and channel masks are
		/// checked; without one, only a CPU-wide module hit is reported.
		/// </summary>
		private bool CheckFPeripherieAccessChannelCompliance(string paramName, IFailsafeAddress startAdr, IFailsafeAddress endAdr, OperandRange opRange, uint bitLen, IFModule fModule, IFCpu fCpu, out IFeedbackDescription[] feedbackDescriptions)
		{
			feedbackDescriptions = null;
			bool isWronglyUsed = false;
			if (fModule != null)
			{
				IFModuleAddressLogic aLogic = fModule.AddressLogic;
				// Besides the channel type, GetChannelAtAddr yields the start address of the
				// channel that contains startAdr.
				if (aLogic.GetChannelAtAddr(startAdr, opRange, out FailsafeDriverChannelType driverChannelType, out IFailsafeAddress startAddress))
				{
					FailsafeAddress failsafeAddress = startAddress as FailsafeAddress;
					uint bitCount = bitLen;
					// Splits the access length. Example: 16 bits gives byteCount 2 and
					// remainingBits 0; 1 bit gives 0 and 1.
					uint byteCount = bitCount / 8;
					uint remainingBits = bitCount % 8;

					switch (driverChannelType)
					{
					case FailsafeDriverChannelType.ParameterGroup:
					case FailsafeDriverChannelType.SignalGroupIntVariable:
					case FailsafeDriverChannelType.SignalGroup4ByteVariable:
						// SignalGroupIntVariable expects 2 whole bytes; ParameterGroup and
						// SignalGroup4ByteVariable expect 4. Example: a 32-bit access on a
						// SignalGroupIntVariable channel has byteCount 4, not 2, and is marked
						// wrongly used.
						int expectedByteCount = ((driverChannelType == FailsafeDriverChannelType.SignalGroupIntVariable) ? 2 : 4);
						if (failsafeAddress != startAdr || byteCount != expectedByteCount || remainingBits != 0)
						{
							isWronglyUsed = true;
						}

						break;
					case FailsafeDriverChannelType.F_Device:
					case FailsafeDriverChannelType.SignalGroupBitVariable:
					case FailsafeDriverChannelType.OneIntSignalsOneBitSignal:
						// Bit channels accept only a length of exactly one bit (byteCount 0,
						// remainingBits 1).
						if (byteCount != 0 || remainingBits != 1)
						{
							isWronglyUsed = true;
						}

						break;
					// These two channel types reject any access. Channel types not listed in this
					// switch leave isWronglyUsed false.
					case FailsafeDriverChannelType.Illegal:
					case FailsafeDriverChannelType.ColdRestartNeeded:
						isWronglyUsed = true;
						break;
					}

					if (isWronglyUsed)
					{
						feedbackDescriptions = new IFeedbackDescription[1]
						{
							new FeedbackDescription(FeedbackMessage.BTJ_PIdentHasWronglyUsedFmodule, new object[1] { paramName }, "FeedbackFCompiler")
						};
					}
				}

				// A mask with every bit set (uint.MaxValue) skips the mask check. The check is
				// also skipped once the channel type check has failed, so at most one message is
				// produced.
				uint channelMask = ((opRange == OperandRange.Inputs) ? fModule.ModuleInformation.ChannelMaskIn : fModule.ModuleInformation.ChannelMaskOut);

				if (channelMask != uint.MaxValue && !isWronglyUsed)
				{
					// An address with no bit number in the mask is reported as not in a channel
					// group.
					if (!aLogic.GetChannelMaskBitNrForAddress(startAdr, opRange == OperandRange.Inputs, out int bitNrInChannelMask))
					{
						feedbackDescriptions = new IFeedbackDescription[1]
						{
							new FeedbackDescription(FeedbackMessage.BTJ_PIdentNotInChannelgroup, new object[1] { paramName }, "FeedbackFCompiler")
						};
						return true;
					}

					// Inputs are tested against the input mask, except on
					// OneIntSignalsOneBitSignal channels, which use the output mask, as outputs
					// always do. driverChannelType is whatever GetChannelAtAddr set, even when
					// that call returned false.
					bool isBitSet = ((opRange == OperandRange.Inputs && driverChannelType != FailsafeDriverChannelType.OneIntSignalsOneBitSignal) ? aLogic.IsBitSetInChannelMaskIn(bitNrInChannelMask) : aLogic.IsBitSetInChannelMaskOut(bitNrInChannelMask));

					if (!isBitSet)
					{
						feedbackDescriptions = new IFeedbackDescription[1]
						{
							new FeedbackDescription(FeedbackMessage.BTJ_PIdentNotUsedInParamAssignMask, new object[1] { paramName }, "FeedbackFCompiler")
						};
						return true;
					}
				}
			}
			else if (TryFindFModuleByPeripheryAddress(paramName, endAdr, fCpu, ref feedbackDescriptions))
			{
				// Reached only when no module was passed: if the end address lies on any F-module
				// of the CPU, the access is reported as wrongly used.
				return true;
			}

			return isWronglyUsed;
		}

		/// <summary>
		/// Writes feedback only on a hit and otherwise leaves the caller's value as it is.
		/// Addresses outside Inputs, Outputs, CADBlock and CAResource never hit.
		/// </summary>
		private bool TryFindFModuleByPeripheryAddress(string paramName, IFailsafeAddress endAdr, IFCpu fCpu, ref IFeedbackDescription[] feedbackDescriptions)
		{
			if (FindFModuleByPeripherieAddress(fCpu, endAdr) != null)
			{
				feedbackDescriptions = new IFeedbackDescription[1]
				{
					new FeedbackDescription(FeedbackMessage.BTJ_PIdentHasWronglyUsedFmodule, new object[1] { paramName }, "FeedbackFCompiler")
				};
				return true;
			}

			return false;
		}


		public IFailsafeModuledataInfo FindBgInfoByPeripherieAddr(ICoreObject controllerTarget, IIdent ident)
		{
			// Only the ident's start address is used to pick the module info.
			return FindBgInfoByPeripherieAddr(controllerTarget, GetStartAdr(ident));
		}


		public IFailsafeModuledataInfo FindBgInfoByPeripherieAddr(IFCpu controllerTarget, IIdentWrapper ident)
		{

			if (controllerTarget == null)
			{
				throw new ArgumentNullException("controllerTarget");
			}

			if (ident == null)
			{
				throw new ArgumentNullException("ident");
			}
			// The CPU is unwrapped to its core object because the lookup and the collector work on
			// core objects.
			return FindBgInfoByPeripherieAddr(controllerTarget.ExtractEncapsulatedCoreObject(), GetStartAdr(ident.IecplIdent));
		}

		public bool TryGetFModule(ICoreObject tag, IFCpu fCpu, out IFModule fModule)
		{
			fModule = null;
			ITag failsafeObject = FailsafeObjectFactory.Create<ITag>(tag);
			// Tags without a valid address return false with fModule null.
			if (failsafeObject.HasValidAddress())
			{
				OperandRange operandRange = failsafeObject.AddressRange.OperandRange;
				// fModule is assigned inside the condition, so it holds the lookup result,
				// possibly null, whenever the range test passes.
				if ((operandRange == OperandRange.Inputs || operandRange == OperandRange.Outputs || operandRange == OperandRange.CADBlock || operandRange == OperandRange.CAResource) && (fModule = FindFModuleByPeripherieAddress(fCpu, failsafeObject.AddressRange.StartAdress)) != null)
				{
					return true;
				}
			}

			return false;
		}

		[Obsolete("This method will be removed soon and is only used by Debug/Online service. IFailsafeModuledataInfo will be replaced by IFOnlineModule!")]
		private IFailsafeModuledataInfo FindBgInfoByPeripherieAddr(ICoreObject controllerTarget, IFailsafeAddress addr)
		{

			// A linear scan where the first module info whose range contains the address wins;
			// null is returned when none does.
			foreach (IFailsafeModuledataInfo moduleInfo in m_ModuleInfoCollector.GetModuleInfos(controllerTarget, CreateModuleDataInfo))
			{
				if (IsAddressInModuleAddressRange(addr, moduleInfo))
				{
					return moduleInfo;
				}
			}

			return null;
		}

		public IEnumerable<IFailsafeModuledataInfo> GetModuleInfos(ICoreObject controllerTarget)
		{
			return m_ModuleInfoCollector.GetModuleInfos(controllerTarget, CreateModuleDataInfo);
		}

		public IEnumerable<IFailsafeModuledataInfo> GetModuleInfos(IFCpu controllerTarget)
		{
			if (controllerTarget == null)
			{
				throw new ArgumentNullException("controllerTarget");
			}

			return m_ModuleInfoCollector.GetModuleInfos(controllerTarget.ExtractEncapsulatedCoreObject(), CreateModuleDataInfo);
		}

		[Obsolete("Don´t use IIdent directly. Please use equally named method with IIdentWrapper instead.")]
		public IFailsafeAddress GetStartAdr(IIdent param)
		{
			return GetStartAdr(param, out var _);
		}

		private IFailsafeAddress GetStartAdr(IIdent param, out ICoreObject blockCore)
		{
			// Default result for idents that are neither simple, interface nor global accesses:
			// range Nothing at 0.0 with no block.
			FailsafeAddress failsafeAddress = new FailsafeAddress(OperandRange.Nothing, 0, 0, null);
			ISimpleAccess simpleAccess = param as ISimpleAccess;

			IInterfaceAccess interfaceAccess = param as IInterfaceAccess;
			blockCore = null;
			if (simpleAccess != null)
			{
				failsafeAddress = new FailsafeAddress(simpleAccess);
			}
			else if (interfaceAccess != null)
			{
				failsafeAddress = new FailsafeAddress(interfaceAccess);
			}
			else
			{
				// Non-null only for global accesses; any other ident gets a null block.
				blockCore = GetBlockFromGlobalAccessIdent(param);

				if (param is IGlobalAccess globalAccess)
				{
					// AbsOffset is in bits and is split into byte and bit. Example: 83 gives byte
					// 10, bit 3 in the InstanceDataBlock range.
					failsafeAddress = new FailsafeAddress(OperandRange.InstanceDataBlock, (int)(globalAccess.AbsOffset / 8), (int)(globalAccess.AbsOffset % 8), blockCore);
				}
			}

			return failsafeAddress;
		}

		public IFailsafeAddress GetStartAdr(IIdentWrapper param)
		{
			return GetStartAdr(param, out var _);
		}

		/// <summary>
		/// The wrapper's address is that of the ident it wraps; the block of a global access comes back as its F-object.
		/// </summary>
		private IFailsafeAddress GetStartAdr(IIdentWrapper param, out IOfflineBlockBase blockBase)
		{
			IFailsafeAddress startAddress = GetStartAdr(param.IecplIdent, out ICoreObject blockCore);
			// If the block core cannot be created as an F block object, blockBase is null, while
			// the address is still returned.
			blockBase = blockCore != null && FailsafeObjectFactory.TryCreate(blockCore, out IOfflineBlockBase block) ? block : null;
			return startAddress;
		}


		/// <summary>
		/// Builds the address from the tag's logical address descriptor using the categories
		/// "OperandRange", "Address" and "BitAddress". A null tag or a missing descriptor gives
		/// range Nothing at 0.0.
		/// </summary>
		public IFailsafeAddress GetStartAdr(IBLTag blTag)
		{
			FailsafeAddress failsafeAddress;
			if (blTag?.LogicalAddressDescriptor is { } logicalAddressDescriptor)
			{
				OperandRange range = GetRange(logicalAddressDescriptor);
				int byteAddress = logicalAddressDescriptor.GetDecimalValueByCategory("Address");
				int bitAddress = logicalAddressDescriptor.GetDecimalValueByCategory("BitAddress");
				failsafeAddress = new FailsafeAddress(range, byteAddress, bitAddress, null);
			}
			else
			{
				failsafeAddress = new FailsafeAddress(OperandRange.Nothing, 0, 0, null);
			}

			return failsafeAddress;
		}


		/// <summary>
		/// End = start + (bitLength - 1) bits, keeping the start's range, section and block.
		/// Example: an 8-bit access at 4.0 adds 7 bits, giving 4.7.
		/// </summary>
		[Obsolete("Don´t use IIdent directly. Please use equally named method with IIdentWrapper instead.")]
		public IFailsafeAddress GetEndAdr(IIdent param, out IFailsafeAddress startAddress)
		{
			if (param == null)
			{
				throw new ArgumentNullException("param");
			}

			startAddress = GetStartAdr(param, out var blockCore);
			OperandRange range = OperandRange.Nothing;
			Siemens.Welrator.Lang.BlockInterface.DOLExternal.Section section = Siemens.Welrator.Lang.BlockInterface.DOLExternal.Section.Nothing;
			if (startAddress != null)
			{
				range = startAddress.Range;
				section = startAddress.Section;
			}

			// Idents of unknown kinds have length 0, so their end equals their start.
			uint bitLength = GetBitLength(param);
			if (bitLength > 0)
			{
				// Subtracting one makes the end the last included bit; the guard keeps a zero
				// length from wrapping around to uint.MaxValue.
				bitLength--;
			}

			return new FailsafeAddress(range, section, 0, (int)bitLength, blockCore) + startAddress;
		}


		private IFailsafeAddress GetEndAdr(IIdentWrapper param, out IFailsafeAddress startAddress)
		{

			if (param == null)
			{
				throw new ArgumentNullException("param");
			}

			// The block comes back as an F object and is turned into a core object again below for
			// the FailsafeAddress constructor.
			startAddress = GetStartAdr(param, out var iOfflineBlockBase);

			OperandRange range = OperandRange.Nothing;
			if (startAddress != null)
			{
				range = startAddress.Range;
			}

			uint bitLength = GetBitLength(param);
			if (bitLength > 0)
			{
				bitLength--;
			}

			ICoreObject blockCore = null;
			if (iOfflineBlockBase != null)
			{
				blockCore = iOfflineBlockBase.ExtractEncapsulatedCoreObject();
			}

			return new FailsafeAddress(range, startAddress.Section, 0, (int)bitLength, blockCore) + startAddress;
		}

		[Obsolete("Don´t use IIdent directly. Please use equally named method with IIdentWrapper instead.")]
		public IFailsafeAddressRange GetAddressRange(IIdent param)
		{
			IFailsafeAddress endAddress = GetEndAdr(param, out var startAddress);
			return new FailsafeAddressRange(startAddress, endAddress);
		}
		public IFailsafeAddressRange GetAddressRange(IIdentWrapper param)
		{
			IFailsafeAddress endAddress = GetEndAdr(param, out IFailsafeAddress startAddress);
			return GetAddressRange(startAddress, endAddress);
		}

		public IFailsafeAddressRange GetAddressRange(IFailsafeAddress startAddress, IFailsafeAddress endAddress)
		{
			return new FailsafeAddressRange(startAddress, endAddress);
		}

		public IFailsafeAddressRange GetAddressRange(uint byteAddress)
		{
			// Covers one whole input byte, bits 0 to 7.
			FailsafeAddress startAddress = new FailsafeAddress(OperandRange.Inputs, (int)byteAddress, 0, null);
			FailsafeAddress endAddress = new FailsafeAddress(OperandRange.Inputs, (int)byteAddress, 7, null);
			return new FailsafeAddressRange(startAddress, endAddress);
		}

		[Obsolete("Don´t use IIdent directly. Please use equally named method with IIdentWrapper instead.")]
		private uint GetBitLength(IIdent par)
		{
			if (par != null)
			{
				if (par is ISimpleAccess simpleAccess)
				{
					return simpleAccess.BitSize;
				}

				if (par is IInterfaceAccess interfaceAccess)
				{
					return interfaceAccess.BitSize;
				}

				if (par is ISimaticStorage simaticStorage)
				{
					return simaticStorage.BitSize;
				}
			}

			return 0u;
		}

		private uint GetBitLength(IIdentWrapper par)
		{
			if (par != null)
			{
				if (par is ISimpleAccessWrapper simpleAccess)
				{
					return simpleAccess.BitSize;
				}

				if (par is IInterfaceAccessWrapper interfaceAccess)
				{
					return interfaceAccess.BitSize;
				}

				// Storage is tested on the wrapped ident, because the wrapper itself has no
				// storage type.
				if (par.IecplIdent is ISimaticStorage simaticStorage)
				{
					return simaticStorage.BitSize;
				}
			}

			return 0u;
		}

		[Obsolete("Don´t use IIdent directly. Please use equally named method with IIdentWrapper instead.")]
		private OperandRange GetRange(IIdent par)
		{
			if (par != null)
			{
				if (par.Scope == OperandScope.GlobalVar)
				{
					return OperandRange.TempStorageForEN_ENO;
				}

				if (par is ISimpleAccess simpleAccess)
				{
					return simpleAccess.Range;
				}

				if (par is IFCBlock)
				{
					return OperandRange.RegisterForFC;
				}

				if (par is IFBBlock)
				{
					return OperandRange.RegisterForFB;
				}

				if (par is IDBBlock)
				{
					return OperandRange.InstanceDataBlock;
				}

				if (par is IConstant)
				{
					return OperandRange.Constants;
				}
			}

			return OperandRange.Nothing;
		}

		private OperandRange GetRange(IIdentWrapper par)
		{
			// A null wrapper passes null through and so yields Nothing.
			return GetRange(par?.IecplIdent);
		}

		public static OperandRange GetRange(IAddressDescriptor addressDescriptor)
		{
			// The descriptor stores the range as an int under "OperandRange"; it is cast back to
			// SimaticAddressRange, the reverse of what GetModuleAddressRange writes.
			return ((SimaticAddressRange)addressDescriptor.GetDecimalValueByCategory("OperandRange")).Convert();
		}

		public IFModule FindFModuleByPeripherieAddress(IFCpu fCpu, IFailsafeAddress address)
		{
			if (fCpu == null)
			{
				throw new ArgumentNullException("fCpu");
			}
			// A new helper is built for each call to get the CPU's periphery address infos.
			IPlcsPeripheryAddressInfos plcsPeripheryAddressInfos = new PlcsPeripheryAddressInfos(FailsafeObjectFactory);
			return FindFModuleByPeripherieAddress(address, plcsPeripheryAddressInfos.GetPeripheryAddressInfoFor(fCpu));
		}

		public IFModule FindFModuleByPeripherieAddress(ICoreObject controllerTarget, IFailsafeAddress address)
		{
			if (controllerTarget == null)
			{
				throw new ArgumentNullException("controllerTarget");
			}

			IPlcsPeripheryAddressInfos plcsPeripheryAddressInfos = new PlcsPeripheryAddressInfos(FailsafeObjectFactory);
			return FindFModuleByPeripherieAddress(address, plcsPeripheryAddressInfos.GetPeripheryAddressInfoFor(controllerTarget));
		}

		public IFModule FindFModuleByPeripherieAddress(IFailsafeAddress address, IEnumerable<IPeripherAddressInfo> peripheryAddressInfos)
		{
			if (address == null)
			{
				throw new ArgumentNullException("address");
			}
			if (peripheryAddressInfos == null)
			{
				throw new ArgumentNullException("peripheryAddressInfos");
			}
			// Only these four ranges can belong to a module. Among the infos, the first whose
			// range contains the address wins, and its module is returned.
			if (address.Range == OperandRange.Inputs || address.Range == OperandRange.CADBlock || address.Range == OperandRange.Outputs || address.Range == OperandRange.CAResource)
			{
				return peripheryAddressInfos.FirstOrDefault((IPeripherAddressInfo peripheryAddressInfo) => peripheryAddressInfo.IsInAddressRange(address))?.FModule;
			}

			return null;
		}

		[Obsolete("Don´t use IIdent directly. Please use equally named method with IIdentWrapper instead.")]
		public IFModule FindFModuleByPeripherieAddress(IFCpu fCpu, IIdent ident)
		{
			IFailsafeAddress startAdr = GetStartAdr(ident);
			return FindFModuleByPeripherieAddress(fCpu, startAdr);
		}

		/// <summary>
		/// Returns an empty sequence for a null module. Otherwise it searches the module's address
		/// range for the given range kind on its CPU, in PartialInclusion mode.
		/// </summary>
		public IEnumerable<ITag> FindAllTagsOnModuleRange(IFModule fModule, SimaticAddressRange forRange)
		{
			if (fModule == null)
			{
				return Enumerable.Empty<ITag>();
			}
			var (startDescriptor, endDescriptor) = GetModuleAddressRange(fModule, forRange);

			// A null result from the finder becomes an empty sequence instead of failing.
			var list = m_AddressFinder.FindTagsByAddress(fModule.FCpu.ExtractEncapsulatedCoreObject(), startDescriptor, endDescriptor, AddressSearchMatchingMode.PartialInclusion)?.Cast<ICoreObject>() ?? Enumerable.Empty<ICoreObject>();
			// Core objects that cannot be created as F tags are dropped; ToList materializes the
			// result once.
			return (from tagCore in list
					select FailsafeObjectFactory.TryCreate<ITag>(tagCore) into tagOption
					select tagOption).DiscardEmpty().ToList();
		}

		private IFailsafeAddress AddBitsToAddress(IFailsafeAddress startAddress, int bitsToAdd)
		{
			// Splits the bit count into whole bytes and leftover bits. Example: 19 gives 2 bytes
			// and 3 bits.
			int bytes = bitsToAdd / 8;
			int bits = bitsToAdd % 8;
			return new FailsafeAddress(startAddress.Range, startAddress.Section, bytes, bits, null) + startAddress;
		}

		/// <summary>
		/// Both descriptors are created in the CPU's address scope and filled with the same
		/// category keys that GetStartAdr(IBLTag) and GetRange(IAddressDescriptor) read.
		/// </summary>
		private (IAddressDescriptor, IAddressDescriptor) GetModuleAddressRange(IFModule fModule, SimaticAddressRange forRange)
		{
			OperandRange operandRange = forRange.Convert();
			IFailsafeAddress startAddress = fModule.AddressLogic.GetStartAddress(operandRange);
			// The end address is derived from the start, so both must refer to the same operand
			// range.
			IFailsafeAddress endAddress = fModule.AddressLogic.GetEndAddress(operandRange, startAddress);

			IAddressDescriptor startAddressDescriptor = m_AddressService.CreateAddressDescriptor(fModule.FCpu.AddressScope, typeof(EAMTZTagData).Name);
			IAddressDescriptor endAddressDescriptor = m_AddressService.CreateAddressDescriptor(fModule.FCpu.AddressScope, typeof(EAMTZTagData).Name);
			startAddressDescriptor.SetValueByCategory("OperandRange", (int)forRange);
			endAddressDescriptor.SetValueByCategory("OperandRange", (int)forRange);
			startAddressDescriptor.SetValueByCategory("Address", startAddress.ByteAdr);
			endAddressDescriptor.SetValueByCategory("Address", endAddress.ByteAdr);
			startAddressDescriptor.SetValueByCategory("BitAddress", startAddress.BitAdr);
			endAddressDescriptor.SetValueByCategory("BitAddress", endAddress.BitAdr);
			return (startAddressDescriptor, endAddressDescriptor);
		}

		[Obsolete("Don´t use IIdent directly. Please use equally named method with IIdentWrapper instead.")]
		private ICoreObject GetBlockFromGlobalAccessIdent(IIdent param)
		{
			if (param is IGlobalAccess globalAccess)
			{
				// The ident manager registration stays open only while GetBlock runs and is
				// disposed by the using block afterwards.
				using (globalAccess.IdentManager.Register())
				{
					return globalAccess.GetBlock();
				}
			}

			return null;
		}
	}
}
