/*
 * Wraps a PLC tag core object for fail-safe checks: it reads the tag's bit address range, finds
 * the fail-safe modules of its CPU whose input or output bit range overlaps that range, and, when
 * the tag is typed by a UDT, checks the UDT against the channel layout of the first such module.
 * RevalidateState drives the flow: it sets IsFailsafe from the overlapping modules that are not
 * excluded, remembers the excluded modules and stores the result of CheckUdtErrors as ErrorReason.
 * The error reason is not held on the tag; it is an integer in the fail-safe info of the target
 * CPU's model, so reading or writing it needs a fail-safe CPU target.
 */
using Siemens.Automation.DomainModel;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Extensions;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.KnowHow.ModuleAddressMapping;
using Siemens.Welrator.Safety.Tia.KnowHow.ModuleAddressMapping;
using Siemens.Welrator.Safety.Model;
using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Welrator.Safety.Interfaces;
using Siemens.Welrator.PlcLanguages.PLCrossRef;
using Siemens.Welrator.PlcLanguages.Public.BlockInterface;

namespace Siemens.Welrator.Safety.Tia.FOM.CoreObjects.Technical.Cores
{
    internal class Tag : FailsafeObjectBase, ITag
    {
        readonly IClassifier m_Classifier;
        readonly IXRefInformation m_XRefInformation;
        readonly IHasUnspecificCpu m_CpuWrapper;
        /// <summary>
        /// Modules left out of the UDT check; it starts as an empty array so the Except call in
        /// CheckUdtErrors has a valid argument before RevalidateState first assigns it.
        /// </summary>
        IFModule[] m_ExceptModules = new IFModule[0];

        public Tag(ICoreObject coreObject, IClassifier classifier, IXRefInformation xRefInformation, IFailsafeObjectFactory failsafeObjectFactory, IHasUnspecificCpu cpuWrapper) 
            : base (coreObject, failsafeObjectFactory)
        {
            // Classifier and cross-reference information are required and throw
            // ArgumentNullException when null; the CPU wrapper is stored as given.
            m_Classifier = classifier ?? throw new ArgumentNullException(nameof(classifier));
            m_XRefInformation = xRefInformation ?? throw new ArgumentNullException(nameof(xRefInformation));
            m_CpuWrapper = cpuWrapper;
        }

        public UdtTagCheck ErrorReason  
        {
            // Reads the integer stored in the CPU's fail-safe info and casts it to UdtTagCheck; it
            // throws InvalidOperationException when the tag's target is not a fail-safe CPU.
            get => (UdtTagCheck) GetFailsafeInfo().SafetyTagDataTypeErrorReason;
            set
            {
                // Writes only when the value changes, so repeated revalidation with the same
                // result leaves the stored info untouched.
                if (value != ErrorReason)
                {
                    GetFailsafeInfo().SafetyTagDataTypeErrorReason = (int) value;
                }
            }
        }

        public string Comment
        {
            get => GetBlTag().Comment;
            set => GetBlTag().Comment = value;
        }

