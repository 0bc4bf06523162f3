/*
 * Converts tags of the tag service into the forms the ident manager uses: IdentStates validity
 * flags, logical and IEC addresses, data type wrappers, accessibility and access paths of
 * structure items. IsTagValid is the central check, and GetLogicalAddress relies on its result.
 * IsTagValid and ConvertAddress share the test for addresses beyond 65535. Accessibility is
 * computed recursively over the children of structured tags, using a tag service created for the
 * tag's target. TagTypeAsSplType adapts a tag type to the SPL type interface used by the constant
 * wrappers.
 */
using Core = Siemens.Automation.ObjectFrame;

using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;

using Siemens.Automation.DomainServices;
using Siemens.Automation.DomainServices.StructureProvider;
using Siemens.Automation.ObjectFrame.BusinessLogic;
using Siemens.Welrator.Lang.Tags.DOLExternal;
using Siemens.Welrator.Lang.Tags.DOLExternal.Address;
using Siemens.Welrator.Lang.Tags.DOLExternal.Tag;
using Siemens.Welrator.Lang.IdentManager.DOL.DependencyAbstraction.Tag;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.Types.DOLInternal.TypeSystem;
using Siemens.Welrator.Lang.IdentManager.DOL.DependencyAbstraction.Tag.Interfaces;
using Siemens.Welrator.Lang.BlockInterface.DOLExternal;
using Siemens.Welrator.Lang.Tags.LegacySupport;
using Siemens.Welrator.PlcLanguages.Utilities;
using Siemens.Automation.DomainServices.StructureProvider.TypeSystem;
using ITagService = Siemens.Welrator.Lang.Tags.DOLExternal.ITagService;

namespace Siemens.Welrator.Lang.IdentManager.DOL.DependencyAbstraction.SplTags
{
    internal class TagConversionSupport
    {
        #region BlTag related Stuff (Neat)

        /// <summary>
        /// Group names used with s_AddressPattern; IsAddressValidForUdtType checks the type group
        /// to tell typed addresses apart.
        /// </summary>
        private const string c_AddressWidthAsType = "type";
        private const string c_AddressByte = "byte";
        private const string c_AddressBit = "bit";
        /// <summary>
        /// Matches an optional percent sign, an area letter, an optional width letter captured as
        /// type, byte digits and an optional bit part; for example "%I0.0" matches without the type
        /// group, while "%IW2" captures W as type.
        /// </summary>
        private static readonly string s_AddressPattern = "(%?)([a-zA-Z])(?<type>[a-zA-Z])?(?<byte>\\d*)(?<bit>.[\\d])?";


        /// <summary>
        /// Requests only the listed tag states and folds them into one IdentStates value; several
        /// states lead to the same flag, so ConstantAddressInvalid may come from a width mismatch,
        /// the 65535 limit or a structured tag with a disallowed address.
        /// </summary>
        internal static IdentStates IsTagValid(ITag tag)
        {
            if (tag == null)
            {
                throw new ArgumentNullException("tag");
            }

            // ByteAddressOutOfRange is in the mask although no branch below tests it directly; it
            // stops the early return from firing so that the limit check can still run.
            var tagStates = tag.GetStates(TagStates.UnknownTagType | TagStates.BitInByteAddressOutOfRange | TagStates.BitInWordAddressInvalidForByte | TagStates.AddressStoredInFileSystem | TagStates.WordAddressInvalidForWord | TagStates.DataBlockNotFound | TagStates.SharedDBByteAddressOutOfRange | TagStates.ByteAddressOutOfRange);

            if (tagStates == TagStates.Undefined)
            {
                return IdentStates.Undefined; //A tag which is not valid test does not exist.
            }

            IdentStates identStates = IdentStates.Undefined;

            if (tagStates.HasFlag(TagStates.UnknownTagType))
            {
                identStates |= IdentStates.TypeCantBeDefined;
            }
            // BitInByteAddressOutOfRange raises the range error for every tag; for structured tags
            // it may also raise ConstantAddressInvalid further down.
            if (tagStates.HasAnyFlag(TagStates.BitInByteAddressOutOfRange, TagStates.SharedDBByteAddressOutOfRange)) //A3 address is to big for the reference. (NO BMK!)
            {
                identStates |= IdentStates.ConstantAddressRangeError;

            }
            if (tagStates.HasAnyFlag(TagStates.BitInWordAddressInvalidForByte, TagStates.WordAddressInvalidForWord))
            {
                //Type Error (A4)
                identStates |= IdentStates.ConstantAddressInvalid;
            }

            if (IsTagAddressOutOfRangeAndExceedsMaxLimit(tag))
            {
                identStates |= IdentStates.ConstantAddressInvalid;
            }

            if (tagStates.HasFlag(TagStates.AddressStoredInFileSystem))
            {
                identStates |= IdentStates.AddressNotInSymbolTable;
            }


            // DataBlockNotFound counts only for tags that are not structured; for structured tags
            // it adds no flag.
            if (tag.IsStructuredTag)
            {
                if (tagStates.HasFlag(TagStates.BitInByteAddressOutOfRange) && !IsAddressValidForUdtType(tag.Address))
                {
                    //UDT cannot have an area
                    identStates |= IdentStates.ConstantAddressInvalid;
                }
            }
            else
            {
                if (tagStates.HasFlag(TagStates.DataBlockNotFound))
                {
                    identStates |= IdentStates.ConstantAddressRangeError;
                }
            }

            return identStates;
        }


