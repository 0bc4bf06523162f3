/*
 * Computes bit sizes, alignment flags and offsets for block-interface lines during compile.
 * GetStructInfo does most of the work: it finds a line's structural part (its own children or a
 * referenced SDT), may start offset calculation through OffsetCalculatorFactory or Flush, and
 * returns the classic and optimized bit sizes along with TypeFlags. GetChildPartTypeFlags and
 * GetWidestMemberBitSize build on it. The other helpers map bit sizes to flags, choose standard or
 * optimized offsets, pick a slot Location from the parameter access, and count structure nesting
 * by V11 rules. Calls to the trace helpers are dropped unless DEBUG is defined; those helpers
 * share one static indent string.
 */
using System;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Reflection;

using Siemens.Welrator.Lang.BlockInterface.Common;
using Siemens.Welrator.Lang.BlockInterface.Compile.Offsets;
using Siemens.Welrator.Lang.BlockInterface.Core.Storage;
using Siemens.Welrator.Lang.BlockInterface.DOLExternal;
using Siemens.Welrator.Lang.BlockInterface.DOLInternal.Block;
using Siemens.Welrator.Lang.BlockInterface.DOLInternal.Types;
using Siemens.Welrator.Lang.BlockInterface.Library;
using Siemens.Welrator.Lang.Compile.Compilers.CodeGenPlus.IntermediateCodeGenerator;
using Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus;
using Siemens.Welrator.Lang.Infrastructure.Impl;
using Siemens.Welrator.Lang.Types.DOLExternal;
using Siemens.Welrator.Lang.Types.DOLExternal.RuntimeId;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.PlcLanguages.Public.BlockInterface;
using PlcLanguages = Siemens.Welrator.PlcLanguages;

namespace Siemens.Welrator.Lang.BlockInterface
{
    /// <summary>
    /// Utilities for calculating offsets during compile.
    /// </summary>
    internal static class CalcUtils
    {
        /// <summary>
        /// Evaluates to int.MinValue (-2147483648). GetStandardOffset returns such negative offsets
        /// unchanged.
        /// </summary>
        public const int InvalidOffset = -int.MaxValue - 1;
        public const int MRefSize = 48;
        public const int VolatileTypeCodingSize = 32;
        public const int PenaltyByteElementary = 8;

        public const ushort FBSlotPointerCount = 5;
        public const ushort FCClassicSlotPointerCount = 1;
        public const ushort FCPlusSlotPointerCount = 2;
        public const ushort MethodSlotPointerCount = 5;
        public const ushort BlockSlotPointerCount = 3;

        /// <summary>
        /// Indices of the interface sections, from input at 0 to return at 5. GetStaticSectionIndex
        /// returns 0 instead of StaticSectionIndex for class blocks.
        /// </summary>
        public const int InputSectionIndex = 0;
        public const int OutputSectionIndex = 1;
        public const int InOutSectionIndex = 2;
        public const int StaticSectionIndex = 3;
        public const int TempSectionIndex = 4;
        public const int ReturnSectionIndex = 5;

        public const int ClassicObTempSize = 160;

        public const int MaxClassicParameterCount = 127;

        public const ushort InvalidStructDepth = 16384;

        public static void AppendRealm(ref int size, int addSize, TypeFlags typeFlags = TypeFlags.All)
        {
            // A zero addSize leaves size untouched, so an empty realm adds no alignment padding.
            // Otherwise size is first rounded up according to typeFlags and then increased by
            // addSize.
            if (addSize != 0)
            {
                size = size.RoundUp(typeFlags) + addSize;
            }
        }

        public static TypeFlags GetChildPartTypeFlags(ILine line)
        {
            // Both out parameters write to the same throwaway variable because only the returned
            // flags are wanted here.
            int unused = -1;
            return CalcUtils.GetStructInfo(line, out unused, out unused);
        }

