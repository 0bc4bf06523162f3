using Siemens.Automation.Basics;
using Siemens.Welrator.Lang.BlockHandling.DOLExternal;
using Siemens.Welrator.Lang.BlockInterface;
using Siemens.Welrator.Lang.BlockInterface.DOLExternal;
using Siemens.Welrator.Lang.BlockInterface.TIAExternal.DataTypes;
using Siemens.Welrator.Lang.BlockLogic.DebugInfo.Fast.CodeBlock.DOLExternal;
using Siemens.Welrator.Lang.CodeGenPlus.DOLExternal;
using Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus;
using Siemens.Welrator.Lang.Common.DOLExternal;
using Siemens.Welrator.Lang.FLDiagram;
using Siemens.Welrator.Lang.IdentManager.DOLExternal;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.PLInterface.DOLExternal;
using Siemens.Welrator.Lang.PLInterface.DOLExternal.MC7plus;
using Siemens.Welrator.Lang.Platform.DOLExternal.DiagService;
using Siemens.Welrator.Lang.Platform.DOLInternal.DiagService;
using Siemens.Welrator.Lang.Public.Internal.BlockLogic;
using Siemens.Welrator.Lang.Public.Internal.FLModel;
using Siemens.Welrator.Lang.Public.Internal.Model;
using Siemens.Welrator.Lang.Public.Internal.PLConfig;
using Siemens.Welrator.Lang.Public.Tia.Internal.NameValueTypes;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.Lang.Types.DOLInternal.TypeSystem;
using Siemens.Welrator.Lang.Types.TIAExternal.PLDataTypes;
using Siemens.Welrator.Lang.Util;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.BlockLogic.Compiler.PlusExpandService;
using Siemens.Welrator.PlcLanguages.BlockLogic.Compiler.Util.Extensions;
using Siemens.Welrator.PlcLanguages.Model;
using Siemens.Welrator.PlcLanguages.Public.BlockInterface;
using Siemens.Welrator.PlcLanguages.Public.BlockInterface.MemoryLayout;
using System;
using System.Collections.Generic;
using System.Linq;
using CodeMaintenanceInfo = Siemens.Welrator.PlcLanguages.BlockLogic.CodeMaintenanceInfo;

namespace Siemens.Welrator.Lang.CodeGenPlus.DOL.Expand
{
    public partial class PlusExpandUtilities : IPlusExpandUtilities
    {
        #region TestChains
        internal static int AreaToBitCoding(OperandRange range)
        {
            switch (range)
            {
                case OperandRange.eL:
                    return 128;
                case OperandRange.aL:
                    return 129;
                case OperandRange.eP:
                    return 130;
                case OperandRange.aP:
                    return 131;
                case OperandRange.pQ_IE:
                    return 132;
                case OperandRange.pQ_IA:
                    return 133;
                case OperandRange.pQ_IEIA:
                    return 134;
                case OperandRange.T:
                    return 135;
                case OperandRange.I:
                    return 138;
                case OperandRange.O:
                    return 139;
                case OperandRange.POSTCON:
                    return 142;
                case OperandRange.PRECON:
                    return 143;
                case OperandRange.CONDITION_CODE:
                    return 4;
                default:
                    throw new PlusExpandException("Area not alloed:" + range.ToString());
            }
        }

        // Repeats s_NativeRangeForTypeFC declared in PlusExpandUtilities.BasicTypesAndNativeRanges.cs, which is built: its static
        // constructor fills the table (this copy holds five nr_D* entries only).
#if NATIVERANGE_OF_PLUSEXPANDUTILITIES_5
        private static readonly Dictionary<TypeClass, Location> s_NativeRangeForTypeFC = new Dictionary<TypeClass, Location>
        {
            {TypeClass.BOOL, Location.nr_D      },
            {TypeClass.BYTE, Location.nr_D_BYTE },
            {TypeClass.DINT, Location.nr_D_DWORD},
            {TypeClass.REAL, Location.nr_D_DWORD},
            {TypeClass.WORD, Location.nr_D_WORD }
        };
#endif