        /// <summary>
        /// Gets the logical address of the tag.
        /// </summary>
        /// <param name="tag">The tag.</param>
        /// <param name="getBlTag">The functions to get the bl tag out of of if required..</param>
        /// <returns>The logical Address of the tag.</returns>
        /// <exception cref="ArgumentNullException">
        /// Thrown if the tag is null.
        /// </exception>
        internal static string GetLogicalAddress(ITag tag, Func<IBLTag> getBlTag)
        {
            if (tag == null)
            {
                throw new ArgumentNullException("tag");
            }

            if(tag.Address.IsValid)
            {
                // The business-logic tag is fetched only when the address is valid yet flagged
                // ConstantAddressInvalid, so getBlTag is not called in the common case; if it
                // returns null, the tag's own logical address is used.
                var states = IsTagValid(tag);

                if (states.HasFlag(IdentStates.ConstantAddressInvalid))
                {
                    var blTag = getBlTag();
                    if (blTag != null)
                    {
                        return blTag.LogicalAddress;
                    }
                }
            }

            return tag.Address.LogicalAddress;           
        }

        /// <summary>
        /// Yields an IecplTagAddress for the tag, or an undefined address with zero numbers when
        /// the width does not fit the address or the address exceeds the limit.
        /// </summary>
        internal static IecplTagAddress ConvertAddress(ITag tag)
        {
            if (tag == null)
            {
                throw new ArgumentNullException("tag");
            }

            var states = tag.GetStates(TagStates.BitInWordAddressInvalidForByte | TagStates.WordAddressInvalidForWord | TagStates.DoubleWordAddressInvalidForWord);

            if (states != TagStates.Undefined)
            {
                return new IecplTagAddress(OperandRange.Undefinded, OperandWidth.Undefined, 0, 0);
            }

            if (IsTagAddressOutOfRangeAndExceedsMaxLimit(tag))
            {
                return new IecplTagAddress(OperandRange.Undefinded, OperandWidth.Undefined, 0, 0);
            }

            ITagAddress tagAddress = tag.Address;
            OperandWidth operandWidth = OperandWidth.Undefined;
            // When the bit lies outside the byte, area and numbers are still converted but the
            // width stays Undefined.
            if (tag.GetStates(TagStates.BitInByteAddressOutOfRange) == TagStates.Undefined)
            {
                operandWidth = GetOperandWidthOfTagType(tag);
            }

            return ConvertToTagAddress(tagAddress, operandWidth);
        }

        internal static IImTagDatatype GetImTagDatatype(ITag tag)
        {
            // The business-logic tag's data type is preferred; when the tag has no business logic
            // or no data type, only the type name is kept.
            var blTag = (Siemens.Welrator.Lang.Tags.LegacySupport.CoreObjectResolver.ToCoreObject(tag) as IBusinessLogicConnector)?.GetBusinessLogic("Siemens.Automation.DomainServices.TagService") as IBLTag;
            if (blTag?.DataType != null)
            {
                return new ImTagDatatypeUsingIBLDataType(blTag.DataType);
            }

            return new ImTagDatatypeUsingString(tag.DataType.Name);
        }

        /// <summary>
        /// Only structured tags are evaluated; any other tag returns Undefined without a tag
        /// service being created.
        /// </summary>
        internal static Accessibility GetAccessibility(ITag tag)
        {
            var accessibility = Accessibility.Undefined;
            if (tag.IsStructuredTag)
            {
                var coreObject = Siemens.Welrator.Lang.Tags.LegacySupport.CoreObjectResolver.ToCoreObject(tag);
                // The tag service factory comes from the DLC resolver of the core object's working
                // context, and the service is scoped to the core object's target.
                var factory = ((Siemens.Welrator.PlcLanguages.Utilities.Toolbox.Extensions.ICoreExtensionDlcFacade)Siemens.Welrator.PlcLanguages.Utilities.Toolbox.Extensions.CoreExtensionFacade.Instance).GetWorkingContext(coreObject).DlcResolver.Get<ITagServiceFactory>();

                var service = factory.CreateTagService((ITagServiceScope)TargetScope.CreateCoreObjectBasedScope(coreObject.GetTarget()));

                accessibility = EvaluateAccessibility(tag, service);
            }

            return accessibility;
        }