        public static TypeFlags GetStructInfo(this ILine line, out int classicBitSize, out int plusBitSize)
        {
            ITypeDataPrivate td = line.TypeData;
            // Odd string arrays take their optimized size from the element bit size, and the
            // classic size is that value rounded up to a word. No structural part is consulted.
            if (td.IsOddStringArray)
            {
                plusBitSize = (int)td.ElementBitSize;
                classicBitSize = plusBitSize.RoundUpWord();
                return td.TypeFlags;
            }
            // Reference kinds up to STNested use the line's own children part. Other kinds cast
            // the line to XmlPartLine to get the referenced SDT, so any other ILine implementation
            // throws InvalidCastException here.
            IXmlStructuralPartBase part = td.ReferenceKind <= ReferenceKind.STNested ? line.ChildrenPart : ((XmlPartLine)line).GetReferenceSdt();
            if (part == null)
            {
                // Member type is no record type (SDT, UDT)
                classicBitSize = plusBitSize = 0;
                return TypeFlags.NoPending;
            }
            // An empty record gets 1 bit in both layouts when it is a member, so it never has zero
            // size. A section stays at 0 bits.
            if (part.TotalMemberCount == 0)
            {
                if (!line.IsSection)
                {
                    classicBitSize = plusBitSize = 1; // avoid ZERO SIZE
                    return CreateV11CompatibleAlignment(part, tf: TypeFlags.NoPending | TypeFlags.StructureMember);
                }
                classicBitSize = plusBitSize = 0;
                return (TypeFlags.NoPending | TypeFlags.StructureMember);
            }
            TypeFlags tf = part.TypeFlags;
            IXmlPartRoot partRoot = part as IXmlPartRoot;
            if (partRoot != null)
            {
                // A root part with volatile type coding returns zero sizes and NoPending, so the
                // caller does not treat it as volatile.
                if (tf.Has(TypeFlags.VolatileTypeCoding))
                {
                    // CAUTION: remove data-volatility since root layout can be tracked exactly
                    classicBitSize = plusBitSize = 0;
                    return TypeFlags.NoPending;
                }
                else if (partRoot is XmlBlockPart)
                {
                    // NOTE: we can rely on independent offset-calculation for block types,
                    //       since there is no inter-dependency with member/child sizes!
                    classicBitSize = part.StandardBitSize;
                    plusBitSize = part.OptimizedBitSize;
                    // Block parts keep the sizes read above in both cases. Classic PLCs also
                    // return the part's flags, while other targets return only NoPending.
                    if (part.MemberContext.IsClassicPLC)
                    {
                        // classic CPLC does not have reordering capabilities
                    }
                    else
                    {
                        // US needs no size
                        return TypeFlags.NoPending;
                    }
                    return tf;
                }
                else if (part.OptimizedBitSize <= 8 && td.IsArray && part.MemberContext.GenerateOffsets1200V3)
                {
                    // special case SDT-array <= 1 byte: F-library won't reserve space -> we're fine with only byte alignment
                    classicBitSize = part.StandardBitSize.RoundUpWord();
                    plusBitSize = 16;
                    return tf;
                }
            }
            else if (part.IsDirty)
            {
                // lazy setting of reference size - element offsets will computed below / recursively!
                part.Flush();
            }
            else if (tf.Has(TypeFlags.StructureMember))
            {
                // During system-library creation, plain structs are laid out by the library
                // calculator so that member offsets exist before any later resizing.
                if (BlockInterfaceContext.IsCreateSysLibActive && line.TypeData.IsPlainStruct())
                {
                    // Sysfunction creation: don't touch compatibility issue 

                    // NOTE: line-offsets must be known for restore-sizing, e.g. of contained stringlength!
                    OffsetCalculatorFactory.Instance.Calculate(new LibraryStructuralOffsetCalculator(part));
                }
                else if (part.TotalMemberCount != 0)
                {
                    // Calculation runs only while both sizes are still zero, which here means the
                    // part has not been laid out yet; this avoids recomputing it.
                    if ((part.StandardBitSize + part.OptimizedBitSize) == 0)
                    {
                        OffsetCalculatorFactory.Instance.Calculate(line);
                    }
                }
                else if (!line.IsSection)
                {
                    // NOTE: ADB suppress does need the size
                    classicBitSize = plusBitSize = 1; // avoid ZERO SIZE
                    return CreateV11CompatibleAlignment(part, tf: TypeFlags.NoPending | TypeFlags.StructureMember);
                }
            }
            else if (line.Declaration.CanWriteToObjectFrame)
            {
                // Parts that can be written to the object frame are always calculated. Afterwards
                // a non-empty part that is not a structure member is marked with
                // VolatileTypeCoding.
                OffsetCalculatorFactory.Instance.Calculate(line);
                if (part.TotalMemberCount != 0
                    && !part.TypeFlags.Has(TypeFlags.StructureMember))
                {
                    part.TypeFlags |= TypeFlags.VolatileTypeCoding;
                }
            }
            // Every path that reaches this point reads sizes and flags after any calculation or
            // flush above, so the values reflect the updated part.
            classicBitSize = part.StandardBitSize;
            plusBitSize = part.OptimizedBitSize;
            tf = part.TypeFlags;
            // Arrays get RecordIsArray unless they refer to an instance.
            if (td.IsArray && td.RefTo!=RefToKind.Instance)
                tf = tf | TypeFlags.RecordIsArray;
            return CreateV11CompatibleAlignment(part, tf);
        }

        private static TypeFlags CreateV11CompatibleAlignment(IXmlStructuralPartBase part, TypeFlags tf = TypeFlags.StructureMember)
        {
            // When 1200V3 offsets are off, CreateByteBound is added to the flags; otherwise the
            // flags pass through unchanged.
            if (!part.MemberContext.GenerateOffsets1200V3)
            {
                tf |= TypeFlags.CreateByteBound;
            }
            return tf;
        }

