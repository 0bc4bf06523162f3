/*
 * Static and extension helpers that classify idents and type classes, climb member containers,
 * compute operand addresses, compare arrays and map tag business logic to data types and operand
 * ranges. Most methods stand alone; GetExternalTypeMembers is built on
 * GetAccessObjectsRelevantMember, and IsIndexType(IOperand) delegates to the private TypeClass
 * overload. Several helpers reach into the object frame through core objects, linked objects and
 * attribute sets. RemoveExistingIdentContainerAtCopiedObject changes data by deleting one linked
 * ident container. The class keeps no state between calls.
 */
using System;
using System.Collections.Generic;
using Siemens.Automation.DomainServices;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.BusinessLogic;
using Siemens.Automation.ObjectFrame.Extensions;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Factory;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Workflow;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Workflow;
using Siemens.Welrator.Lang.Model.Blocks;
using Siemens.Welrator.Lang.Model.Idents;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.Lang.Types.DOLInternal.TypeSystem;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.PLInterface;
using Siemens.Welrator.PlcLanguages.Public.BlockInterface;
using Siemens.Welrator.PlcLanguages.Utilities;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;
using OperandRange = Siemens.Welrator.Lang.Model.Idents.OperandRange;
using OperandWidth = Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.OperandWidth;
using IdentOperandRange = Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.OperandRange;

namespace Siemens.Welrator.Lang.IdentManager.DOLInternal.Utilities
{
    public static class IdentManagerStaticHelper
    {
        /// <summary>
        /// An ident counts as temporary only when it has a negative RefId and no locations; null
        /// yields false rather than throwing.
        /// </summary>
        public static bool IsTemporaryIdent(this IIdent ident)
        {
            if (ident == null)
                return false;
            if (ident.RefId < 0 && ident.NumLocations == 0)
                return true;
            else
                return false;
        }

        /// <summary>
        /// Gets the plc tags business logic from a tag vt object.
        /// </summary>
        /// <param name="tagObj">The tag vt object.</param>
        public static IBLTag GetBLTag(this ICoreObject tagObj)
        {
            // Returns null when the object is not a business-logic connector, and also when the
            // tag service business logic is absent or is not an IBLTag.
            IBLTag blTag = (tagObj as IBusinessLogicConnector)?.GetBusinessLogic("Siemens.Automation.DomainServices.TagService") as IBLTag;
            return blTag;
        }

        /// <summary>
        /// Throws for a null operand. Otherwise the operand is an index type when its base type
        /// class is a signed or unsigned 8, 16 or 32 bit integer, or when it is an alarm or an
        /// expression.
        /// </summary>
        public static bool IsIndexType(IOperand ident)
        {
            if (ident == null)
            {
                throw new ArgumentNullException(nameof(ident));
            }

            return IsIndexType(ident.Type.TypeClass) ||
                   ident is IAlarm ||
                   ident is IExpression; // e.g. <timer function>(...).Q (<timer function>(...) is an expression)
        }

        private static bool IsIndexType(TypeClass ot)
        {
            // Hardware type classes are mapped to their base type first, so a hardware operand
            // type passes when its base class is one of the integer classes listed; any other
            // class returns false.
            ot = HWOperandTypeMapping.HWTypeToBaseType(ot);
            if (ot == TypeClass.uint8 ||
                ot == TypeClass.uint16 ||
                ot == TypeClass.uint32 ||
                ot == TypeClass.int8 ||
                ot == TypeClass.int16 ||
                ot == TypeClass.int32)
                return true;
            return false;
        }

        /// <summary>
        /// determines whether a variable is generally composed from smaller data types
        /// </summary>
        public static bool IsStructuredType_IdentInfo(this TypeClass ot)
        {
            // The listed classes always count as composed. Every other class counts as structured
            // only when IsSystemDataType reports it as a system data type.
            switch (ot)
            {
                case TypeClass.tIEC_ARRAY:
                case TypeClass.astructure:
                case TypeClass.tIEC_STRING:
                case TypeClass.tIEC_WSTRING:
                case TypeClass.tIEC_DATE_AND_TIME:
                case TypeClass.tIEC_DTL:
                case TypeClass.tIEC_LDT:
                case TypeClass.tIEC_ANY:
                case TypeClass.tIEC_POINTER:
                case TypeClass.tIEC_VARIANT:
                case TypeClass.tIEC_TIMER:
                case TypeClass.tIEC_COUNTER:
                case TypeClass.tIEC_FB:
                case TypeClass.tIEC_SFB:
                    {
                        return true;
                    }
                default:
                    {
                        return ot.IsSystemDataType();
                    }
            }
        }