        internal static Location NativeRangeForTypeFC(TypeClass type)
        {
            if (!s_NativeRangeForTypeFC.TryGetValue(type.HWTypeToBaseType(), out Location l))
            {
                throw new PlusExpandException("Missing Native Range for type: " + type.ToString());
            }
            return l;
        }


        internal static OperandWidth TypeToWidth(TypeClass type)
        {
            switch (GetBasicType(type))
            {
                case TypeClass.BOOL:
                    return OperandWidth.Classic1;
                case TypeClass.BYTE:
                    return OperandWidth.Classic2;
                case TypeClass.DINT:
                    return OperandWidth.Classic3;
                case TypeClass.INT:
                    return OperandWidth.Classic4;
                case TypeClass.S5TIME:
                    return OperandWidth.pQ8;
                case TypeClass.POINTERTOBLOCK:
                    return OperandWidth.Classic6;
                case TypeClass.POINTER:
                case TypeClass.ANY:
                    return OperandWidth.pQ7;
                case TypeClass.T_COUNTER:
                    return OperandWidth.Classic4;
                default:
                    throw new PlusExpandException("type not valid");
            }
        }

        #endregion

        #region Shared
        /// <summary>
        /// Packs the header into one 32-bit word: syntax id in the top byte, data type in the next
        /// byte, count in the low 16 bits. With syntax id 0x10, a BYTE type code and count 20, the
        /// word is 0x10 &lt;&lt; 24 | type &lt;&lt; 16 | 20.
        /// </summary>
        internal static uint GetAnyHeaderConstant(ActualAccessInfo actualParameter, ProgrammingLanguage blockLanguage)
        {
            S7Any header = new S7Any();
            header = GetAnyHeader(actualParameter, header, blockLanguage);
            // Only syntax_id, datatyp and count are read here; any pointer part of the header is
            // left out of the constant.
            uint result = ((uint)header.syntax_id << 24 | (uint)header.datatyp << 16 | header.count);
            return result;
        }

        internal static S7Any GetAnyHeader(ActualAccessInfo actualParameter, S7Any anyValue, ProgrammingLanguage blockLanguage)
        {
            int count = 0;
            anyValue.syntax_id = 0x10;
            TypeClass type;
            // STRING held in a data block or a struct keeps its own type with a count of 1, but
            // only for BRIVOBEX and DB blocks. Other languages fall through to the byte-range branch
            // below.
            if ((actualParameter.Operand is IDBBlock || IsStruct(actualParameter.Type))
                && actualParameter.Type == TypeClass.STRING
                && (blockLanguage == ProgrammingLanguage.BRIVOBEX || blockLanguage == ProgrammingLanguage.DB))
            {
                type = TypeClass.STRING;
                count = 1;
            }
            else if (actualParameter.Operand is IDBBlock || IsStruct(actualParameter.Type))
            {
                type = TypeClass.BYTE;
                if (!actualParameter.Operand.IsValid())
                    count = 0;
                else
                    count = actualParameter.SizeInBytesCl;
            }
            else if (actualParameter.Type == TypeClass.AUTO ||
                       actualParameter.Type == TypeClass.NONE)
            {
                type = TypeClass.VOID;
            }
            else
            {
                count = 1;
                type = actualParameter.Type;
            }


            // Every type code from BLOCK_FB through TIMER gets a count of 1, whichever branch set
            // the count. This depends on the numeric order of TypeClass.
            if (type >= TypeClass.BLOCK_FB && type <= TypeClass.TIMER)
            {
                count = 1;
            }

            // The count is cast to ushort, so a byte size above 65535 would wrap in the header.
            anyValue.count = (ushort)count;
            anyValue.datatyp = (byte)type;
            return anyValue;
        }