        /// <summary>
        /// Get size of next data unit ==> usually the element-type
        /// return value either 1, 8, 16 or 32 bit (ushort) // (1200-VOffsets-Fehler) hier muss auch 64 berücksichtigt werden!
        /// </summary>
        /// <param name="line">Language component</param>
        public static int GetWidestMemberBitSize(ILine line)
        {
            ITypeDataPrivate td = line.TypeData;
            TypeFlags tf = td.TypeFlags;
            // A zero element bit size has no own alignment, so the flags come from the child part
            // through GetStructInfo instead.
            if (td.ElementBitSize == 0) // 1200-V20 StringArrayGroup
            {
                tf = GetChildPartTypeFlags(line);
            }
            return GetWidestMemberBitSize(tf);
        }

        /// <summary>
        /// Get data unit size derived from bound TypeFlags
        /// return 1, 8, 16, 32 or 64 bit (ushort) // (1200-VOffsets-Fehler) hier muss auch 64 berücksichtigt werden!
        /// </summary>
        /// <param name="typeFlags"></param>
        public static int GetWidestMemberBitSize(TypeFlags typeFlags)
        {
            // Rounding a single bit up under the given flags yields the alignment unit that those
            // flags imply.
            return 1.RoundUp(typeFlags);
        }

        public static TypeFlags GetTypeFlags(int elementBitSize)
        {
            // Maps a unit size back to its flag: 0, 1, 8, 16, 32 and 64 are accepted. Any other
            // value, for example 24, throws InvalidOperationException.
            switch (elementBitSize)
            {
                case 0: return TypeFlags.NoPending;
                case 1: return TypeFlags.StructureMember;
                case 8: return TypeFlags.ByteBoundData;
                case 16: return TypeFlags.WordBoundData;
                case 32: return TypeFlags.DWordBoundData;
                case 64: return TypeFlags.LWordBoundData;
                default: throw new InvalidOperationException("TypeFlags not defined bitSize=" + elementBitSize);
            }
        }

        public static int PadOptimizedSize(int plusBitSize, TypeFlags typeFlags, ITypeDataPrivate td)
        {
            // If the flags lack the create-bound flags and the type asks for arrays of UDT to be
            // padded to a word, both create-bound flags replace the incoming flags before
            // rounding.
            if (!typeFlags.Has(TypeFlags.CreateByteBound | TypeFlags.CreateWordBound) && td.PadArrayOfUdtToWord)
            {
                typeFlags = TypeFlags.CreateByteBound | TypeFlags.CreateWordBound;
            }
            plusBitSize = plusBitSize.RoundUp(typeFlags);
            return plusBitSize;
        }

        public static int GetOffset(this ILine line, bool optimized)
        {
            // The optimized flag selects OptimizedOffset; otherwise StandardOffset is used.
            // SetOffset below follows the same rule.
            if (!optimized)
                return line.StandardOffset;
            else
                return line.OptimizedOffset;
        }

        public static void SetOffset(this ILine line, bool optimized, int offset)
        {
            if (optimized)
                line.OptimizedOffset = offset;
            else
                line.StandardOffset = offset;
        }

        public static int GetStandardOffset(this ILine line)
        {
            int result = line.StandardOffset;
            // Negative offsets, such as InvalidOffset, are returned as they are. A non-negative
            // offset inside a section becomes absolute by adding the section's standard offset.
            // For example, 16 in a section at 64 gives 80.
            if (result >= 0)
            {
                ILineContainer section = line.Parent;
                if (section != null && section.IsSection)
                {
                    // Offsets inside the Error section stay relative and are not shifted.
                    if (section.Section == DOLExternal.Section.Error)
                    {
                        // keep offset in special ERR area relative!
                    }
                    else
                    {
                        result += section.StandardOffset;
                    }
                }
            }
            return result;
        }

        public static Location GetSlotType(ILine line)
        {
            // The cast requires an XmlPartLine, which is the only place ParameterAccess is read
            // from.
            XmlPartLine p = (XmlPartLine)line;
            return GetSlotType(line, p.ParameterAccess, line.Declaration);
        }