        /// <summary>
        /// Climbs from the container past section containers and base members to the first
        /// container that is neither. Reaching a member root yields null, and so does a null start
        /// or a stop at a container that is not a member.
        /// </summary>
        public static IMember GetAccessObjectsRelevantMember(this IMemberContainer memberContainer)
        {
            while (memberContainer != null)
            {
                if (memberContainer.IsSection)
                {
                    memberContainer = memberContainer.Parent;
                }
                else if (memberContainer is IMemberRoot)
                {
                    return null;
                }
                else if (memberContainer is IMember mbr && mbr.IsBase)
                {
                    memberContainer = memberContainer.Parent;
                }
                else
                    break;
            }
            return memberContainer as IMember;
        }

        /// <summary>
        /// Collects every member of external type on the path from the container up to the root.
        /// Each hit is inserted at the front, so the result is ordered outermost first; with no
        /// hits the result is an empty array.
        /// </summary>
        public static IMember[] GetExternalTypeMembers(IMemberContainer mbrCont)
        {
            List<IMember> mbrs = new List<IMember>();

            IMemberContainer curMbrCont = mbrCont;
            while (curMbrCont != null)
            {
                curMbrCont = GetAccessObjectsRelevantMember(curMbrCont);
                if (curMbrCont != null && curMbrCont.TypeData.IsExternalType)
                {
                    mbrs.Insert(0, curMbrCont as IMember);
                }
                // Continuing from the parent of the member just examined keeps the search moving
                // upward; a null from GetAccessObjectsRelevantMember ends the loop.
                curMbrCont = (curMbrCont != null) ? curMbrCont.Parent : null;
            }

            return mbrs.ToArray();
        }

        /// <summary>
        /// For timers and counters the byte address is returned as is. Other ranges yield a bit
        /// address: byte 3 with bit 5 gives 3 * 8 + 5 = 29, and byte 3 with bit -1 gives 24.
        /// </summary>
        public static uint GetAddress(OperandRange range, int byteAddress, int bitAddress)
        {
            uint address;
            if (range == OperandRange.Timer || range == OperandRange.Counter)
            {
                address = (uint)byteAddress;
            }
            else
            {
                // Inside checked, the casts and the arithmetic throw OverflowException for a
                // negative byte address, a negative bit address other than -1, or a result above
                // uint.MaxValue.
                if (bitAddress != -1)
                    address = checked((uint)byteAddress * 8 + (uint)bitAddress);
                else
                    address = checked((uint)byteAddress * 8);
            }
            return address;
        }

