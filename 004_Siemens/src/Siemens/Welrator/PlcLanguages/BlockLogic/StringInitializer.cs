/*
 * Builds a list of initialization statements for the string variables of a block's temporary area,
 * or of a temporary UDT instance, so that each string gets its header set before the block code
 * runs. For each STRING or WSTRING it finds, walking members recursively and adding up parent
 * offsets, it emits a MOVE of the maximum length into the first header field and usually a MOVE of
 * zero into the second (actual-length) field. The constructor decides whether the block's Temp
 * section is walked at all, and the public methods pick the storage kind (L or L_64), the start
 * offset and the insert mode. Every statement is prepended to one shared linked list, which
 * callers read through Statements once the emit calls are done.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Welrator.Lang.CodeGenPlus.DOL.Expand;
using Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Workflow;
using Siemens.Welrator.Lang.PlcLibrary.DOLExternal;
using Siemens.Welrator.Lang.Platform.DOLExternal;
using Siemens.Welrator.Lang.Platform.DOLExternal.ConstantValueHandling;
using Siemens.Welrator.Lang.Toolbox.DotNet;
using Siemens.Welrator.Lang.Types.DOLExternal;
using Siemens.Welrator.Lang.Types.DOLExternal.RuntimeId;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.Lang.Types.DOLInternal.TypeSystem;
using Siemens.Welrator.PlcLanguages.BlockLogic.Compiler;
using Siemens.Welrator.PlcLanguages.PLInterface;
using Siemens.Welrator.PlcLanguages.PLInternal;
using Siemens.Welrator.PlcLanguages.Public.BlockInterface;
using Siemens.Welrator.PlcLanguages.Public.BlockInterface.MemoryLayout;
using Siemens.Welrator.PlcLanguages.Utilities;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;
using Section = Siemens.Welrator.Lang.BlockInterface.DOLExternal.Section;
using ParameterArea = Siemens.Welrator.Lang.BlockInterface.DOLExternal.ParameterArea;
using Location = Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus.Location;

namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
    // ReSharper disable once InconsistentNaming
    internal sealed class StringInitializer
    {
        // ReSharper disable once InconsistentNaming
        private readonly VELVOTROInfo m_PLC;
        /// <summary>
        /// Shared output of every emit call; statements are only ever added with AddFirst, so
        /// statements created later come before earlier ones.
        /// </summary>
        private readonly LinkedList<IPlusStatement> m_StatementList = new LinkedList<IPlusStatement>();
        /// <summary>
        /// Stays null for block classes outside the supported set, which turns InitTempStrings into
        /// a no-op.
        /// </summary>
        private readonly IMemberContainer m_TempSection;
        /// <summary>
        /// Taken from OnlySymbolicAccess; true selects the L_64bit layout and type-safe
        /// identifiers, false selects the L layout.
        /// </summary>
        private readonly bool m_OptimizedBlock;
        private readonly IIdentManagerExternal m_IM;

        public StringInitializer(IBlock block)
        {
            if (block == null)
            {
                throw new ArgumentNullException(nameof(block));
            }

            m_PLC = block.PLC;
            m_IM = block.IdentManager;

            // Only OB, OB_PCYCLE, DB, GDB and OB_SCAN_CONTROL blocks get their Temp section
            // resolved; for any other class m_TempSection stays null.
            BlockClass blocktype = block.Blocktype;

            // currently we only need this for those OBs, the should receive a string init call
            Boolean blockThatSupportsMultipleInitCalls = blocktype == BlockClass.OB || blocktype == BlockClass.OB_PCYCLE
                || blocktype == BlockClass.DB || blocktype == BlockClass.GDB
                || blocktype == BlockClass.OB_SCAN_CONTROL;

            m_OptimizedBlock = block.OnlySymbolicAccess;

            if (blockThatSupportsMultipleInitCalls)
            {
                // The view includes hidden elements so that hidden temporary strings are
                // initialized too, and it needs addresses and layout information because
                // GetRelativeOffset reads member offsets from it.
                ViewElements viewElement = ViewElements.IsHiddenElement | ViewElements.WithAddress | ViewElements.MemoryLayoutInformation;
                IMemberDataView md = block.BlockInterface.CreateDataView(viewElement);
                md.DisableVersioningChecks = true;
                m_TempSection = md.Children.GetBySection(Section.Temp);
            }
        }

        public IEnumerable<IPlusStatement> Statements => m_StatementList;

        public void InitTempStrings()
        {
            if (m_TempSection == null)
            {
                return;
            }

            // Optimized blocks address the temporary area through the 64-bit layout; the other
            // blocks use the 16-bit L layout.
            LocalStackStorageType lStackStorageType = m_OptimizedBlock ? LocalStackStorageType.L_64bit : LocalStackStorageType.L;
            // Starts at offset 0 because member offsets inside the Temp section are already
            // relative to the start of the local stack area.
            InitAllStrings(m_TempSection, lStackStorageType, InsertPos.Begin, 0);
        }

        /// <summary>
        /// Inits only member supplied. does not take actual allocated temp size into account.
        /// </summary>
        /// <param name="member"></param>
        /// <param name="lStackStorageType"></param>
        /// <param name="offset"></param>
        /// <param name="insertPos"></param>
        internal void InitTempStringSingleMember(IMember member, LocalStackStorageType lStackStorageType, int offset = 0, InsertPos insertPos = InsertPos.Begin)
        {
            // Non-string members and arrays of strings return without emitting anything;
            // InitTempStringsIteration still descends into their children.
            ITypeData type = member.TypeData;

            if (!type.IsAnyString || type.IsArray)
            {
                return;
            }

            IMemberLayout ml = member.MemoryLayout.Member;

            // The actual-length field is requested only for members located at PARAM_TASK_STRING;
            // for the others, EmitTempStringInitCode leaves that field out only in firmware scope
            // with type-safe access.
            bool shouldInitTazLength = NeedTazInitialization(member);

            // The final bit offset is the caller's accumulated parent offset plus the member's own
            // relative offset, and the padded bit size of the member is used to work out the
            // maximum length.
            EmitTempStringInitCode(type.OperandType, offset + GetRelativeOffset(ml, lStackStorageType), ml.BitSize
                                                        , lStackStorageType, insertPos, shouldInitTazLength);
        }

        private static bool NeedTazInitialization(IMember member)
        {
            return member.Location == Location.PARAM_TASK_STRING;
        }

        /// <summary>
        /// Uses the access's absolute offset and bit size directly, without a data view, and always
        /// asks for the actual-length field to be set.
        /// </summary>
        public void EmitTempStringInitCode_TemporaryOnly(IInterfaceAccess interfaceAccess)
        {
            if (interfaceAccess == null)
            {
                throw new ArgumentNullException(nameof(interfaceAccess));
            }

            TypeClass stringType = interfaceAccess.Type.TypeClass;
            int offset = (int)interfaceAccess.AbsOffset;
            int bitsize = (int)interfaceAccess.BitSize;
            LocalStackStorageType lStackStorageType = interfaceAccess.AccessedArea.ToLocalStackStorage();

            EmitTempStringInitCode(stringType, offset, bitsize, lStackStorageType, InsertPos.End);
        }

        public void EmitTempUDTInitCode_TemporaryOnly(IInterfaceAccess interfaceAccess)
        {
            if (interfaceAccess == null)
            {
                throw new ArgumentNullException(nameof(interfaceAccess));
            }

            // Resolves the UDT or block behind the access type so that its members can be walked;
            // this throws InvalidOperationException when the type name cannot be resolved.
            IMemberDataView dataType = FindDatatype(interfaceAccess);

            LocalStackStorageType lStackStorageType = interfaceAccess.AccessedArea.ToLocalStackStorage();
            // The absolute offset of the temporary instance becomes the base that is added to
            // every member offset inside the UDT.
            var offset = (int)interfaceAccess.AbsOffset;

            InitAllStrings(dataType, lStackStorageType, InsertPos.End, offset);
        }

        public void InitAllStrings(IMemberContainer member, LocalStackStorageType lStackStorageType, InsertPos insertPos, int offset)
        {
            foreach (IMember m in member)
            {
                InitTempStringsIteration(m, lStackStorageType, insertPos, offset);
            }
        }

        /// <summary>
        /// Because each emitted statement is prepended, walking the members backwards leaves their
        /// statements in the same order as the members themselves.
        /// </summary>
        public void InitAllStringsInReverseOrder(IMemberContainer member, LocalStackStorageType lStackStorageType, InsertPos insertPos, int offset)
        {
            foreach (IMember m in member.Reverse())
            {
                InitTempStringsIteration(m, lStackStorageType, insertPos, offset);
            }
        }

        private IMemberDataView FindDatatype(IInterfaceAccess interfaceAccess)
        {
            // Quotes are stripped from the type name before lookup, so a quoted name and an
            // unquoted name resolve to the same element.
            string name = interfaceAccess.Type.Name.RemoveQuotes(true);
            IIECPLObject uDT;

            // UDT type classes are resolved through the PLC library; any other type class is
            // resolved as a block of any class by name.
            if (interfaceAccess.Type.TypeClass == TypeClass.UDT_User_Defined_DataType)
            {
                VelvoTroLibElement libElement = m_PLC.PlcLibrary.LookupInLibrary((LookupCriteria) name);
                uDT = libElement?.ConcretePart;
            }
            else
            {
                uDT = m_PLC.Lookup.FindBlockByName(null, name, BlockClass.Any);
            }

            if (uDT == null)
            {
                throw new InvalidOperationException("failed to lookup UDT for temporary UDT: " + name);
            }

            // This view uses MinimumLimit instead of IsHiddenElement, which differs from the view
            // the constructor builds for the Temp section.
            IMemberDataView dm = uDT.BlockInterface.CreateDataView(ViewElements.MinimumLimit | ViewElements.WithAddress | ViewElements.MemoryLayoutInformation);
            dm.DisableVersioningChecks = true;

            return dm;
        }

        private void InitTempStringsIteration(IMember parent, LocalStackStorageType lStackStorageType, InsertPos insertPos = InsertPos.Begin, int offset = 0)
        {
            if (parent == null)
            {
                throw new ArgumentNullException(nameof(parent));
            }

            // skip reference types: pointer, any, timer etc.
            if (parent.TypeData.RefTo != RefToKind.None)
            {
                return;
            }

            InitTempStringSingleMember(parent, lStackStorageType, offset, insertPos);

            foreach (IMember m in parent)
            {
                // Children add the parent's relative offset only when the parent layout carries
                // offsets; otherwise they inherit the parent's accumulated offset unchanged.
                InitTempStringsIteration(m, lStackStorageType, insertPos, offset + (parent.MemoryLayout.HasOffsets ? GetRelativeOffset(parent.MemoryLayout.Member, lStackStorageType) : 0));
            }
        }

        private static int GetRelativeOffset(IMemberLayout memberLayout, LocalStackStorageType lStackStorageType)
        {
            int result;
            // L is mapped to the L_16bit layout kind and L_64bit to the L_64bit kind; any other
            // storage type throws ArgumentException.
            switch (lStackStorageType)
            {
                case LocalStackStorageType.L:
                    result = memberLayout.GetRelativeOffset(MemoryLayoutKind.L_16bit);
                    break;
                case LocalStackStorageType.L_64bit:
                    result = memberLayout.GetRelativeOffset(MemoryLayoutKind.L_64bit);
                    break;
                default:
                    throw new ArgumentException("out of range", nameof(lStackStorageType));
            }

            // A relative offset of -1 is treated as 0, so that member is placed at its parent's
            // base offset.
            if (result == -1)
            {
                result = 0;
            }

            return result;
        }

        /// <summary>
        /// Offsets and sizes are in bits. paddedSize covers the whole string including its two
        /// header fields, and srcIdent, when given, replaces the constant maximum length with a
        /// copy from another identifier.
        /// </summary>
        internal void EmitTempStringInitCode(TypeClass stringType, int offset, int paddedSize, LocalStackStorageType lsst = LocalStackStorageType.L_64bit, InsertPos insertPos = InsertPos.Begin, bool initTazLength = true, IIdent srcIdent = null)
        {
            if ((TypeClass.STRING != stringType) && (TypeClass.WSTRING != stringType))
            {
                throw new PlusExpandException("EmitTempStringInitCode called with wrong TypeClass: " + stringType);
            }

            if (paddedSize == 0)
            {
                throw new PlusExpandException("type can not have paddedSize 0.");
            }

            // STRING headers use byte-wide fields and WSTRING headers use word-wide fields, so
            // each header move is 8 or 16 bits wide.
            var maxLenBitsize = (uint)(stringType == TypeClass.STRING ? 1 * 8 : 2 * 8);
            var baseOffset = (uint)offset;
            // The actual-length field follows the maximum-length field directly, so it sits 8 or
            // 16 bits after the base offset.
            var tazLenOffset = stringType == TypeClass.STRING ? baseOffset + (1 * 8) : baseOffset + (2 * 8);
            var bitsize = (uint)paddedSize;
            // The two header fields are subtracted from the capacity. Example: a STRING of 2048
            // bits gives 2048/8-2 = 254 characters, and a WSTRING of 192 bits gives 192/16-2 = 10
            // characters.
            var maxStringLen = stringType == TypeClass.STRING ? bitsize / 8 - 2 : bitsize / 16 - 2;

            bool typeSafe = lsst == LocalStackStorageType.L_64bit;

            IPlusStatement initSt;

            IIdent replMaxLenIdent = CreateIdentTemp(maxLenBitsize, baseOffset, typeSafe);
            // The identifier is created first so that an address beyond the local stack limit
            // aborts the emit before any statement reaches the list.
            bool exceeded = (replMaxLenIdent.IdentState & IdentStates.IsExceeded) != 0;
            if (exceeded)
            {
                throw new LStackExceededExpectedException("BL_ERROR_BLOCK_LSTACK_SIZE_EXCEEDED_S71500");
            }

            if (srcIdent != null)
            {
                initSt = CreateMOVE(maxLenBitsize, replMaxLenIdent, srcIdent);
            }
            else
            {
                initSt = CreateMOVE(maxLenBitsize, replMaxLenIdent, NewConstant(TypeClass.UINT, maxStringLen));
            }

            bool isFirmwareBlock = m_PLC.PlcScope == PlcScope.Firmware;

            // Both modes prepend. With Begin, the zero-length move ends up in front of the
            // maximum-length move; with End, the maximum-length move comes first and the
            // zero-length move follows it.
            if (insertPos == InsertPos.Begin)
            {
                m_StatementList.AddFirst(initSt);

                // The actual-length field is left unset only when all three conditions hold:
                // firmware scope, no explicit request for it, and type-safe access.
                if (isFirmwareBlock && !initTazLength && typeSafe)
                {
                    // do not initialize the taz Length in fw blocks, unless the host thinks this is necessary, see Bugfix PLOEH-16273
                    return;
                }

                PlusStatement movOne = CreateMOVE(maxLenBitsize, CreateIdentTemp(maxLenBitsize, tazLenOffset, typeSafe),
                                                  NewConstant(TypeClass.UINT, 0));
                m_StatementList.AddFirst(movOne);
            }
            else
            {
                // This is the same three-part condition as in the Begin branch, inverted, so both
                // modes skip the zero-length move in exactly the same cases.
                if (!isFirmwareBlock || initTazLength || !typeSafe)
                {
                    PlusStatement movOne = CreateMOVE(maxLenBitsize, CreateIdentTemp(maxLenBitsize, tazLenOffset, typeSafe), 
                                                    NewConstant(TypeClass.UINT, 0));
                    m_StatementList.AddFirst(movOne);
                }

                m_StatementList.AddFirst(initSt);
            }
        }

        private IIdent CreateIdentTemp(uint bitsize, uint absOffset, bool typeSafe)
        {
            ParameterArea parameterArea = ParameterArea.L;

            if (typeSafe)
            {
                parameterArea = ParameterArea.L_64;
            }

            // The access is created without a name, purely from an absolute bit offset, a bit size
            // and an area, with L_64 used for type-safe access and L otherwise.
            IInterfaceAccess ia = m_IM.IdentFactory.CreateInterfaceAccess(null, absOffset, bitsize, parameterArea);

            return ia;
        }

        private static PlusStatement CreateMOVE(uint bitsize, IIdent dest, IIdent src)
        {
            // Only widths of 32, 16, 8 and 1 bits map to an operand type; any other width gives
            // TypeClass.nil, which is then set as the move's type.
            TypeClass opType = GetMoveOperandType(bitsize);
            PlusOperator plusOperator = PlusOperator.MOVE;

            // A single bit is written with ASSIGN and no explicit type, while every other width
            // uses a MOVE typed by its width.
            if (opType == TypeClass.BOOLEAN)
            {
                plusOperator = PlusOperator.ASSIGN;
            }

            var st = new PlusStatement(plusOperator);
            st.SetOperand(0, 0, dest);
            st.SetOperand(1, 0, src);

            if (opType != TypeClass.BOOLEAN)
            {
                st.Types = new[] { opType };
            }

            return st;
        }

        private static TypeClass GetMoveOperandType(uint bitsize)
        {
            var opType = TypeClass.nil;
            switch (bitsize)
            {
                case 32:
                    opType = TypeClass.DWORD;
                    break;
                case 16:
                    opType = TypeClass.WORD;
                    break;
                case 8:
                    opType = TypeClass.BYTE;
                    break;
                case 1:
                    opType = TypeClass.BOOLEAN;
                    break;
            }

            return opType;
        }

        /// <summary>
        /// Helper for creating an initialized constant with a value. Please call this function instead of CreateConstant
        /// to avoid floating point constants due to wrong/missing initialization of int64 value.
        /// </summary>
        /// <param name="type"></param>
        /// <param name="value"></param>
        /// <returns></returns>
        private IConstant NewConstant(TypeClass type, ulong value)
        {
            // The DataType defaults to UINT, and only the DINT branch changes it to DWORD. The
            // value string stays empty unless the type is CHAR or WCHAR, in which case it is taken
            // from the init info after the value has been set.
            IInitInfo initinfo = m_IM.CreateInitInfo();
            initinfo.ConstantFormat = Format.Decimal;
            initinfo.DataType = TypeClass.UINT;
            string valueStr = string.Empty;
            // The type is reduced to its base type first, so several hardware and alias types
            // share one branch; here both header values arrive as UINT and are stored as 16-bit
            // words.
            switch (type.HWTypeToBaseType())
            {
                case TypeClass.BOOLEAN:
                case TypeClass.BIT:
                    initinfo.BoolValue = value != 0;
                    break;
                case TypeClass.INT:
                    // The double cast keeps only the low 16 bits and reinterprets them as signed,
                    // so 65535 becomes -1.
                    initinfo.S7IntVal = (short)(ushort)value;
                    break;
                case TypeClass.DINT:
                case TypeClass.baseDINT:
                    initinfo.DataType = TypeClass.DWORD;
                    initinfo.DintVal = (int)value;
                    break;
                case TypeClass.CHAR:
                    initinfo.ByteValue = (byte)value; // this changes the type to byte so no differenc for encoding
                    valueStr = initinfo.ValueString;
                    break;
                case TypeClass.BYTE:
                case TypeClass.USINT:
                case TypeClass.byteType:
                    initinfo.ByteValue = (byte)value;
                    break;
                case TypeClass.SINT:
                    initinfo.SIntValue = (sbyte)(byte)value;
                    break;
                case TypeClass.WCHAR:
                    initinfo.WordVal = (ushort)value;
                    valueStr = initinfo.ValueString;
                    break;
                case TypeClass.WORD:
                case TypeClass.DATE:
                case TypeClass.S5TIME:
                case TypeClass.date_and_time_of_day:
                case TypeClass.COUNTER:
                case TypeClass.TIMER:
                case TypeClass.UINT:
                case TypeClass.wordType:
                    initinfo.WordVal = (ushort)value;
                    break;
                case TypeClass.BLOCK_FB:
                case TypeClass.BLOCK_FC:
                case TypeClass.String_Index:
                case TypeClass.WString_Index:
                case TypeClass.String_Len:
                case TypeClass.WString_Len:
                    initinfo.WordVal = (ushort)value;
                    break;
                case TypeClass.DWORD:
                case TypeClass.Time_of_Day:
                case TypeClass.Time:
                case TypeClass.dwordType:
                case TypeClass.UDINT:
                case TypeClass.TON_TIME:
                    initinfo.DwordVal = (uint)value;
                    break;
                case TypeClass.Real_Time:
                    initinfo.DwordVal = (uint)value;
                    break;
                case TypeClass.dataAreaOffsetType:
                case TypeClass.LINT:
                case TypeClass.ULINT:
                case TypeClass.nil:
                case TypeClass.LWORD:
                case TypeClass.LTIME:
                case TypeClass.LTime_of_Day:
                case TypeClass.LDT:
                    initinfo.Value64 = value;
                    break;
                case TypeClass.REAL:
                    // The low 32 bits of the value are reinterpreted as an IEEE single bit pattern
                    // rather than converted numerically, so 0x3F800000 gives 1.0.
                    initinfo.RealVal = BitConverter.ToSingle(BitConverter.GetBytes((uint)value), 0);
                    break;
                case TypeClass.LREAL:
                    initinfo.LRealVal = BitConverter.ToDouble(BitConverter.GetBytes(value), 0);
                    break;
                default:
                    // Any base type that is not listed is rejected with an exception instead of
                    // producing a constant with no value set.
                    throw new BlockLogicException("Unknown type: " + type);
            }

            IConstant constant = m_IM.IdentFactory.CreateConstant(null, valueStr, initinfo);

            return constant;
        }
    }
}