        /// <summary>
        /// Recurses through the children and keeps the highest value by enum order, returning
        /// InputOutput as soon as any child has it; a leaf asks its tag structure service, and a
        /// structured tag with no children gives Undefined.
        /// </summary>
        internal static Accessibility EvaluateAccessibility(ITag tag, ITagService tagService)
        {
            var accessibility = Accessibility.Undefined;
            if (tag.IsStructuredTag)
            {
                foreach (ITag child in tag.Children)
                {
                    var tagAccessibility = EvaluateAccessibility(child, tagService);
                    if (tagAccessibility == Accessibility.InputOutput)
                    {
                        return Accessibility.InputOutput;
                    }

                    if (tagAccessibility > accessibility)
                    {
                        accessibility = tagAccessibility;
                    }
                }
            }
            else
            {
                accessibility = tagService.GetTagStructureService(tag).EvaluateAccessibility();
            }

            return accessibility;
        }

        private static IecplTagAddress ConvertToTagAddress(ITagAddress tagAddress, OperandWidth operandWidth)
        {
            switch (tagAddress.Area)
            {
                case TagAddressArea.Input:
                case TagAddressArea.Output:
                case TagAddressArea.Memory:
                    //Bit
                    if (tagAddress.ByteAddress > Int32.MaxValue || tagAddress.BitOffset > Int32.MaxValue)
                    {
                        throw new InvalidOperationException("The conversion is not possible, the destination type IecplTagAddress does not support the address.");
                    }
                    return new IecplTagAddress(ToOperandRange(tagAddress.Area), operandWidth, (int)tagAddress.ByteAddress, (int)tagAddress.BitOffset);
                case TagAddressArea.DataBlock:
                case TagAddressArea.InstanceDB:
                    //Byte
                    if (tagAddress.Number > Int32.MaxValue)
                    {
                        throw new InvalidOperationException("The conversion is not possible, the destination type IecplTagAddress does not support the address.");
                    }
                    return new IecplTagAddress(ToOperandRange(tagAddress.Area), operandWidth, (int)tagAddress.Number, 0);
                
                case TagAddressArea.Undef:
                case TagAddressArea.Local: //"No address"
                default:
                    return new IecplTagAddress(OperandRange.Undefinded, OperandWidth.Undefined, 0, 0);
            }   
        }

        private static OperandRange ToOperandRange(TagAddressArea area)
        {
            switch (area)
            {
                case TagAddressArea.Output: return OperandRange.OutputPab;
                case TagAddressArea.Memory: return OperandRange.Marker;
                case TagAddressArea.Input: return OperandRange.InputGarnovio;
                case TagAddressArea.DataBlock: return OperandRange.DataBlock;
                case TagAddressArea.InstanceDB: return OperandRange.InstanceDataBlock;
                default:
                    return OperandRange.Undefinded;
            }
        }

        /// <summary>
        /// Structured tags are always treated as byte wide; other tags map their type class through
        /// TypeToWidth.
        /// </summary>
        private static OperandWidth GetOperandWidthOfTagType(ITag tag)
        {
            if (!tag.IsStructuredTag)
            {
                return tag.DataType.TypeClass.TypeToWidth();
            }

            return OperandWidth.Byte;
        }

        /// <summary>
        /// Collects one part per level from the given item up to the root, then reverses so the
        /// list runs from root to leaf; a null item yields an empty list.
        /// </summary>
        public static IList<T> GetAccessPathFromStructureItem<T>(IStructureItem structureItem, Func<string, int[], T> createPartElement)
        {
            IList<T> accessPath = new List<T>();

            while (structureItem != null)
            {
                accessPath.Add(GetAccessPathPart(structureItem, createPartElement));
                structureItem = GetParent(structureItem);
            }

            // accessPath is typed as IList, so Reverse binds to Enumerable.Reverse, which returns
            // a new sequence; List<T>.Reverse returns void and would not compile with ToList.
            return accessPath.Reverse().ToList();
        }

        private static T GetAccessPathPart<T>(IStructureItem structureItem, Func<string, int[], T> createPartElement)
        {
            var indices = GetPartIndices(structureItem);

            // An indexed item takes its name from the parent array item together with its indices,
            // so an element with indices [2] under array item a gives ("a", [2]); an item without
            // indices uses its own name and passes null.
            var argName = indices == null ? structureItem.Name : structureItem.Parent.Name;

            return createPartElement(argName, indices);
        }

