/*
 * Base for wrapping one block-interface member while building type infos. The constructor captures
 * the member's line, memory layout, array dimensions and base type, the element type for arrays;
 * the properties derive from these the values a type-info entry needs: soft data type, HMI flags,
 * access level, struct rid, string length, dimensions, padding and member kind. Structured members
 * also act as roots: GetTypeInfoParams gives the params for the struct's own type info, Children
 * gives a StructMember per child, and GetStructuredArrayRoot gives a StructuredArrayRoot for
 * arrays of structs. Layout sizes are in bits and are divided by 8.
 */
using Siemens.Welrator.Lang.BlockInterface.Core.Storage;
using Siemens.Welrator.Lang.MC7plus.External.Extensions;
using Siemens.Automation.OMSPlus.Managed;
using IMember = Siemens.Welrator.PlcLanguages.Public.BlockInterface.IMember;
using Siemens.Welrator.Lang.Block.Compiler.Internal;
using Siemens.Welrator.Lang.BlockInterface.DOLExternal;
using Siemens.Welrator.Lang.Block.Compiler.DOLExternal;
using Siemens.Welrator.PlcLanguages.Public.BlockInterface.MemoryLayout;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.PlcLanguages.Public.BlockInterface;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Accessibility = Siemens.Welrator.PlcLanguages.Public.BlockInterface.Accessibility;

namespace Siemens.Welrator.Lang.BlockInterface.Compile.OMSp
{
    internal abstract class TypeInfoMember : ITypeInfoRoot
    {
        protected readonly IMember m_Member;
        protected readonly IXmlPartLine m_Line;
        /// <summary>
        /// Null when the member is not an array; IsArray and Dimensions rely on that.
        /// </summary>
        protected readonly IDimension[] m_Dimensions;
        /// <summary>
        /// Element type for arrays, otherwise the member's own type; the type checks below look at
        /// this rather than at the member type.
        /// </summary>
        protected readonly ITypeData m_BaseType;
        protected readonly IMemberLayout m_Layout;
        /// <summary>
        /// Supplies the OMS version, LID sorting, HMI derivation mode and the declaration used by
        /// the properties below.
        /// </summary>
        protected TargetInfo TargetInfo { get; }

        protected TypeInfoMember(IMember member, TargetInfo targetInfo)
        {
            TargetInfo = targetInfo;
            m_Member = member;
            m_Line = Utilities.GetLine(member);

            m_Layout = member.MemoryLayout.Member;
            var typeData = member.TypeData;
            m_Dimensions = typeData.ArrayDimensions;
            m_BaseType = typeData.IsArray ? typeData.ElementType : typeData;
        }

        /// <summary>
        /// Null for elementary members. Structured members get the rid of the line's element type;
        /// external or invalid types get a dummy holding only that rid, and the parameterless
        /// constructor leaves name, times and sizes at their defaults.
        /// </summary>
        public virtual TypeInfoParams GetTypeInfoParams()
        {
            if (IsStructured)
            {
                TypeInfoParams returnValue = new TypeInfoParams();
                returnValue.Rid = new Rid((uint)m_Line.TypeData.GetElementTypeCurrentRId());
                if (!m_BaseType.IsExternalType && m_BaseType.IsValid)
                {
                    returnValue.Name = Name;
                    returnValue.StructureSignature = TargetInfo.StructureSignature;
                    returnValue.IdentificationTime = TargetInfo.IdentificationTime;
                    // TComSize is the structure layout padded size in bytes, per element for
                    // arrays.
                    returnValue.TComSize = GetPaddedStructureByteSize(MemoryLayoutKind.StructureLayout);
                    returnValue.BlobSizes = this.BlobSizes;
                    returnValue.IsCompareRelevant = true;
                }
                else
                {
                    returnValue.isDummy = true;
                }
                return returnValue;
            }
            return null;
        }