        internal static S7Any GetAny(ActualAccessInfo anyParameter, ProgrammingLanguage blockLanguage)
        {
            S7Any any = new S7Any();
            // A null parameter, or an address whose storage ref id is 0, gives a header holding
            // only the syntax id. Type, count and pointer are left at their defaults.
            if ((anyParameter != null)
                && !(anyParameter.Operand is IAddress addr
                && addr.WelratorStorageRefID == 0))
            {
                any = GetAnyHeader(anyParameter, any, blockLanguage);
                any.pointer_val = GetMRef(anyParameter, any.pointer_val);
            }
            else
            {
                any.syntax_id = 0x10;
            }
            return any;
        }

        /// <summary>
        /// STRING bytes are two header bytes plus one byte per char, so 256 bytes give 254 chars.
        /// WSTRING bytes are four header bytes plus two bytes per char, so 20 bytes give 8 chars.
        /// An odd remainder for WSTRING throws. Inputs below the header size give a negative count
        /// and are not rejected.
        /// </summary>
        internal static int GetNumberOfCharsforStringOrWString(int numberOfStringOrWStringBytes, TypeClass type)
        {
            if (type != TypeClass.STRING && type != TypeClass.WSTRING)
            {
                throw new PlusExpandException("type must be String or WString");
            }
            int retVal = 0;
            if (type == TypeClass.STRING)
            {
                retVal = numberOfStringOrWStringBytes - 2;
            }
            else
            {
                int diff = numberOfStringOrWStringBytes - 4;
                if (diff % 2 != 0)
                {
                    throw new PlusExpandException("invalid WString bytelength because it is a odd length");
                }
                retVal = diff / 2;
            }


            return retVal;
        }



