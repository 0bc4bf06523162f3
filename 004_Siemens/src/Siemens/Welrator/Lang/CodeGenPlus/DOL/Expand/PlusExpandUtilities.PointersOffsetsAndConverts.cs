using Siemens.Automation.Basics.DataType.DOLExternal;
using Siemens.Automation.Basics.Utilities.Graph;
using Siemens.Welrator.Lang.BlockInterface.DOLExternal;
using Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.DebugInfo;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Workflow;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Workflow;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.Lang.Types.DOLInternal.TypeSystem;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.BlockLogic.Info;
using Siemens.Welrator.PlcLanguages.BlockLogic.LifetimeAnalysis;
using Siemens.Welrator.PlcLanguages.IdentManager;
using Siemens.Welrator.PlcLanguages.PLInterface;
using Siemens.Welrator.PlcLanguages.Public.BlockInterface;
using Siemens.Welrator.PlcLanguages.Public.BlockInterface.MemoryLayout;
using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Welrator.Lang.CodeGenPlus.Impl.BlockLogic.Compiler;
using Siemens.Welrator.PlcLanguages.BlockLogic.Compiler.Util.Extensions;
using Siemens.Welrator.PlcLanguages.Utilities;
using Siemens.Welrator.PlcLanguages.BlockLogic.Compiler;
using Siemens.Welrator.PlcLanguages.BlockLogic.Interface.Implementation;
using Siemens.Welrator.Lang.CodeGenPlus.DOL.Expand;
using Siemens.Welrator.Lang.CodeGenPlus.DOL.Expand.Util;
using Siemens.Welrator.Lang.CodeGenPlus.Internal.DerivedObjects;
using Siemens.Welrator.PlcLanguages.BlockLogic.Compiler.PlusExpandService;

namespace Siemens.Welrator.Lang.CodeGenPlus.DOL.Expand
{
    public partial class PlusExpandUtilities : IPlusExpandUtilities
    {
        bool IPlusExpandUtilities.IsStruct(TypeClass type)
        {
            return IsStruct(type);
        }

        bool IPlusExpandUtilities.IsTypeSafe(ParameterArea paramArea)
        {
            return IsTypeSafe(paramArea);
        }

        bool IPlusExpandUtilities.IsMoveMemAllowed(Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.IIdent ident)
        {
            return IsMoveMemAllowed(ident);
        }

        int IPlusExpandUtilities.GetPaddedSize(int actualSize)
        {
            return GetPaddedSize(actualSize);
        }

        TypeClass IPlusExpandUtilities.GetBasicType(TypeClass operandType)
        {
            return GetBasicType(operandType);
        }

        /// <summary>
        /// Returns the data block pointer number for DB1
        /// </summary>
        /// <returns>pointer number for the expand operation</returns>
        internal static int GetDB1Ptr()
        {
            // Pointer number 0 belongs to DB1 and 1 to DB2; the instance pointer numbers start at
            // 2 after them.
            return 0;
        }

        /// <summary>
        /// Returns the data block pointer number for DB2
        /// </summary>
        /// <returns>pointer number for the expand operation</returns>
        internal static int GetDB2Ptr()
        {
            return 1;
        }

        /// <summary>
        /// Copy the lifetime end of the scrStatement to the dest Statement
        /// </summary>
        /// <param name="scrStatement"></param>
        /// <param name="destStatement"></param>
        internal static void CopyEndLifetimes(IPlusStatement scrStatement, IPlusStatement destStatement)
        {
            // End lifetimes are copied only when there are some, so a statement with none gets
            // nothing added.
            if ((scrStatement.LifetimeEnds != null) && (scrStatement.LifetimeEnds.Count > 0))
            {
                destStatement.AddEndLifetime(scrStatement.LifetimeEnds);
            }
        }