        /// <summary>
        /// For OMS 320 and up, volatile and retain both get the old layout size and classic gets
        /// the structure layout size, e.g. 96 and 128 bits give (12, 12, 16); below 320 it is null,
        /// so SetBlobSizes skips the sizes.
        /// </summary>
        private BlobSizes BlobSizes
        {
            get
            {
                // WARNING! don't forget to change version in condition
                // if you create only old (nena) blob sizes.
                if (TargetInfo.OmsVersion.ProjectOMS >= 320)
                {
                    uint byteSizeOldLayout = GetPaddedStructureByteSize(MemoryLayoutKind.OldLayout);
                    uint byteSizeFbLayout = GetPaddedStructureByteSize(MemoryLayoutKind.StructureLayout);
                    return new BlobSizes(byteSizeOldLayout, byteSizeOldLayout, byteSizeFbLayout);
                }
                else
                {
                    // FieldBlob not set in typeinfo
                    return null;
                }
            }
        }

        /// <summary>
        /// Lazy sequence: elementary members and external types yield nothing; otherwise every
        /// child becomes a StructMember, in the member's own order or by LocalId when SortByLID is
        /// set.
        /// </summary>
        public IEnumerable<StructMember> Children()
        {
            if (IsStructured)
            {
                if (m_BaseType.IsExternalType)
                {
                    // It contains no children.
                    yield break;
                }

                IEnumerable<IMember> members = m_Member.Children;
                if (TargetInfo.SortByLID)
                {
                    members = members.OrderBy(member => member.LocalId);
                }

                foreach (var member in members)
                {
                    yield return new StructMember(member, TargetInfo);
                }
            }
        }

        /// <summary>
        /// Only arrays with a structured element type get a separate root, e.g. an array of a UDT
        /// gets one and an array of INT gets null, as does a single struct.
        /// </summary>
        public ITypeInfoRoot GetStructuredArrayRoot()
        {
            if (IsArray && IsStructured)
            {
                return new StructuredArrayRoot(m_Member, TargetInfo);
            }
            return null;
        }

        public string Name
        {
            get { return m_Member.Name; }
        }

        protected uint Lid
        {
            get
            {
                return m_Line.LocalId;
            }
        }

        /// <summary>
        /// BOOL becomes DW_BOOL when byte bool applies; the four listed date and time types and
        /// every type from WSTRING to WCHAR become UINT; all other types are cast by numeric value,
        /// so TypeClass and SoftDataType values must match there.
        /// </summary>
        protected SoftDataType Sdt
        {
            get
            {
                switch (m_BaseType.OperandType)
                {
                    case TypeClass.BOOL:
                        {
                            if (IsByteBool)
                            {
                                return SoftDataType.DW_BOOL;
                            }
                        }
                        // A BOOL that is not byte bool leaves the switch and reaches the plain
                        // cast below.
                        break;
                    case TypeClass.UDATE:
                    case TypeClass.UTIME_OF_DAY:
                    case TypeClass.USTIME_OF_DAY:
                    case TypeClass.STIME_OF_DAY:
                        {
                            return SoftDataType.UINT;
                        }
                    default:
                        break;
                }
                // The range relies on the declaration order of TypeClass, with both WSTRING and
                // WCHAR included.
                if (TypeClass.WSTRING <= m_BaseType.OperandType && m_BaseType.OperandType <= TypeClass.WCHAR)
                {
                    return SoftDataType.UINT;
                }
                return (SoftDataType)m_BaseType.OperandType;
            }
        }

        /// <summary>
        /// In derived mode the member's own flag decides; otherwise the line flag does, and
        /// first-level members of a load-memory-only declaration are never accessible.
        /// </summary>
        protected bool HmiAccessible
        {
            get
            {
                if (TargetInfo.UseDerivedHmiFlagsAndAccessibility)
                {
                    return m_Member.IsHmiAccessible;
                }
                else
                {
                    return !IsFirstLevelUnlinked && m_Line.IsHmiAccessible;
                }
            }
        }