        /// <summary>
        /// Prefers the master linked directly to the data block. Failing that, it looks up the
        /// block's type object id through the library service and returns the single visible part
        /// of the found library type when that type is not a TRef. Null results when neither path
        /// succeeds, including when the library type has zero visible parts or more than one.
        /// </summary>
        public static ICoreObject GetGeneratedFromMasterCoreObject(this ICoreObject coDatablock)
        {
            if (coDatablock == null)
            {
                throw new ArgumentNullException(nameof(coDatablock));
            }
            var temp = coDatablock.GetLinkedObject(DataBlockData.GeneratedFromMaster);
            if (temp != null)
            {
                return temp;
            }
            else
            {
                var libServ = coDatablock.GetCommonService<VELVOTROLibraryService>();
                var typeObjectAttributes = coDatablock.GetAttributeSet<ICoreTypeObjectAttributes>();
                var srcLibEl = libServ.FindPlcType(typeObjectAttributes.TypeObjectId, coDatablock.GetTarget());
                if (srcLibEl != null && !srcLibEl.CoreObject.IsTRef)
                {
                    using (var visibleParts = srcLibEl.CoreObject.GetLinkedObjects(IECPLLibraryTypeData.VisibleParts))
                    {
                        if (visibleParts != null && visibleParts.Count == 1)
                        {
                            return visibleParts[0];
                        }
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Copies the elements into a new array; a null input yields null, not an empty array.
        /// </summary>
        public static uint[] GetUIntArray(this ArrayOfUInt arrayOfUInt)
        {
            if (arrayOfUInt != null)
            {
                uint[] result = new uint[arrayOfUInt.Count];
                for (int i = 0; i < arrayOfUInt.Count; i++)
                {
                    result[i] = arrayOfUInt[i];
                }
                return result;
            }
            return null;
        }

        /// <summary>
        /// Empty arrays are treated like null, so null and an empty array compare equal. Elements
        /// are compared by their ToString text, so in object arrays the integer 1 and the string
        /// "1" match.
        /// </summary>
        public static bool CompareArrayMembers<TA>(this TA[] array1, TA[] array2)
        {
            if ((array1 != null) && (array1.Length == 0))
                array1 = null;
            if ((array2 != null) && (array2.Length == 0))
                array2 = null;

            // If exactly one side is null after the empty check, the arrays differ; if both are
            // null, they are equal.
            if ((array1 == null) != (array2 == null))
                return false;

            if (array1 == null)
                return true;

            if (array1.Length != array2.Length)
                return false;

            for (int i = 0; i < array1.Length; i++)
            {
                if (!array1[i].ToString().Equals(array2[i].ToString()))
                    return false;
            }
            return true;
        }

        /// <summary>
        /// The id is cast to a TypeClass and accepted only when the enum name equals the tag data
        /// type name, ignoring case. An id with no enum member turns into a number string and fails
        /// this check. LTIME_OF_DAY is the one mismatch mapped, to tIEC_LTOD. Any other mismatch
        /// gives TypeClass.error, as does a null data type.
        /// </summary>
        public static TypeClass GetDataType(IBLDataType tagDt)
        {
            if (tagDt == null)
            {
                return TypeClass.error;
            }

            TypeClass type = (TypeClass)tagDt.Id;
            if (string.Compare(tagDt.Name, type.ToString(), StringComparison.OrdinalIgnoreCase) != 0)
            {
                if (string.Compare("LTIME_OF_DAY", tagDt.Name, StringComparison.OrdinalIgnoreCase) == 0)
                {
                    type = TypeClass.tIEC_LTOD;
                }
                else
                {
                    /// Name of data type looked up in HW TagHandling layer is different from the name in the ID.
                    /// Thus we return an error at this point, in order to prevent a hard crash in case of unknown names. 
                    type = TypeClass.error;
                }
            }
            return type;
        }

        /// <summary>
        /// Throws for a null tag. Only the operand range from the address conversion is returned;
        /// the byte address, bit address and width outputs are discarded.
        /// </summary>
        public static IdentOperandRange GetRangeFromBLTag(IBLTag blTag)
        {
            if (blTag == null)
                throw new ArgumentNullException(nameof(blTag), "The passed tag must not be null!");

            // convert tag address string (business logic representation) to byte and bit address (int), operand range and operand width
            OmsPlusStaticUtilities.TagAddrToIECPLAddr(
                blTag.LogicalAddressDescriptor, out int byteAddress, out int bitAddress, out IdentOperandRange range, out OperandWidth width);

            return range;
        }

        /// <summary>
        /// Builds one path element per access object from its name, a cloned copy of its RefId
        /// indices array and its deref flags; a null input gives null.
        /// </summary>
        public static PathElement[] AccessObjects2PathElements(IBaseAccessObject[] accessObjects)
        {
            if (accessObjects == null)
                return null;

            var res = new PathElement[accessObjects.Length];
            for (int i = 0; i < res.Length; i++)
            {
                res[i] = new PathElement(accessObjects[i].Name,
                                         (int[])accessObjects[i].RefIdIndices.Clone(),
                                         accessObjects[i].DerefFlagsValue);
            }
            return res;
        }

        /// <summary>
        /// The cast to IIdentManager throws InvalidCastException for any other IBaseIdentManager.
        /// Registration requests names and information and returns the resulting cookie.
        /// </summary>
        public static IIdentManagerCookie LoadIdents(this IBaseIdentManager identManager)
        {
            return ((IIdentManager)identManager).Register(IdentManagerRegisterMode.NameAndInformation);
        }

        /// <summary>
        /// Among the real ident containers linked to the copy, deletes the first one whose context
        /// provider GUID matches the source container's GUID, ignoring case.
        /// </summary>
        public static void RemoveExistingIdentContainerAtCopiedObject(ICoreObject copyObject, ICoreObject sourceIdentContainer)
        {
            string contextProviderId = sourceIdentContainer.GetAttributeSet<IIdentContainerData>().ContextProviderGuid;
            using (ICoreObjectCollection containers = copyObject.GetLinkedObjects(IdentContainerData.CoreObject2IdentContainer, GetLinkedObjectsFlags.RealOnly))
            {
                foreach (ICoreObject identContainer in containers)
                {
                    if (identContainer.GetAttributeSet<IIdentContainerData>().ContextProviderGuid.Equals(contextProviderId, StringComparison.OrdinalIgnoreCase))
                    {
                        identContainer.Delete();
                        // Stopping after the first delete removes at most one container, even if
                        // several share the GUID.
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// Shared key strings; nothing in this class reads them.
        /// </summary>
        public const string InstructionUsageString = "InstructionUsage";
        public const string SymbolInformationString = "SymbolInformation";
    }
}