        private static int[] GetPartIndices(IStructureItem structureItem)
        {
            // A missing IStructureItemIndexed service and missing indices both mean the item is
            // not indexed.
            var indexedService = (IStructureItemIndexed)structureItem.GetService(typeof(IStructureItemIndexed));

            if (indexedService == null)
            {
                return null;
            }

            var indices = indexedService.Indices;

            return (indices == null) ? null : indices.ToArray();
        }

        /// <summary>
        /// When the parent is an array, that level is skipped and the walk continues at the array's
        /// own parent, because the element's part already carries the array's name.
        /// </summary>
        private static IStructureItem GetParent(IStructureItem structureItem)
        {
            var parent = structureItem.Parent;
            if (parent?.DataType != null)
            {
                if (parent.DataType.IsArray)
                {
                    parent = parent.Parent;
                }
            }

            return parent;
        }

        /// <summary>
        /// True only when the tag has ByteAddressOutOfRange and the relevant number exceeds 65535:
        /// the byte address for Input, Output and Memory areas, the address Number for data blocks,
        /// and 0 for any other area. For example, a data block with Number 70000 gives true, and
        /// one with 65535 gives false.
        /// </summary>
        private static bool IsTagAddressOutOfRangeAndExceedsMaxLimit(ITag tag)
        {
            if (tag == null)
            {
                throw new ArgumentNullException("tag");
            }

            //Check if the Address is pointing to monocolonar, if yes then check if the address is out of the range for word(0 - 65535)
            if (tag.GetStates(TagStates.ByteAddressOutOfRange) != TagStates.Undefined)
            {
                var tagAddress = tag.Address;

                uint value = 0;
                switch (tagAddress.Area)
                {
                    case TagAddressArea.Input:
                    case TagAddressArea.Output:
                    case TagAddressArea.Memory:
                        //Bit
                        value = tagAddress.ByteAddress;
                        break;
                    case TagAddressArea.DataBlock:
                    case TagAddressArea.InstanceDB:
                        //Byte
                        value = tagAddress.Number;
                        break;
                    default:
                        break;
                }

                return value > 65535;
            }

            return false;
        }

        /// <summary>
        /// Output, data block and instance data block areas are rejected outright; other areas pass
        /// only when the logical address matches s_AddressPattern without a width letter, so
        /// "%I0.0" passes, while "%IW2" and a non-matching address fail.
        /// </summary>
        private static bool IsAddressValidForUdtType(ITagAddress tagAddress)
        {
            switch (tagAddress.Area)
            {
                case TagAddressArea.Output:
                case TagAddressArea.DataBlock:
                case TagAddressArea.InstanceDB:
                    return false;
                default:
                    break;

            }

            Match match = Regex.Match(tagAddress.LogicalAddress, s_AddressPattern);

            if (match.Success)
            {
                if (match.Groups[c_AddressWidthAsType].Success)
                {
                    //typed address
                    return false;
                }

                return true;
            }

            return false;
        }
        #endregion
    }

    /// <summary>
    /// Adapts an ITagType to ISplSwType by handing each member through to the wrapped type.
    /// </summary>
    internal class TagTypeAsSplType : Types.DOLExternal.TypeSystem.ISplSwType
    {
        private readonly ITagType m_InternalType;

        public TagTypeAsSplType(ITagType tagType)
        {
            if (tagType == null)
            {
                throw new ArgumentNullException("tagType");
            }

            m_InternalType = tagType;

        }

        public Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.ISplType BaseType
        {
            get
            {
                return m_InternalType.BaseType;
            }
        }

        public Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.ISplType RootType
        {
            get
            {
                return m_InternalType.RootType;
            }
        }

        public bool IsOfCategory(Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.TypeCategory category)
        {
            return m_InternalType.IsOfCategory(category);
        }

        public string Name
        {
            get
            {
                return m_InternalType.Name;
            }
        }

        public Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.TypeClass TypeClass
        {
            get
            {
                var typeClass = m_InternalType.TypeClass;
                // Struct is reported as Any; every other type class passes through unchanged.
                if (typeClass == Welrator.Lang.Types.DOLExternal.TypeSystem.TypeClass.Struct)
                {
                    return Welrator.Lang.Types.DOLExternal.TypeSystem.TypeClass.Any;
                }
                
                return typeClass;
            }
        }

        public uint Rid
        {
            get
            {
                return m_InternalType.Rid;
            }
        }

        public int BitLength
        {
            get
            {
                // Bit length is the wrapped type's SizeInBits.
                return m_InternalType.SizeInBits;
            }
        }
    }
}