        /// <summary>
        /// In line mode visibility additionally requires accessibility, so a line marked visible
        /// but not accessible reports false.
        /// </summary>
        protected bool HmiVisible
        {
            get
            {
                if (TargetInfo.UseDerivedHmiFlagsAndAccessibility)
                {
                    return m_Member.IsHmiVisible;
                }
                else
                {
                    return !IsFirstLevelUnlinked && m_Line.IsHmiAccessible && m_Line.IsHmiVisible;
                }
            }
        }

        /// <summary>
        /// Unlike the two flags above, line mode applies no first-level or accessibility check
        /// here.
        /// </summary>
        protected bool HmiReadonly
        {
            get
            {
                if (TargetInfo.UseDerivedHmiFlagsAndAccessibility)
                {
                    return m_Member.IsHmiReadonly;
                }
                else
                {
                    return m_Line.IsHmiReadOnly;
                }
            }
        }

        protected bool HmiCached
        {
            get
            {
                return false;
            }
        }

        /// <summary>
        /// Zero for elementary members; otherwise the same element-type rid that GetTypeInfoParams
        /// uses, which links the member to its struct's type info.
        /// </summary>
        protected uint StructRid
        {
            get
            {
                if (!IsStructured)
                {
                    return 0;
                }

                return (uint)m_Line.TypeData.GetElementTypeCurrentRId();
            }
        }

        /// <summary>
        /// Zero for every non-string type; otherwise the declared maximum length.
        /// </summary>
        protected uint StringLength
        {
            get
            {
                if (!m_BaseType.IsAnyString)
                {
                    return 0;
                }

                return (uint)m_BaseType.MaxStringLength;
            }
        }

        /// <summary>
        /// Reverses the dimension order and turns bounds into sizes, e.g. [1..3, 0..4] gives (0, 5)
        /// then (1, 3); null for non-arrays.
        /// </summary>
        protected ArrayDimension[] Dimensions
        {
            get
            {
                if (m_Dimensions == null)
                {
                    return null;
                }


                // This needs to be inverted since NamedValueTypes and TypeInfo order their respective array
                // bounds differently.
                // This properties returns TypeInfo bounds.
                //
                // NamedValueTypes are left to right.
                ArrayDimension[] dims = new ArrayDimension[m_Dimensions.Length];
                for (int i = 0; i < m_Dimensions.Length; i++)
                {
                    Int32 lowerBound = m_Dimensions[i].LowerBound;
                    uint size = (uint)(m_Dimensions[i].UpperBound - m_Dimensions[i].LowerBound + 1);
                    dims[dims.Length - 1 - i] = new ArrayDimension(lowerBound, size);
                }
                return dims;
            }
        }

        /// <summary>
        /// Strings and structured members get both padded sizes in bytes, classic from the
        /// structure layout and nena from the old layout, per element for arrays; every other
        /// member gets a default padding.
        /// </summary>
        protected SimplePadding Padding
        {
            get
            {
                if (IsStructured || m_BaseType.IsAnyString)
                {
                    return new SimplePadding
                    {
                        SizeClassic = GetPaddedStructureByteSize(MemoryLayoutKind.StructureLayout),
                        SizeNena = GetPaddedStructureByteSize(MemoryLayoutKind.OldLayout)
                    };
                }
                return new SimplePadding();
            }
        }