        public IEnumerable<IFModule> FModules
        {
            get
            {
                // Yields nothing unless the CPU is a fail-safe CPU and the tag lies in the
                // input-bit or output-bit area; tags in any other area never map to a module.
                if (Cpu is IFCpu fCpu)
                {
                    var bitType = AddressRange.OperandRange;
                    if (bitType == Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.OperandRange.Area_InputBit || bitType == Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.OperandRange.Area_OutputBit)
                    {
                        (int overallBitStartAdressOfTag, int overallBitEndAdressOfTag) = OverallBitAddressRange;

                        // Each module is tested for overlap in the tag's own operand range; for
                        // example, a tag covering bits 80 to 127 matches a module at 96 to 111
                        // through the third test, and one at 120 to 135 through the first.
                        foreach (var fModule in fCpu.FModules)
                        {
                            var bitEndAdressOfModule = fModule.AddressLogic.GetEndAddress(bitType).AbsoluteOffset;
                            var bitStartAdressOfModule = fModule.AddressLogic.GetStartAddress(bitType).AbsoluteOffset;

                            // tag end bit within module range
                            if (overallBitEndAdressOfTag >= bitStartAdressOfModule && overallBitEndAdressOfTag <= bitEndAdressOfModule ||
                                // tag start bit within module range
                                overallBitStartAdressOfTag >= bitStartAdressOfModule && overallBitStartAdressOfTag <= bitEndAdressOfModule ||
                                // module range completely within tag range
                                overallBitStartAdressOfTag <= bitStartAdressOfModule && overallBitEndAdressOfTag >= bitEndAdressOfModule)
                            {
                                yield return fModule;
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Calculates the absolute address range of this tag in terms of absolute bit offsets. The range might be overlapped by multiple modules.
        /// The modules that overlap this range can be determined by calling FModules.
        /// </summary>
        /// <returns>The calculated bit address range.</returns>
        public IFailsafeAddressRange AddressRange => GetBlTag().GetFailsafeAddressRange();

        /// <summary>
        /// Calculates the absolute address span / range of this tag in terms of absolute bit offsets. The range might be overlapped by multiple modules.
        /// The modules that overlap this range can be determined by calling FModules.
        /// </summary>
        /// <returns>The calculated bit address range.</returns>
        public Tuple<int, int> OverallBitAddressRange
        {
            get
            {
                var overallBitStartAdressOfTag = (int) AddressRange.StartAdress.AbsoluteOffset;
                // The end is start plus the safety-relevant length minus one, but never below the
                // start; a tag at bit 80 with length 48 gives (80, 127), and with length 0 it
                // gives (80, 80).
                var overallBitEndAdressOfTag = Math.Max((int) AddressRange.StartAdress.AbsoluteOffset + GetSafetyRelevantBitLength() - 1, overallBitStartAdressOfTag);
                return new Tuple<int, int>(overallBitStartAdressOfTag, overallBitEndAdressOfTag);
            }
        }

        /// <summary>
        /// Returns the bit length used for the address span: for a UDT-typed tag it is the end of
        /// its last elementary member, otherwise the length of the tag's data type, and 0 when
        /// neither is available.
        /// </summary>
        private int GetSafetyRelevantBitLength()
        {
            if (TryGetUdtOfTag(out var udt))
            {
                udt.TryCreateMemberStructuralViewWithOffsets(out var memberView);
                // Only the last elementary member is used; a last member at offset 40 with a bit
                // size of 8 gives a length of 48.
                var lastSafetyElement = udt.TypeInterface.AllElementaryMembers.LastOrDefault();
                if (lastSafetyElement != null)
                {
                    var startOfLastTag = lastSafetyElement.AbsoluteOffset;
                    var sizeOfLastTag = (int)(lastSafetyElement.TypeData?.BitSize ?? 0);
                    return startOfLastTag + sizeOfLastTag;
                }
                // A UDT with no elementary members yields 0, which OverallBitAddressRange turns
                // into a one-bit span at the start address.
                return 0;
            }
            else
            {
                return GetBlTag()?.DataType?.Length ?? 0;
            }
        }

        /// <summary>
        /// Tries to get the UdtCoreObject of this tag
        /// </summary>
        /// <returns>
        /// True, if an UdtCoreObject could be found
        /// False, otherwise
        /// </returns>
        public bool TryGetUdtOfTag(out IUdt udt)
        {
            udt = null;
            if (TryGetUdtCoreObjectOfTag(out var udtCoreObject))
            {
                // Succeeds only when the tag resolves to a UDT core object and the factory can
                // wrap that object as IUdt; udt stays null otherwise.
                if (FailsafeObjectFactory.TryCreate(udtCoreObject, out udt))
                {
                    return true;
                }
            }

            return false;
        }

        public bool HasValidAddress()
        {
            var blTag = GetBlTag();
            // An address is valid only when the tag exists, its address mode is not the default
            // value and it has a logical address descriptor.
            return blTag != null && blTag.AddressMode != default(TagAddressMode) && blTag.LogicalAddressDescriptor != null;
        }

        /// <summary>
        /// Is this tag typed by an UDT?
        /// </summary>
        /// <param name="isModifiableToCheck">
        /// false, if the performance is critical, because the checks for valid address and implicit addresses are computationally expensive
        /// true if the check for an valid tag should be done
        /// </param>
        /// <returns>
        /// true, if the tag is typed by an UDT
        /// false, otherwise
        /// </returns>
        public bool IsTagOfTypeUdt(bool isModifiableToCheck)
        {
            var blTag = GetBlTag();

            if (isModifiableToCheck)
            {
                // With the check enabled this throws when the tag is missing, has the default
                // address mode or has no logical address descriptor; with it disabled a missing
                // tag simply returns false.
                if (blTag != null && blTag.AddressMode == default(TagAddressMode) || blTag?.LogicalAddressDescriptor == null)
                {
                    throw new InvalidOperationException("CoreObject is not a valid IBLTag");
                }
            }

            var dataTypeCoreObject = blTag?.DataType?.CoreObject;
            // The tag counts as UDT-typed when the object type id of its data type matches the
            // user type data id.
            if (dataTypeCoreObject != null && dataTypeCoreObject.GetObjectType().Id == global::Siemens.Welrator.Lang.Model.Blocks.UserTypeData.TypeId)
            {
                return true;
            }

            return false;
        }

        public void SetModifiedTimeToUtcNow()
        {
            // Does nothing when no core attributes are returned.
            var coreAttributes = CoreObject.GetCoreAttributes(true);
            if (coreAttributes != null)
            {
                coreAttributes.ModifiedTime = DateTime.UtcNow;
            }
        }

        public ITagtable Tagtable => FailsafeObjectFactory.Create<ITagtable>(GetBlTag().TagTable);

        /// <summary>
        /// The order matters: IsFailsafe must be set before CheckUdtErrors reads it, and
        /// m_ExceptModules must be stored before CheckUdtErrors picks the first non-excluded
        /// module.
        /// </summary>
        public void RevalidateState(bool updateTimestamp, params IFModule[] exceptModules)
        {
            // A tag without a valid address is left unchanged, including its IsFailsafe state and
            // error reason.
            if (!HasValidAddress()) return;

            if (!TryGetTarget(out IFCpu cpu)) throw new InvalidOperationException($"The tag {Name} has no target plc.");

            // The tag is fail-safe when at least one overlapping module remains after removing the
            // excluded ones.
            IsFailsafe = FModules.Except(exceptModules).Any();
            
            m_ExceptModules = exceptModules;
            ErrorReason = CheckUdtErrors();
            if (updateTimestamp)
            {
                SetModifiedTimeToUtcNow();
            }
        }

        private bool TryGetUdtCoreObjectOfTag(out ICoreObject udtCoreObject)
        {
            udtCoreObject = null;
            var blTag = GetBlTag();
            // Uses the same validity guard as IsTagOfTypeUdt, but reports false where that method
            // would throw.
            if (blTag != null && blTag.AddressMode == default(TagAddressMode) || blTag?.LogicalAddressDescriptor == null)
            {
                return false;
            }

            var dataTypeCoreObject = blTag.DataType?.CoreObject;
            if (dataTypeCoreObject != null && dataTypeCoreObject.GetObjectType().Id == global::Siemens.Welrator.Lang.Model.Blocks.UserTypeData.TypeId)
            {
                udtCoreObject = dataTypeCoreObject;
            }

            return udtCoreObject != null;
        }

        /// <summary>
        /// Resolves the tag service from the core object; the result is null when the core object
        /// does not provide IBLTag.
        /// </summary>
        public Automation.DomainServices.IBLTag GetBlTag() => ((IServiceProvider)CoreObject).GetService(typeof(Automation.DomainServices.IBLTag)) as Automation.DomainServices.IBLTag;

        /// <summary>
        /// Throws when the target is not a fail-safe CPU and returns null when the CPU model has no
        /// fail-safe info core.
        /// </summary>
        private IFailsafeInfo GetFailsafeInfo()
        {
            if (!FailsafeObjectFactory.TryCreate(CoreObject.GetTarget(), out IFCpu fCpu))
            {
                throw new InvalidOperationException("CoreObject is not a valid IFCpu");
            }

            IFailsafeInfo fInfo = null;
            var coreInfo = fCpu.CpuModel.FailsafeInfoCore;
            if (coreInfo != null)
            {
                fInfo = coreInfo.GetAttributeSet<IFailsafeInfo>();                
            }
            
            return fInfo;
        }

        /// <summary>
        /// Returns NotApplicable unless the tag is fail-safe, typed by a UDT and its member view
        /// can be built; otherwise it runs the checks below in order and returns the first failure,
        /// or Ok.
        /// </summary>
        private UdtTagCheck CheckUdtErrors()
        {
            if (IsFailsafe && TryGetUdtOfTag(out var udt) && udt.TryCreateMemberStructuralViewWithOffsets(out var udtMembersView))
            {
                // Only the first overlapping module that is not excluded is checked; IsFailsafe
                // being true guarantees at least one exists.
                var module = FModules.Except(m_ExceptModules).First();
                // Module bounds are taken in the tag's operand range so they are comparable with
                // the tag's addresses.
                var moduleStartAddress = module.AddressLogic.GetStartAddress(AddressRange.OperandRange);
                var moduleEndAddress = module.AddressLogic.GetEndAddress(AddressRange.OperandRange);

                // The UDT is accepted when it is fail-safe compliant itself; otherwise every
                // member must be a UDT that the classifier marks as compliant, and a single
                // non-UDT member fails the check.
                bool IsUdtHierarchyOk()
                {
                    bool isUdtHierarchyOk = true;
                    if (!udt.IsFailsafeCompliant)
                    {
                        foreach (var tempMemberMemory in udtMembersView)
                        {
                            if (tempMemberMemory.TypeData.BaseOperandType != global::Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.TypeClass.UserDefinedType
                                || !IsUdtFailsafeCompliant(tempMemberMemory.TypeData.GetExternalType()))
                            {
                                isUdtHierarchyOk = false;
                                break;
                            }
                        }
                    }
                    return isUdtHierarchyOk;
                }

                bool IsStartAddressOfUdtOk()
                {
                    // first byte of tag has to be within the same module as the determined for the true part
                    if (AddressRange.StartAdress.IsLt(moduleStartAddress))
                    {
                        return false;
                    }

                    return StartAddressOfUdtIsAValidChannel();
                }

                // The channel number is determined by searching for the first bit 
                // of the UDT. This bit has a fixed relation to the channel, therefore
                // we start our search by looking at the first bit.
                bool StartAddressOfUdtIsAValidChannel()
                {
                    // Walks bit by bit from the tag's start up to the module's end: NotExisting or
                    // ReadOnlyPaSysDiagInput ends the search as invalid, a listed channel type
                    // ends it as valid, and any other type or failed lookup moves on to the next
                    // bit.
                    var isValidChannel = false;
                    var continueSearch = true;
                    var tempByte = AddressRange.StartAdress;
                    while (continueSearch && tempByte.IsLte(moduleEndAddress))
                    {
                        // The lookup uses tempByte, so each pass inspects the next bit until a
                        // known channel type is found.
                        if (module.AddressLogic.GetChannelAtAddr(tempByte, AddressRange.OperandRange, out var outType, out var outAddress))
                        {
                            switch (outType)
                            {
                                case FailsafeDriverChannelType.NotExisting:
                                case FailsafeDriverChannelType.ReadOnlyPaSysDiagInput:
                                    // we are in the UDT now
                                    continueSearch = false;
                                    break;

                                case FailsafeDriverChannelType.JustOneBitUsed:
                                case FailsafeDriverChannelType.OneBitInput:
                                case FailsafeDriverChannelType.TwoBitInputAntivalent:
                                case FailsafeDriverChannelType.TwoBitInputEquivalent:
                                case FailsafeDriverChannelType.Bit16Input:
                                case FailsafeDriverChannelType.Bit32Input:
                                case FailsafeDriverChannelType.PaSysDiagInput:
                                    isValidChannel = true;
                                    continueSearch = false;
                                    break;
                            }
                        }

                        tempByte = AddBitsToAddress(tempByte, 1);
                    }
                    return isValidChannel;
                }

                // Every leaf member of the UDT is placed at the tag's start plus its offset, and
                // the channel at that address must fit its size; one failed lookup or mismatch
                // rejects the whole structure.
                bool IsChannelstructureOfUdtOk()
                {
                    var defaultStartAddress = AddressRange.StartAdress;
                    foreach (var udtLeafElement in MemberUtilities.RecursiveAll(udtMembersView).Where(t => t.ChildrenCount == 0))
                    {
                        var absOffset = udtLeafElement.MemoryLayout.Member.AbsoluteOffset;
                        var bitSize = udtLeafElement.MemoryLayout.Member.BitSize;
                        // For example, a member at bit offset 16 in a tag starting at byte 10 bit
                        // 0 is looked up at byte 12 bit 0.
                        var structureMemberAddress = AddBitsToAddress(defaultStartAddress, absOffset);

                        if (module.AddressLogic.GetChannelAtAddr(structureMemberAddress, AddressRange.OperandRange, out var type, out var outAddress))
                        {
                            switch (type)
                            {
                                case FailsafeDriverChannelType.NotExisting:
                                case FailsafeDriverChannelType.ReadOnlyPaSysDiagInput:
                                    continue;

                                case FailsafeDriverChannelType.OneBitInput:
                                case FailsafeDriverChannelType.TwoBitInputAntivalent:
                                case FailsafeDriverChannelType.TwoBitInputEquivalent:
                                case FailsafeDriverChannelType.SUBsUsed:
                                case FailsafeDriverChannelType.PaSysDiagInput:
                                    // Single-bit channel types accept only one-bit members.
                                    if (bitSize == 1)
                                    {
                                        continue;
                                    }
                                    return false;

                                case FailsafeDriverChannelType.Bit16Input:
                                    // Word and double-word channels also need the member to begin
                                    // exactly at the channel's reported start byte and bit, so a
                                    // 16-bit member shifted into the middle of a channel fails.
                                    if (bitSize == 16 && structureMemberAddress.ByteAdr == outAddress.ByteAdr && structureMemberAddress.BitAdr == outAddress.BitAdr)
                                    {
                                        continue;
                                    }
                                    return false;

                                case FailsafeDriverChannelType.Bit32Input:
                                    if (bitSize == 32 && structureMemberAddress.ByteAdr == outAddress.ByteAdr && structureMemberAddress.BitAdr == outAddress.BitAdr)
                                    {
                                        continue;

                                    }
                                    return false;

                                case FailsafeDriverChannelType.JustOneBitUsed:
                                    // A channel marked as having just one used bit never accepts a
                                    // UDT member.
                                    return false;

                                default:
                                    continue;
                            }
                        }
                        // Reached only when no channel is found at the member's address.
                        return false;
                    }
                    return true;
                }

                bool IsUdtFailsafeCompliant(ICoreObject udtCore)
                {
                    // The property value is read only when the classifier reports the property as
                    // present, so a missing property means not compliant rather than a failed
                    // cast.
                    return m_Classifier.HasDomainProperty(udtCore, "FailsafeCompliant") == ClassifierResult.ObjectWasModified
                           //Only return FailsafeCompliant property if it's present in the Classifier
                           && (bool)m_Classifier.GetDomainPropertyValue(udtCore, "FailsafeCompliant");
                }

                // Address ranges have to intersect
                if (AddressRange.IncludedBitCount < 1)
                {
                    return UdtTagCheck.FailsafeStructCoversNoBit;
                }
                
                // UDT start address outside of module
                if (!IsStartAddressOfUdtOk())
                {
                    return UdtTagCheck.UdtIsNotChannelName;
                }

                // UDT end address outside of module
                if (moduleEndAddress.IsLt(AddressRange.EndAdress))
                {
                    return UdtTagCheck.FailsafeStructCoversOuterModule;
                }

                // Check if the UDT or all of its members are FailsafeCompliant UDTs
                if (!IsUdtHierarchyOk())
                {
                    return UdtTagCheck.UdtNotFailsafeCompliant;
                }

                // Check if UDT structure fits to real channel structure
                if (!IsChannelstructureOfUdtOk())
                {
                    return UdtTagCheck.UdtStructureDoesNotFittoCpuChannelStructure;
                }

                return UdtTagCheck.Ok;
            }

            return UdtTagCheck.NotApplicable;
        }


        /// <summary>
        /// Splits the bit count into bytes and remaining bits in the address's own range, then adds
        /// that offset with the address type's + operator; 19 bits becomes 2 bytes and 3 bits.
        /// </summary>
        private IFailsafeAddress AddBitsToAddress(IFailsafeAddress address, int bitsToAdd)
        {
            return new FailsafeAddress(address.Range, bitsToAdd / 8, bitsToAdd % 8, null) + address;
        }

        protected override void OnFailsafeChanged()
        {
            // A tag that stops being fail-safe has its stored error reason reset to NotApplicable,
            // since the UDT checks no longer apply.
            if (!IsFailsafe)
            {
                GetFailsafeInfo().SafetyTagDataTypeErrorReason = (int)UdtTagCheck.NotApplicable;
            }
        }

        public IUnspecificCpu Cpu => m_CpuWrapper.Cpu;
    }
}