        public static Location GetSlotType(ILine line, PlcLanguages.Public.BlockInterface.ParameterAccess pa, IDeclaration decl)
        {
            // Variable and Default access map to DB, Input and InOut map to None, Assign depends
            // on the type, and any other value falls through to Any.
            switch (pa)
            {
                case PlcLanguages.Public.BlockInterface.ParameterAccess.Variable:
                case PlcLanguages.Public.BlockInterface.ParameterAccess.Default:
                    {
                        return Location.DB;
                    }
                case PlcLanguages.Public.BlockInterface.ParameterAccess.Assign:
                    {
                        // Assign access on TcFb blocks or classic PLCs gets no slot type.
                        if (decl.BlockTypeFamily == BlockTypeFamily.TcFb || decl.IsClassicPLC)
                        {
                            return Location.None;
                        }
                        ITypeDataPrivate td = line.TypeData;
                        // non basic types are maintained via an interface-reference
                        if (td.IsArray || td.IsReference || td.CanHaveChildren())
                        {
                            return Location.None;
                        }
                        // Bool maps to I, and String or WString map to AnyPointer. Other scalar
                        // types map by bit size: 8 to TI, 16 to II, 32 to DI and 64 to LI. For
                        // example, a 32-bit operand gives DI, and any other size gives None.
                        switch (td.OperandType)
                        {
                            case TypeClass.Bool: return Location.I;
                            case TypeClass.String:
                            case TypeClass.WString:
                                {
                                    return Location.AnyPointer; ; // use any-pointer for CHAR like operands
                                }
                            case TypeClass.Pointer:
                            case TypeClass.Any:
                            case TypeClass.Variant:
                                {
                                    return Location.None;
                                }
                            default:
                                {
                                    switch (td.BitSize)
                                    {
                                        case 8: return Location.TI; // 8-Bit Integer Werte können für B#16# verwendet werden.
                                        case 16: return Location.II;
                                        case 32: return Location.DI;
                                        case 64: return Location.LI;
                                        default: return Location.None;
                                    }
                                }
                        }
                    }
                case PlcLanguages.Public.BlockInterface.ParameterAccess.Input:
                case PlcLanguages.Public.BlockInterface.ParameterAccess.InOut:
                    {
                        return Location.None;
                    }
            }
            return Location.Any;
        }

        public static int GetVolatileTypeCodingSize(this IDeclaration decl)
        {
            // The AlignIDBofUdtForLReals feature is checked first, so it yields 64 even on classic
            // PLCs. Without it, classic gives 0 and other targets give 32.
            return decl.Features.AlignIDBofUdtForLReals ? VolatileTypeCodingSize * 2 : decl.IsClassicPLC ? 0 : VolatileTypeCodingSize;
        }

        public static IXmlStructuralPartBase LoadChildrenPart(this ILine line)
        {
            return line.ChildrenPart;
        }

        public static int GetStaticSectionIndex(this IDeclaration declaration)
        {
            return declaration.IsClassBlock ? 0 : StaticSectionIndex;
        }
        /// <summary>
        /// Compute the structured count according to generation V11 statc.
        /// </summary>
        /// <returns>Return the structured count according to V11 rules.</returns>
        public static int ComputeStructCount(ILine line)
        {
            // A null line or a section counts 0 and ends the recursion for that branch.
            if (line == null || line.IsSection)
            {
                return 0;
            }
            ITypeData td = line.TypeData;
            TypeClass typeClass = td.OperandType;
            // The count is the line's own type count, plus 1 if it is an array, plus the recursive
            // counts of its child lines. For example, an array of Struct with two Int members
            // gives 2 + 1 + 1 + 1 = 5.
            int structCount = ComputeStructCount(typeClass);
            if (td.IsArray)
            {
                structCount++;
            }
            foreach (ILine item in line.Lines)
            {
                structCount += ComputeStructCount(item);
            }
            return structCount;
        }
        private static int ComputeStructCount(TypeClass operandType)
        {
            // Struct counts 2; UDT, FB and None count 0; every other type class counts 1.
            switch (operandType)
            {
                case TypeClass.Struct:
                    return 2;
                case TypeClass.UDT:
                case TypeClass.FB:
                case TypeClass.None:
                    return 0;
                default:
                    return 1;
            }
        }

        /// <summary>
        /// The body is empty, and calls are removed by the compiler unless DEBUG is defined, so
        /// arguments are not evaluated in other builds.
        /// </summary>
        [Conditional("DEBUG")]
        [ExcludeFromCodeCoverage]
        internal static void Trace(string format = null, params object[] args)
        {
        }

        [Conditional("DEBUG")]
        [ExcludeFromCodeCoverage]
        internal static void IdentTrace()
        {
            // Each call deepens the shared indent by two spaces.
            s_Ident += "  ";
        }
        [Conditional("DEBUG")]
        [ExcludeFromCodeCoverage]
        internal static void UnidentTrace()
        {
            // Trimming happens only while the string is longer than 3 characters, so the initial
            // three-character prefix is never cut. Extra unindent calls do nothing.
            if (s_Ident.Length > 3)
            {
                s_Ident = s_Ident.Substring(0, s_Ident.Length - 2);
            }
        }

        /// <summary>
        /// A single static indent shared by all callers; it starts at three characters.
        /// </summary>
        private static string s_Ident = "|  ";
    }
}