        /// <summary>
        /// The access source is chosen by the same derived-mode switch as the HMI flags.
        /// Write-only, not-supported and unknown values all map to no access.
        /// </summary>
        protected PLMEvtalinbility PLMAccessibility
        {
            get
            {
                Accessibility evtalinbility =
                    TargetInfo.UseDerivedHmiFlagsAndAccessibility ? m_Member.Accessibility : m_Line.Accessibility;
                switch (evtalinbility)
                {
                    case Accessibility.WRITE_ONLY:

                        // Write-Only is currently not part of PLM OMS
                        return PLMEvtalinbility.PLM_NO_ACCESS;
                    case Accessibility.NOT_SUPPORTED:
                        return PLMEvtalinbility.PLM_NO_ACCESS;
                    case Accessibility.READ_ONLY:
                        return PLMEvtalinbility.PLM_READ_ONLY;
                    case Accessibility.READ_WRITE:
                        {
                            // A read-write member whose S7_ReadOnly payload is "true" in any case
                            // becomes read-only by internal access; any other value keeps it
                            // readable and writeable.
                            bool isReadOnly = LineUtilities.GetPayloadToken(m_Line, "S7_ReadOnly").ToLower(CultureInfo.InvariantCulture) == "true";

                            // S7_ReadOnly "true" does not mean PLM_READ_ONLY
                            if (isReadOnly)
                                return PLMEvtalinbility.PLM_READ_ONLY_BY_INTERNAL_ACCESS;
                            return PLMEvtalinbility.PLM_READABLE_AND_WRITEABLE;
                        }
                    default:
                        return PLMEvtalinbility.PLM_NO_ACCESS;
                }
            }
        }

        /// <summary>
        /// Depth 1 means a direct member of the block; combined with a declaration stored only in
        /// load memory it hides the line's HMI flags.
        /// </summary>
        private bool IsFirstLevelUnlinked
        {
            get
            {
                return m_Member.MemberID.Depth == 1 && TargetInfo.Declaration.OnlyStoreInLoadMemory();
            }
        }

        /// <summary>
        /// True when the type itself is a byte bool, or for any BOOL in an FB whose features
        /// support byte bool.
        /// </summary>
        private bool IsByteBool
        {
            get
            {
                if (TypeDataUtilities.IsByteBool(m_BaseType))
                    return true;

                IDeclaration decl = TargetInfo.Declaration;
                return decl.BlockType == BlockClass.FB && decl.Features.SupportsByteBool;
            }
        }

        /// <summary>
        /// Any non-elementary base type counts, so for arrays the element type decides.
        /// </summary>
        private bool IsStructured
        {
            get { return !TypeDataUtilities.IsElementary(m_BaseType); }
        }

        protected bool IsArray
        {
            get { return m_Dimensions != null; }
        }

        protected bool IsBool
        {
            get { return m_BaseType.IsType(TypeClass.BOOL); }
        }

        /// <summary>
        /// Arrays use the per-element padded size, others the whole member; bits are divided by 8
        /// with truncation, e.g. 20 bits give 2 bytes.
        /// </summary>
        private uint GetPaddedStructureByteSize(MemoryLayoutKind kind)
        {
            int padding = IsArray ? m_Layout.GetElementPaddedSize(kind) : m_Layout.GetPaddedSize(kind);
            return (uint)padding / 8;
        }

        /// <summary>
        /// Checked in order string, multi-instance, structured, scalar, so a multi-instance is
        /// never reported as a struct; each kind has an array variant chosen by IsArray.
        /// </summary>
        protected TypeInfoMemberKind MemberKind
        {
            get
            {
                if (m_BaseType.IsAnyString)
                {
                    return IsArray ? TypeInfoMemberKind.ArrayOfString : TypeInfoMemberKind.String;
                }
                else if (m_BaseType.IsMultiInstance)
                {
                    return IsArray ? TypeInfoMemberKind.ArrayOfMultiInst : TypeInfoMemberKind.MultiInst;
                }
                else if (IsStructured)
                {
                    return IsArray ? TypeInfoMemberKind.ArrayOfStruct : TypeInfoMemberKind.Struct;
                }
                else
                {
                    return IsArray ? TypeInfoMemberKind.ArrayOfScalar : TypeInfoMemberKind.Scalar;
                }
            }
        }
    }
}