        /// <summary>
        /// True only when the actual operand is a block parameter (Input, Output or InOut) and the
        /// formal member is a Local. Both members must resolve, otherwise the result is false.
        /// </summary>
        internal static bool IsStringLengthOfActualParamUnknownAndFormalParamKnown(ActualAccessInfo actualParameter, FormalAccessInfo formalParameter)
        {
            if (actualParameter == null)
            {
                throw new ArgumentNullException(nameof(actualParameter));
            }

            if (formalParameter == null)
            {
                throw new ArgumentNullException(nameof(formalParameter));
            }

            // An operand that is not storage, or has no member, gives false rather than an
            // exception.
            IMember actMember = (actualParameter.Operand as ISimaticStorage)?.GetMember();

            if (actMember == null)
            {
                return false;
            }

            IMember formalMember = formalParameter.Member;

            if (formalMember == null)
            {
                return false;
            }

            if ((actMember.ParameterAccess == ParameterAccess.InOut || actMember.ParameterAccess == ParameterAccess.Input || actMember.ParameterAccess == ParameterAccess.Output)
                && formalMember.ParameterAccess == ParameterAccess.Local)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// True for a STRING or WSTRING actual whose member is an Input, Output or InOut parameter.
        /// Any other type, operand or access gives false.
        /// </summary>
        internal static bool IsActualParameterAStringPassedByReference(ActualAccessInfo actualParameter)
        {
            if (actualParameter == null)
            {
                throw new ArgumentNullException(nameof(actualParameter));
            }

            if (actualParameter.Type != TypeClass.STRING && actualParameter.Type != TypeClass.WSTRING)
            {
                return false;
            }

            ISimaticStorage actual = actualParameter.Operand as ISimaticStorage;

            if (actual == null)
            {
                return false;
            }
            IMember actMember = (actualParameter.Operand as ISimaticStorage)?.GetMember();

            if (actMember == null)
            {
                return false;
            }

            if (actMember.ParameterAccess == ParameterAccess.InOut
                || actMember.ParameterAccess == ParameterAccess.Input 
                || actMember.ParameterAccess == ParameterAccess.Output)
            {
                return true;
            }

            return false;
        }

        internal static int GetFormalBitSize(IBlockParameterInfo blockParameter)
        {
            return blockParameter.GetMember().MemoryLayout.Member.PaddedSize;
        }


        internal static int GetFormalOffset(IBlockParameterInfo blockParameter)
        {
            return blockParameter.GetMember().MemoryLayout.Member.Relative;
        }


        /// <summary>
        /// Maps the calling block kind to its target area. The optimized flag picks the i variant
        /// and non-optimized picks the l variant. Any block kind other than FB, FC, OB or PB
        /// throws.
        /// </summary>
        internal static Area BlockTypeToMC7PlusArea(BlockClass callerClass, bool isOptimized)
        {
            switch (callerClass)
            {
                case BlockClass.FB:
                    return isOptimized ? Area.Multi_iDb : Area.Multi_lDb;
                case BlockClass.FC:
                    return isOptimized ? Area.Classic_iDb : Area.Classic_lDb;
                case BlockClass.OB:
                    return isOptimized ? Area.APICALL_iDB : Area.APICALL_lDB;
                case BlockClass.PB:
                    return isOptimized ? Area.LDBHOLE_Multi_iDB : Area.LDBHOLE_Multi_lDB;
                default:
                    throw new PlusExpandException("Invalid Caller Type.");
            }
        }

        /// <summary>
        /// Only Classic, retain and volatile have a parameter area. Default or Undefined throws
        /// here, while the reverse mapping below falls back to Default instead of throwing.
        /// </summary>
        internal static ParameterArea MemoryAreaToParamArea(MemoryArea memoryArea)
        {
            switch (memoryArea)
            {
                case MemoryArea.Classic:
                    return ParameterArea.Classic;
                case MemoryArea.Nena_Retain:
                    return ParameterArea.Retain;
                case MemoryArea.Nena_Volatile:
                    return ParameterArea.Volatile;
                default:
                    throw new PlusExpandException("Invalid area: " + memoryArea.ToString());
            }
        }

        internal static MemoryArea ParamAreaToMemoryArea(ParameterArea parameterArea)
        {
            switch (parameterArea)
            {
                case ParameterArea.Classic:
                    return MemoryArea.Classic;
                case ParameterArea.Retain:
                    return MemoryArea.Nena_Retain;
                case ParameterArea.Volatile:
                    return MemoryArea.Nena_Volatile;
                default:
                    return MemoryArea.Default;
            }
        }

        /// <summary>
        /// Returns the bit size of the instance block's area for this memory area, converted to
        /// bytes by CalcSizeInBytes. A null access or a null member is reported as a null argument.
        /// </summary>
        internal static int GetMultiInstAreaByteSize(ISimaticStorage multiinstAccess, MemoryArea area)
        {
            IMember member = multiinstAccess?.GetMember();
            if (member == null)
                throw new ArgumentNullException("multiinstAccess");
            IBlockLayout blockLayout = member.TypeData.GetExternalBlockLogic().BlockInterface.BlockMemoryLayout.Block;
            ParameterArea paramArea = MemoryAreaToParamArea(area);
            int areaBitSize = blockLayout.GetAreaSize(paramArea);
            return CalcSizeInBytes(areaBitSize);
        }

        /// <summary>
        /// Gets the native element size.
        /// </summary>
        /// <param name="currentLevel">The current.</param>
        /// <returns></returns>
        internal static int GetElementBitSize(MemoryArea area, IBaseAccessObject currentLevel)
        {
            IMemoryLayout layout = currentLevel.GetMember().MemoryLayout;
            int elSize = 0;
            if (layout.Member != null)
            {
                MemoryLayoutKind layoutKind = MemoryLayoutKind.Variable;
                switch (area)
                {
                    case MemoryArea.Nena_Retain:
                    case MemoryArea.Nena_Volatile:
                        layoutKind = MemoryLayoutKind.Runtime;
                        break;
                    case MemoryArea.Classic:
                        layoutKind = MemoryLayoutKind.Classic;
                        break;

                }
                elSize = layout.Member.GetElementPaddedSize(layoutKind);
            }
            else if (layout.MultiFB != null)
            {
                if (area == MemoryArea.Default || area == MemoryArea.Undefined)
                    return currentLevel.ElementBitSize;

                elSize = layout.MultiFB.GetAreaSize(MemoryAreaToParamArea(area));
            }
            else
            {
                throw new PlusExpandException("Unknown element size for indexed array access (Member and MultiFB is null).");
            }
            return elSize;
        }

        /// <summary>
        /// Picks the native location field that matches the area. Areas without a separate location
        /// throw.
        /// </summary>
        internal static int GetNativeLocation(ActualInstanceOfAccessInfo access, MemoryArea area)
        {
            int loc;
            switch (area)
            {
                case MemoryArea.Classic:
                    loc = access.NativeLocation;
                    break;
                case MemoryArea.Nena_Retain:
                    loc = access.NativeLocaionTsR;
                    break;
                case MemoryArea.Nena_Volatile:
                    loc = access.NativeLocationTsV;
                    break;
                default:
                    throw new PlusExpandException("Area is not valid");
            }

            return loc;
        }

        internal static int GetBaseOffset(MemoryArea area, ActualAccessInfo accessInfo)
        {
            int offset = 0;


            // For native accesses, the offset comes from the first access level's member, and only
            // when that level is indexed with constant indices, needs no variable-length array
            // sequence, and is not STRING or WSTRING. In every other native case the offset stays
            // 0.
            if (accessInfo.IsInNative)
            {
                var level = ((ISimaticStorageExtended)accessInfo.Operand).AccessObjects[0];
                if (level.RefIdIndices != null && level.RefIdIndices.Length > 0
                    && !LevelHasVarIndex(level, accessInfo.Operand.IdentManager)
                    && !NeedsVariableLengthArrayAccessSequence(accessInfo.Operand)
                    && level.Type.TypeClass != TypeClass.STRING && level.Type.TypeClass != TypeClass.WSTRING)
                {
                    IMember onlyLevelMember = ((ISimaticStorageExtended)accessInfo.Operand).AccessObjects[0].GetMember();
                    offset = onlyLevelMember.MemoryLayout.Member.Relative;
                }
            }
            else
            {
                // Non-native operands are expected to be IWelratorStorageExtended. Any other
                // operand gives null here, and the call then throws.
                offset = (int)(accessInfo.Operand as ISimaticStorageExtended).GetBaseOffset(area);
            }
            return offset;
        }

        internal static uint GetOffsetForMultiFBArray(MemoryArea area, IMultiFBLayout multiFbLayout)
        {
            switch (area)
            {
                case MemoryArea.Classic:
                    return (uint)multiFbLayout.StartOfClassicArea;
                case MemoryArea.Nena_Retain:
                    return (uint)multiFbLayout.StartOfRetainArea;
                case MemoryArea.Nena_Volatile:
                    return (uint)multiFbLayout.StartOfVolatileArea;
                default:
                    throw new PlusExpandException("Invalid access for area: " + area.ToString());
            }
        }

        /// <summary>
        /// Starts at index 1, so the first access object never adds an offset. Every later level is
        /// expected to have a MultiFB layout. For a null or empty array the sum is 0.
        /// </summary>
        internal static uint GetOffsetSumForMultiFB(MemoryArea area, ISimaticStorageExtended welratorStorage)
        {
            uint offset = 0;
            if (welratorStorage.AccessObjects != null && welratorStorage.AccessObjects.Length > 0)
            {
                for (int i = 1; i < welratorStorage.AccessObjects.Length; i++)
                {
                    IAccessObject entry = welratorStorage.AccessObjects[i];
                    offset += GetOffsetForMultiFBArray(area, entry.GetMember().MemoryLayout.MultiFB);
                }
            }
            return offset;
        }


        /// <summary>
        /// Gets the this member.
        /// Don not modify any property as it might be shared.
        /// </summary>
        /// <param name="dbIdent">The db ident.</param>
        /// <returns></returns>
        internal static IMember GetThisNavItem(IDBBlock dbIdent)
        {
            // Expects the member view to contain a child named "THIS". The returned member may be
            // shared, so it must not be modified.
            IMemberDataView view = dbIdent.GetMemberDataView();
            return view.Children["THIS"];
        }


        /// <summary>
        /// Gets bit size of the parents datatype.
        /// </summary>
        /// <param name="ident">The ident.</param>
        /// <returns></returns>
        internal static int GetParentSize(ISimaticStorageExtended ident)
        {
            IMemberContainer parentContainer = ident.GetMember().Parent;
            // A parent that is a section is replaced by its member view before its size is taken.
            if (parentContainer.IsSection)
            {
                parentContainer = parentContainer.MemberView;
            }

            if (parentContainer is IMemberView view)
            {
                IBlockMemoryLayout layout = view.BlockMemoryLayout;

                if (layout.Datatype != null)
                {
                    // A datatype parent uses the Classic layout only for the Classic area and the
                    // Runtime layout for any other area.
                    MemoryLayoutKind memoryLayout = ident.AccessedArea == ParameterArea.Classic ? MemoryLayoutKind.Classic : MemoryLayoutKind.Runtime;
                    return layout.Datatype.GetSize(memoryLayout).PaddedBitSize;
                }
                else if (layout.Block != null)
                {
                    int size = layout.Block.GetAreaSize(ident.AccessedArea);
                    // For the volatile area, the bits before the volatile realm's data start are
                    // subtracted from the area size. Other areas use the full area size.
                    if (ident.AccessedArea == ParameterArea.Volatile)
                    {
                        size = size - layout.Block.VolatileRealmStartOfDataBitoffset;
                    }
                    return size;
                }
                else
                {
                    throw new PlusExpandException("no parent size could be given for MemberView parent.");

                }
            }
            else if (parentContainer is IMember member)
            {
                return member.MemoryLayout.Member.PaddedSize;
            }

            throw new PlusExpandException("no parent size could be given.");
        }

        /// <summary>
        /// Copyies the flags from the specific statement to the new specific statement. 
        /// EN must be handled seperatly.
        /// </summary>
        /// <param name="newStatement">The new statement.</param>
        /// <param name="oldStatement">The old statement.</param>
        internal static void CopyFlags(IPlusStatement newStatement, IPlusStatement oldStatement)
        {
            if (newStatement == null || oldStatement == null)
            {
                throw new PlusExpandException("Parameter can not be null");
            }
            // Copies only these seven flags. EN is not copied, and the statement condition is
            // copied only by CopyFlagsAndCondition.
            newStatement.Write = oldStatement.Write;
            newStatement.NoInterrupt = oldStatement.NoInterrupt;
            newStatement.Negated = oldStatement.Negated;
            newStatement.Eno = oldStatement.Eno;
            newStatement.Cond = oldStatement.Cond;
            newStatement.STW = oldStatement.STW;
            newStatement.LifetimeStarts = oldStatement.LifetimeStarts;
        }

        internal static void CopyFlagsAndCondition(IPlusStatement newStatement, IPlusStatement oldStatement)
        {
            // newStatement is read here before the null check in CopyFlags, so a null newStatement
            // throws a NullReferenceException rather than a PlusExpandException.
            PlusOperator opCode = newStatement.Operation;

            // END_IF, and every operator from ELSE_IF through WHILE, are left untouched, so they
            // keep their own flags and condition. This range depends on the numeric order of
            // PlusOperator.
            if (opCode == PlusOperator.END_IF 
                || opCode >= PlusOperator.ELSE_IF && opCode <= PlusOperator.WHILE)
            {
                return;
            }

            CopyFlags(newStatement, oldStatement);

            newStatement.StatementCondition = oldStatement.StatementCondition;
        }
        #endregion
    }
}