        /// <summary>
        /// Returns the instance pointer number for parmeter area
        /// </summary>
        /// <param name="paramArea">DOLExternal.ParameterArea</param>
        /// <returns>pointer number for the expand operation</returns>
        internal static int GetInstancePointerNumber(ParameterArea paramArea)
        {
            // Only the input, output and in-out starts have pointer numbers, 2 to 4, which follow
            // the data block pointer numbers 0 and 1.
            int returnValue;
            switch (paramArea)
            {
                case ParameterArea.InStart:
                    returnValue = 2;
                    break;
                case ParameterArea.OutStart:
                    returnValue = 3;
                    break;
                case ParameterArea.InOutStart:
                    returnValue = 4;
                    break;
                default:
                    //Should not get here as this error would be caught during the semantic checks
                    throw new PlusExpandException("Area not allowed: " + paramArea.ToString());
            }
            return returnValue;
        }

        /// <summary>
        /// Return the top level start offset in bits for the derived object of an IAccessObject
        /// </summary>
        /// <param name="storage">The IAccessObject SimaticStorage</param>
        /// <param name="identManager">used to find the parent if the parent is a temp</param>
        /// <returns>Absolute start offset in bits of the DB piece </returns>
        internal static uint GetParentOffset(ISimaticStorageExtended storage, IIdentManager identManager)
        {

            IIdent parent;

            if (storage == null)
            {
                throw new ArgumentNullException("storage");
            }


            if (storage is IGlobalAccess)
            {
                {
                    IGlobalAccess gAccess = storage as IGlobalAccess;

                    // If the Ident is a direct DBx type
                    var dbBlock = identManager.Get(gAccess.DBRefID) as IDBBlock;
                    // A direct DBx block with exactly two access levels and no indices on the
                    // second one addresses the block as a whole, so its offset comes from the
                    // block itself.
                    switch (dbBlock?.Type.TypeClass)
                    {
                        case TypeClass.DB_DINT:
                        case TypeClass.DB_UDINT:
                        case TypeClass.DB_DWORD:
                        case TypeClass.DB_REAL:
                        case TypeClass.DB_TIME:
                        case TypeClass.DB_WORD:
                        case TypeClass.DB_UWORD:
                        case TypeClass.DB_INT:
                        case TypeClass.DB_UINT:
                        case TypeClass.DB_CHAR:
                        case TypeClass.DB_USINT:
                        case TypeClass.DB_BOOL:
                        case TypeClass.DB_SINT:
                        case TypeClass.DB_BYTE:
                        case TypeClass.DB_DATE:
                            if (gAccess.AccessObjects != null &&
                                gAccess.AccessObjects.Length == 2 &&
                                gAccess.AccessObjects[1].RefIdIndices.Length == 0
                               )
                            {
                                // The temporary parent ident is re-read as the data block in order
                                // to reach its block logic and attributes.
                                parent = identManager.IdentFactory.GetTempParentIdent(gAccess);
                                dbBlock = parent as IDBBlock;
                                IDataBlock db = dbBlock?.GetBlockBL() as IDataBlock;
                                if (db == null)
                                {
                                    parent?.DeleteReference();
                                    throw new PlusExpandException("DBBlock Ident not valid.");
                                }

                                bool isSymOnly = db.OnlySymbolicAccess;
                                bool isOptimized = db.GetBlockAttribute(BlockAttribute.Optimized);

                                // Only a block that is both symbolic-only and optimized has a
                                // separate volatile data area; its start bit offset is returned,
                                // otherwise the block starts at 0.
                                if (isSymOnly && isOptimized)
                                {
                                    var memberData = dbBlock.GetMemberDataView();

                                    if (memberData == null)
                                    {
                                        var error = new PlusExpandException("GetMemberDataView returned null for ident RefId: " +
                                                                      dbBlock.RefId);
                                        parent.DeleteReference();
                                        throw error;
                                    }


                                    Siemens.Welrator.PlcLanguages.Public.BlockInterface.MemoryLayout.IBlockMemorySizes
                                        stats = memberData.BlockMemoryLayout.Block;


                                    uint volatileStart = (uint)stats.VolatileRealmStartOfDataBitoffset;
                                    parent.DeleteReference();
                                    return volatileStart;
                                }
                                else
                                {
                                    parent.DeleteReference();
                                    return 0;
                                }
                            }
                            // Any other shape of DBx access, or any other block type, falls
                            // through to the general rules below.
                            break;

                        default:
                            break;
                    }
                }
            }

            // A string character with a constant index gets its offset by adding up the offsets of
            // every level except the last, then the last level's relative bit offset.
            if (storage.IsStringChar
                && storage.HasIndex == HasIndex.Indexed
                && !IsVariableIndexedAccess(storage))
            {
                uint relOffset = 0;

                for (int i = 0; i < storage.AccessObjects.Length - 1; i++)
                {
                    uint offset = PlusExpandStaticUtilities.GetOffsetForAccessLevel(storage.AccessObjects[i]);
                    relOffset = relOffset + offset;
                }

                relOffset = relOffset + storage.AccessObjects[storage.AccessObjects.Length - 1].RelBitOffset;

                // Set the relative offset to the top level identifier in the base access object
                return relOffset;
            }
            else if (
                storage.IsStringChar
                && storage.HasIndex == HasIndex.NotIndexed
                && storage.AccessObjects[storage.AccessObjects.Length - 1].RefIdIndices != null
                && storage.AccessObjects[storage.AccessObjects.Length - 1].RefIdIndices.Length >= 2
                //For now only Data Blocks should be here. (Data Blocks have actualTableAccessMode ParameterArea.Unset)
                )
            {
                var member = storage.GetMember();
                var memoryLayout = member.MemoryLayout;
                return (uint)(PlusExpandStaticUtilities.GetFixedTotalOffset(storage) - memoryLayout.Member.Relative);
            }
            else
            {
                // In every other case the offset is taken from the temporary parent ident of the
                // access.
                parent = identManager.IdentFactory.GetTempParentIdent(storage);

                if (parent is ISimaticStorageExtended)
                {
                    uint off = 0;

                    ISimaticStorageExtended parentStorage = parent as ISimaticStorageExtended;

                    // The absolute offset is read before the reference is released, because the
                    // parent is not used after it is deleted.
                    off = parentStorage.AbsOffset;

                    // Don't need parent anymore
                    // Delete temp IIdent
                    parent.DeleteReference();
                    parent = null;

                    if (parentStorage is IInterfaceAccess)
                    {  // IF the storage is not supported in the Type Safe storage
                       // and is embedded in a struct that is not, set the offset from the top of the struct
                       // Need to offset with the offset to the interface variable
                        if (!IsTypeSafe(parentStorage.AccessedArea) &&
                                parentStorage.Section == Section.Temporaries &&
                                IsStruct(parentStorage.TopType))
                        {

                            off = ((IInterfaceAccess)parentStorage).RelOffset;
                        }
                        else
                        {
                            // The areas which are type safe are addressed based on the | DBx |IDBxxx | NODATA | offset form.
                            off = off + ((IInterfaceAccess)parentStorage).RelOffset;
                        }
                    }


                    return off;
                }
            }

            //this should never occur since we always have a parent
            throw new IdentManagerException("Parent Ident is not valid.");
        }

        /// <summary>
        /// Detects whether the statement is a write stringchar
        /// </summary>
        /// <param name="operation">PlusOperator for the statement</param>
        /// <returns></returns>
        internal static bool IsStringCharWriteOperation(PlusOperator operation)
        {
            return (operation == Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus.PlusOperator.WRITE_STRING_CHAR);
        }

        /// <summary>
        /// Detects whether the statement is a read stringchar
        /// </summary>
        /// <param name="operation">PlusOperator for the statement</param>
        /// <returns></returns>
        internal static bool IsStringCharReadOperation(PlusOperator operation)
        {
            return (operation == Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus.PlusOperator.READ_STRING_CHAR);
        }

        /// <summary>
        /// Certain conversions do not need to be generated because they are resolved
        /// in PLC in some other way. In such cases the LADBuilder should not create them.
        /// </summary>
        /// <param name="sourceType">The source type</param>
        /// <param name="destType">The destination type</param>
        /// <returns>True - if constant conversion should be ignored</returns>
        internal static bool IgnoreConstantConvert(TypeClass sourceType, TypeClass destType)
        {
            // Some conversions are resolved in the PLC
            if (destType == TypeClass.BOOL)
            {
                return true;
            }

            // Conversions between REAL and LREAL in either direction are skipped as well.
            if ((sourceType == TypeClass.REAL) || (sourceType == TypeClass.LREAL))
            {
                if ((destType == TypeClass.REAL) || (destType == TypeClass.LREAL))
                {
                    // Real lreal conversions do not need to be done, so ignore this constant conversion
                    return true;
                }
            }

            // String to char conversions are resolved in the PLC
            if ((sourceType == TypeClass.STRING && destType == TypeClass.CHAR)
                || sourceType == TypeClass.WSTRING && destType == TypeClass.WCHAR)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Certain conversions need to be generated because they are not resolved
        /// in PLC in any other way. Such as when conversation is between 2 operands
        /// of same size but different type.
        /// </summary>
        /// <param name="sourceType">The source type</param>
        /// <param name="destType">The destination type</param>
        /// <returns>True - if conversion should be created</returns>
        internal static bool IsConvertNeeded(TypeClass sourceType, TypeClass destType)
        {
            // Only a difference in bit size forces a conversion; types of equal width are used as
            // they are, even when they differ in kind.
            if (ParserUtilities.TypeToBitSize(sourceType) != ParserUtilities.TypeToBitSize(destType))
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Convert the unordered type to an ordered type
        /// </summary>
        /// <param name="unorderedType">Unordered type</param>
        /// <returns>The corresponding ordered type</returns>
        internal static TypeClass GetOrderedType(TypeClass unorderedType)
        {
            // Bit-string types map to the unsigned integer of the same width; every other type is
            // returned unchanged.
            switch (unorderedType)
            {
                case TypeClass.BYTE:
                    return TypeClass.USINT;
                case TypeClass.DWORD:
                    return TypeClass.UDINT;
                case TypeClass.WORD:
                    return TypeClass.UINT;
                case TypeClass.LWORD:
                    return TypeClass.ULINT;
                default:
                    return unorderedType;
            }
        }

        /// <summary>
        /// Get the index for the operand on an index string char
        /// </summary>
        /// <param name="complexAccess">The structured access</param>
        /// <param name="identManager">Identmanager is used to look up the index </param>
        /// <returns>The index into the string char</returns>
        internal static int GetCharPos(ISimaticStorage complexAccess, IIdentManager identManager)
        {
            if (!complexAccess.IsStringChar)
            {
                throw new PlusExpandException("Not a indexed string access.");
            }

            // First get the rel offset from the last base level
            int[] arrayInd = complexAccess.BaseAccessObjects[complexAccess.BaseAccessObjects.Length - 1].RefIdIndices;
            // The character index is the last entry in the index list of the last base access
            // level.
            int refIdIndex = arrayInd[arrayInd.Length - 1];
            IIdent charId = identManager.Get(refIdIndex);

            // The operand index should be a constant
            if (!(charId is IConstant))
            {
                throw new PlusExpandException("Index is not a constant.");
            }

            // Return the index
            return ((IConstant)charId).ConstantValue.DintVal;
        }

        /// <summary>
        /// For the type int in sint, int, dint or usint, uint , udint try to 
        /// convert to the one in the allowed types. This is for instr idx operation
        /// which only works for "unsigned integers up to 32 bits"
        /// </summary>
        /// <param name="currentType">Current type class</param>
        /// <param name="allowedTypes">List of allowed types</param>
        /// <returns>The converted type if succeeded otherwise invalid type</returns>
        internal static TypeClass ConvertIntType(TypeClass currentType, List<TypeClass> allowedTypes)
        {
            // Each signed type is only swapped for its unsigned type of the same width, never for
            // a wider one; if that type is not allowed, INVALID is returned.
            switch (currentType)
            {
                case TypeClass.SINT:
                    if (allowedTypes.Contains(TypeClass.USINT))
                    {
                        return TypeClass.USINT;
                    }
                    break;

                case TypeClass.INT:
                    if (allowedTypes.Contains(TypeClass.UINT))
                    {
                        return TypeClass.UINT;
                    }
                    break;

                case TypeClass.DINT:
                    if (allowedTypes.Contains(TypeClass.UDINT))
                    {
                        return TypeClass.UDINT;
                    }
                    break;

                case TypeClass.LINT:
                    if (allowedTypes.Contains(TypeClass.ULINT))
                    {
                        return TypeClass.ULINT;
                    }
                    break;
            }

            // Not found the valid type return invalid
            return TypeClass.INVALID;
        }

        internal static ulong GetConstantValue(IConstant constant)
        {
            ulong countValue = 0;

            // Get the count value based on the type of the constant
            switch (constant.Type.TypeClass)
            {
                case TypeClass.BYTE:
                    {
                        countValue = constant.ConstantValue.ByteValue;
                        break;
                    }
                case TypeClass.SINT:
                    {
                        countValue = (ulong)constant.ConstantValue.SIntValue;
                        break;
                    }
                case TypeClass.USINT:
                    {
                        countValue = constant.ConstantValue.USIntValue;
                        break;
                    }
                case TypeClass.INT:
                    {
                        countValue = (ulong)constant.ConstantValue.S7IntVal;
                        break;
                    }
                case TypeClass.UINT:
                    {
                        countValue = constant.ConstantValue.UIntVal;
                        break;
                    }
                case TypeClass.DINT:
                    {
                        countValue = (ulong)constant.ConstantValue.DintVal;
                        break;
                    }
                case TypeClass.UDINT:
                    {
                        countValue = constant.ConstantValue.UDintVal;
                        break;
                    }
                case TypeClass.LINT:
                    {
                        countValue = (ulong)constant.ConstantValue.LIntVal;
                        break;
                    }
                case TypeClass.ULINT:
                    {
                        countValue = constant.ConstantValue.ULIntVal;
                        break;
                    }
                // Only integer-like types are accepted as a count; any other type raises an expand
                // exception.
                default:
                    {
                        // Invalid count type
                        throw new PlusExpandException("Count type not valid.");
                    }
            }
            return countValue;
        }

        /// <summary>
        /// Checks if the move blk or move blk variable statement with a valid counter.
        /// If the counter value is smaller than or equal to the size of source and destination the move blk
        /// can be replaced with a move operation
        /// Check for the constant count and size of gather scatter with size from plausibility
        /// </summary>
        /// <param name="plusStatement"></param>
        /// <returns></returns>
        internal static bool IsScatterGatherOrMoveBlkWithValidCount(IPlusStatement plusStatement)
        {
            if ((plusStatement.Operation == PlusOperator.BLKMOVE) ||
                (plusStatement.Operation == PlusOperator.BLKMOVE_BYVALUE))
            {
                // Operand order is fixed: destination first, then source, then count.
                IIdent count = plusStatement.Operands[2].Operand;
                IIdent source = plusStatement.Operands[1].Operand;
                IIdent dest = plusStatement.Operands[0].Operand;
                TypeClass moveMemUnit = TypeClass.INVALID;

                // Only storage accesses and data blocks carry a bit size that can be checked; any
                // other operand makes the check fail.
                if (!(dest is Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.ISimaticStorage) &&
                    !(dest is IDBBlock))
                {
                    return false;
                }

                if (!(source is Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.ISimaticStorage) &&
                    !(source is IDBBlock))
                {
                    return false;
                }

                // A non-constant count can never be checked here, so such moves always return
                // false.
                if (count is IConstant)
                {
                    IBaseIdentManager identManager = dest.IdentManager;

                    // For a by-value move the unit is a byte only when both operands are
                    // byte-addressable bools; otherwise each counted element is a single bit.
                    if (plusStatement.Operation == PlusOperator.BLKMOVE_BYVALUE)
                    {
                        if ((((ISimaticStorage)source).IsByteBool) && (((ISimaticStorage)dest).IsByteBool))
                        {
                            moveMemUnit = TypeClass.BYTE;
                        }
                        else
                        {
                            moveMemUnit = TypeClass.BOOL;
                        }
                    }
                    else
                    {
                        // For a plain block move the element type of the statement decides the
                        // unit.
                        moveMemUnit = plusStatement.Types[0];
                    }

                    IConstant countConst = count as IConstant;

                    ulong countValue = GetConstantValue(countConst);

                    // The count is scaled by the move unit's bit size, so a count of 4 with a BYTE
                    // unit gives 32 bits; an unchecked product can wrap for very large constant
                    // counts.
                    ulong countInBits = countValue * moveMemUnit.TypeToBitsize();


                    // The block fits without further checks when the moved bits do not exceed the
                    // smaller of the two operand sizes; for example 10 INT elements are 160 bits,
                    // which fits when both operands are at least 160 bits.
                    ulong destBitSize = ((IOperand)source).BitSize < ((IOperand)dest).BitSize
                        ? ((IOperand)source).BitSize
                        : ((IOperand)dest).BitSize;
                    if (countInBits <= destBitSize)
                    {
                        return true;
                    }
                    else
                    {
                        ulong sourceBitAvail = 0, destBitAvail = 0;
                                // Check if the source is a data block or an access variable
                        if (source is ISimaticStorage && !(source is IAbsoluteGlobalAccess))
                        {
                            // Check if access not variable or variable indexed
                            var lastLevel = ((ISimaticStorage)source).BaseAccessObjects[((ISimaticStorage)source).BaseAccessObjects.Length - 1];
                            // With a variable index the start position is unknown at compile time,
                            // so the available space cannot be computed.
                            if (LevelHasVarIndex(lastLevel, identManager))
                            {
                                return false;
                            }
                            else
                            {
                                // For this type of structure 'FBTest--&DB'.UDT'.string' where last indices array is null and empty no need 
                                // to selects RefIdIndices[1].
                                if (lastLevel.RefIdIndices == null || lastLevel.RefIdIndices.Length == 0)
                                {
                                    sourceBitAvail = ((IOperand)source).BitSize;
                                }
                                else
                                {
                                    var member = ((ISimaticStorage)source).GetMember();
                                    var parentMem = (member.Parent as IMember);

                                    // A parent with dynamic dimensions has no fixed size at this
                                    // point, so no fit can be proved and the move is kept as a
                                    // block move.
                                    if (TypeDataUtilities.ContainsDynamicDimensions(parentMem.TypeData))
                                    {
                                        return false;
                                    }

                                    // The space available runs from this member's relative offset
                                    // to the end of its parent member; for example a parent of 800
                                    // bits with the member at relative 160 leaves 640 bits.
                                    sourceBitAvail = (ulong)(parentMem.MemoryLayout.Member.BitSize - member.MemoryLayout.Member.Relative);
                                }
                            }
                        }
                        else
                        {
                            sourceBitAvail = ((IOperand)source).BitSize;
                        }
                        if (dest is ISimaticStorage && !(dest is IAbsoluteGlobalAccess  ))
                        {
                            // Check if access is pointer, variable access or variable indexed
                            var lastLevel = ((ISimaticStorage)dest).BaseAccessObjects[((ISimaticStorage)dest).BaseAccessObjects.Length - 1];
                            if (LevelHasVarIndex(lastLevel, identManager))
                            {
                                return false;
                            }
                            else
                            {
                                // For this type of structure 'FBTest--&DB'.UDT'.string' where last indices array is null and empty no need 
                                // to selects RefIdIndices[1].
                                if (lastLevel.RefIdIndices == null || lastLevel.RefIdIndices.Length == 0)
                                {
                                    destBitAvail = ((IOperand)dest).BitSize;
                                }
                                else
                                {
                                    var member = ((ISimaticStorage)dest).GetMember();
                                    var parentMem = (member.Parent as IMember);

                                    if (TypeDataUtilities.ContainsDynamicDimensions(parentMem.TypeData))
                                    {
                                        return false;
                                    }

                                    destBitAvail = (ulong)(parentMem.MemoryLayout.Member.BitSize - member.MemoryLayout.Member.Relative);
                                    }
                            }
                        }
                        else
                        {
                            destBitAvail = ((IOperand)dest).BitSize;
                        }
                        var minBitAvail = sourceBitAvail < destBitAvail
                            ? sourceBitAvail
                            : destBitAvail;
                        // Only when the count fits into the smaller of both available spaces is
                        // the move reported as valid.
                        if (countInBits <= minBitAvail)
                        {
                            return true;
                        }
                    }
                }
            }
            else if (plusStatement.Operation == PlusOperator.MOVE_VARIABLE)
            {
                return false;
            }
            return false;
        }

        /// <summary>
        /// Checks if this is a Stringchar access or a Stringchar indirect/pointer access
        /// </summary>
        /// <param name="formalParameter">Formal parameter information</param>
        /// <param name="actualParameter">Actual parameter information</param>
        /// <returns>true if it is a string char access otherwise false</returns>
        internal static bool IsStringCharCopy(FormalAccessInfo formalParameter, ActualAccessInfo actualParameter)
        {
            // check if the actual parameter is a null pointer, return false
            if (actualParameter.ActualMatrixType == ActualParameterType.ActParaNull)
            {
                return false;
            }

            // if the actual operand is not a constant but a static char and the formal operand is a 
            // dynamic char type then convert
            if (!(actualParameter.Operand is IConstant))
            {
                if (formalParameter.Type == TypeClass.STRING || formalParameter.Type == TypeClass.WSTRING)
                {
                    if (actualParameter.Type == TypeClass.CHAR || actualParameter.Type == TypeClass.WCHAR)
                    {
                        return true;
                    }
                }
            }

            // special case for overloaded instructions with formal dynamic char and actual parameter doesn't have the static type
            // overload. For case "INT_TO_STRING(FBTest.DynChar, var)"
            const int symbolicConstantFlag = 0x20;
            if (actualParameter.Operand is IConstant && ((int)((IConstant)actualParameter.Operand).ConstantValue.ConstantFormatFlags & symbolicConstantFlag) != 0)  // Symbolic constant
            {
                if (formalParameter.Type == TypeClass.CHAR || formalParameter.Type == TypeClass.WCHAR)
                {
                    if (actualParameter.Type == TypeClass.STRING || actualParameter.Type == TypeClass.WSTRING)
                    {
                        return true;
                    }
                }
            }
            else if (!(actualParameter.Operand is IConstant))
            {
                if (formalParameter.Type == TypeClass.CHAR || formalParameter.Type == TypeClass.WCHAR)
                {
                    if (actualParameter.Type == TypeClass.STRING || actualParameter.Type == TypeClass.WSTRING)
                    {
                        return true;
                    }
                }
            }


            // Apart from the cases above, only an actual string character access passed to a char
            // or string formal is a copy.
            if (actualParameter.IsStringChar == false)
            {
                return false;
            }

            switch (formalParameter.FormalMatrixType)
            {
                case FormalParameterType.FormParaChar:
                case FormalParameterType.FormParaString:
                case FormalParameterType.FormParaLChar:
                case FormalParameterType.FormParaWChar:
                case FormalParameterType.FormParaWString:
                case FormalParameterType.FormParaDynChar:
                    return true;
                default:
                    return false;
            }
        }
    }
}
