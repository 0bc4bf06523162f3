using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.PlcLanguages.BlockLogic;


namespace Siemens.Welrator.Lang.CodeGenPlus.DOL.Expand
{
    /// <summary>
    /// the base statment expand class
    /// </summary>
    public partial class PlusExpandBase
    {
        /// <summary>
        /// Shifts a bit into the result register(BIT).
        /// </summary>
        /// <param name="conditional">True, if it's a conditional command.</param>
        /// <param name="destAccess">destination subelement.</param>
        /// <param name="sourceType">type of source value.</param>
        /// <param name="sourceAccess">source subelement.</param>
        /// <param name="position">position of the subelement.</param>
        /// <returns>the decoded part of the entry.</returns>
        protected IPlusStatement CreateBIT(bool conditional, IIdent destAccess, TypeClass sourceType, IIdent sourceAccess, int position)
        {
            // Flags stay Undef unless the command is conditional.
            OperationFlag flags = OperationFlag.Undef;
            if (conditional)
            {
                flags = OperationFlag.Cond;
            }

            // The position goes in as a two-width Uint constant. Only the source type and Uint
            // appear in the type array, with no destination type.
            IPlusStatement plusStatement = NewPlusStatement(PlusOperator.BIT, flags, TypeArray(sourceType, TypeClass.Uint), new IIdent[3]
            {
                destAccess,
                sourceAccess,
                NewNativeConstant(TypeClass.Uint, OperandWidth.Two, position)
            });
            return plusStatement;
        }

        /// <summary>
        /// Sets a subelement into the result (dest)
        /// </summary>
        /// <param name="conditional">True, if it's a conditional command.</param>
        /// <param name="eno">True, if the next operand (ENO) should take back to
        /// the input (CTEN is required).</param>
        /// <param name="destType">type of destination value.</param>
        /// <param name="destAccess">destination subelement.</param>
        /// <param name="sourceType">type of source value.</param>
        /// <param name="sourceAccess">source subelement.</param>
        /// <param name="position">position of the subelement.</param>
        /// <param name="accessLen">length of the access.</param>
        /// <returns>the decoded part of entry.</returns>
        protected IPlusStatement CreateSET_SLICE(bool conditional, bool eno, TypeClass destType, IIdent destAccess, TypeClass sourceType, IIdent sourceAccess, int position, int accessLen)
        {
            // Cond is assigned first and Eno is ORed in after it, so both can be set together.
            // With neither set, the flags stay Undef.
            OperationFlag flags = OperationFlag.Undef;
            if (conditional)
            {
                flags = OperationFlag.Cond;
            }

            if (eno)
            {
                flags |= OperationFlag.Eno;
            }

            // Operand order is destination, source, position, then access length. Both numbers are
            // two-width Uint constants.
            IPlusStatement plusStatement = NewPlusStatement(PlusOperator.SET_SLICE, flags, TypeArray(destType, sourceType, TypeClass.Uint), new IIdent[4]
            {
                destAccess,
                sourceAccess,
                NewNativeConstant(TypeClass.Uint, OperandWidth.Two, position),
                NewNativeConstant(TypeClass.Uint, OperandWidth.Two, accessLen)
            });
            return plusStatement;
        }

        /// <summary>
        /// Sets/resets a bit into the result (dest, A, N).
        /// </summary>
        /// <param name="conditional">True, if it's a conditional command.</param>
        /// <param name="destType">type of destination value.</param>
        /// <param name="destAccess1">destination subelement.</param>
        /// <param name="source1">bit value.</param>
        /// <param name="position">position of the RLO.</param>
        /// <returns>the decoded part of entry.</returns>
        protected IPlusStatement CreateSET_BIT(bool conditional, TypeClass destType, IIdent destAccess1, IIdent source1, int position)
        {
            OperationFlag flags = OperationFlag.Undef;
            if (conditional)
            {
                flags = OperationFlag.Cond;
            }

            // The type array lists the destination type and Uint for the position constant.
            IPlusStatement plusStatement = NewPlusStatement(PlusOperator.SET_BIT, flags, TypeArray(destType, TypeClass.Uint), new IIdent[3]
            {
                destAccess1,
                source1,
                NewNativeConstant(TypeClass.Uint, OperandWidth.Two, position)
            });
            return plusStatement;
        }

        /// <summary>
        /// Tests if the address in the local pointer is 0.
        /// </summary>
        /// <param name="conditional"> True, if it's a conditional instruction.</param>
        /// <param name="localPtr">Local pointer.</param>
        /// <returns>the decoded part of the entry.</returns>
        /// <exception cref="T:System.ArgumentNullException">if localPtr is null.</exception>
        /// <exception cref="T:Siemens.Welrator.PlcLanguages.BlockLogic.PlusExpandException">if localPtr is not pointer.</exception>
        protected IPlusStatement CreateNADDR_NIL(bool conditional, INativeIdent localPtr)
        {
            if (localPtr == null)
            {
                throw new ArgumentNullException("localPtr");
            }
            // Only local idents count as pointers.
            if (localPtr.Location != Location.Local)
            {
                throw new PlusExpandException("Not a pointer.");
            }

            // A conditional check emits NEQ_PTR, and an unconditional check emits EQ_PTR. Both
            // take the pointer as their only operand and carry no type array.
            if (conditional)
            {
                return NewPlusStatement(PlusOperator.NEQ_PTR, null, new IIdent[1] { localPtr });
            }
            return NewPlusStatement(PlusOperator.EQ_PTR, null, new IIdent[1] { localPtr });
        }

        /// <summary>
        /// Loads the bit value from the I/O area
        /// </summary>
        /// <param name="src">the source of data.</param>
        /// <returns>the decoded part of the entry.</returns>
        /// <exception cref="T:System.ArgumentNullException">if src is null.</exception>
        protected IPlusStatement CreateLD_BOOL(IIdent src)
        {
            if (src == null)
            {
                throw new ArgumentNullException("src");
            }
            return NewPlusStatement(PlusOperator.LD_BOOL, null, new IIdent[1]
            {
                src
            });
        }

        /// <summary>
        /// Processes a bit operation AND in the register.
        /// </summary>
        /// <param name="src">the source of data.</param>
        /// <returns>the decoded part of the entry.</returns>
        /// <exception cref="T:System.ArgumentNullException">if src is null.</exception>
        protected IPlusStatement CreateA_BOOL(IIdent src)
        {
            if (src == null)
            {
                throw new ArgumentNullException("src");
            }
            return NewPlusStatement(PlusOperator.A_BOOL, null, new IIdent[1]
            {
                src
            });
        }

        /// <summary>
        /// Processes a bit operation XOR in the register.
        /// </summary>
        /// <param name="src">the source of data.</param>
        /// <returns>the decoded part of the entry.</returns>
        /// <exception cref="T:System.ArgumentNullException">if src is null.</exception>
        protected IPlusStatement CreateX_BOOL(IIdent src)
        {
            if (src == null)
            {
                throw new ArgumentNullException("src");
            }
            return NewPlusStatement(PlusOperator.X_BOOL, null, new IIdent[1]
            {
                src
            });
        }

        /// <summary>
        /// Processes a XOR operation between two arbitrary variables (in dest).
        /// </summary>
        /// <param name="conditional">True, if it's a conditional command.</param>
        /// <param name="type">type of arguments.</param>
        /// <param name="dest">destination of data.</param>
        /// <param name="src1">the source of data.</param>
        /// <param name="src2">the source of data.</param>
        /// <returns>the decoded part of the entry.</returns>
        /// <exception cref="T:System.ArgumentNullException">if dest, src1, src2 is null.</exception>
        protected IPlusStatement CreateXOR(bool conditional, TypeClass type, IIdent dest, IIdent src1, IIdent src2)
        {
            if (dest == null)
            {
                throw new ArgumentNullException("dest");
            }
            if (src1 == null)
            {
                throw new ArgumentNullException("src1");
            }
            if (src2 == null)
            {
                throw new ArgumentNullException("src2");
            }

            OperationFlag flags = OperationFlag.Undef;
            if (conditional)
            {
                flags = OperationFlag.Cond;
            }

            // The single type entry applies to the destination and both
            // sources.
            IPlusStatement plusStatement = NewPlusStatement(PlusOperator.XOR, flags, TypeArray(type), new IIdent[3]
            {
                dest,
                src1,
                src2
            });
            return plusStatement;
        }

        /// <summary>
        /// Checks the signature statement.
        /// </summary>
        /// <param name="signature">the signature of the symbolic variable.</param>
        /// <param name="nativeIndirect">the native indirect of the symbolic variable</param>
        /// <returns>the decoded part of the entry.</returns>
        /// <exception cref="T:System.ArgumentNullException">if nativeIndirect is null.</exception>
        protected IPlusStatement CreateCheckSignature(int signature, INativeIndirect nativeIndirect)
        {
            if (nativeIndirect == null)
            {
                throw new ArgumentNullException("nativeIndirect");
            }
            // The signature goes first as a four-width Dint constant, then the indirect it checks.
            return NewPlusStatement(PlusOperator.CHECK_SIGN_DCP, null, new IIdent[2]
            {
                NewNativeConstant(TypeClass.Dint, OperandWidth.Four, signature),
                nativeIndirect
            });
        }

        /// <summary>
        /// Tests if a pointer has native content=0.
        /// </summary>
        /// <param name="ptr">the source of data.</param>
        /// <returns>the decoded part of the entry.</returns>
        /// <exception cref="T:System.ArgumentNullException">if ptr is null.</exception>
        protected IPlusStatement CreateIS_NIL(IIdent ptr)
        {
            if (ptr == null)
            {
                throw new ArgumentNullException("ptr");
            }

            // The statement is created without operands. The pointer is then attached at index 0
            // under a fresh statement UID.
            IPlusStatement plusStatement = NewPlusStatement(PlusOperator.IS_NIL);
            plusStatement.SetOperand(0, GetNextStatementUID(), ptr);
            return plusStatement;
        }

        /// <summary>
        /// Fills a data block with a certain value.
        /// </summary>
        /// <param name="conditional">True, if it's a conditional command.</param>
        /// <param name="eno">True, if the next operand (ENO) should take back to
        /// the input (CTEN is required).</param>
        /// <param name="noInt">no = true
        /// ←
        /// select s5 memory areas.</param>
        /// <param name="elemType">element type, allowed: byte,int,dint,real.</param>
        /// <param name="dest">a data block of arrays that are used for assignment .</param>
        /// <param name="src">a data block of arrays that are used for source .</param>
        /// <param name="count">count of variables.</param>
        /// <returns>the decoded part of the entry.</returns>
        /// <exception cref="T:System.ArgumentNullException">if dest, src is null.</exception>
        /// <exception cref="T:Siemens.Welrator.PlcLanguages.BlockLogic.PlusExpandException">thrown, if count less than 1.</exception>
        protected IPlusStatement CreateFill_Block(bool conditional, bool eno, bool noInt, TypeClass elemType, IIdent dest, IIdent src, int count)
        {
            if (dest == null)
            {
                throw new ArgumentNullException("dest");
            }
            if (src == null)
            {
                throw new ArgumentNullException("src");
            }
            if (count <= 0)
            {
                throw new PlusExpandException("Count can not be 0 or negative.");
            }

            TypeClass countType = TypeClass.Invalid;
            OperandWidth countWidth = OperandWidth.Undef;
            // Cond, Eno and NoInt are combined independently. Cond is assigned and the other two
            // are ORed in.
            OperationFlag flags = OperationFlag.Undef;
            if (conditional)
            {
                flags = OperationFlag.Cond;
            }
            if (eno)
            {
                flags |= OperationFlag.Eno;
            }
            if (noInt)
            {
                flags |= OperationFlag.NoInt;
            }
            // The count constant's type and width grow with the value, so small counts take the
            // shortest encoding. For example, 200 gives Uint with width Two, 300 gives Udint with
            // width Three, and 70000 gives Ulint with width Four. The count has already been
            // checked to be at least 1.
            if (count <= 255)
            {
                countType = TypeClass.Uint;
                countWidth = OperandWidth.Two;
            }
            else if (count <= 65535)
            {
                countType = TypeClass.Udint;
                countWidth = OperandWidth.Three;
            }
            else
            {
                countType = TypeClass.Ulint;
                countWidth = OperandWidth.Four;
            }

            // These defaults differ on purpose. If neither operand is a recognised storage or
            // indirect kind, the two sides count as differing in type safety, so a structure is
            // not flattened to bytes in the next step.
            bool sourceTypeSafe = false;
            bool destTypeSafe = true;
            bool sourceByteBool = false;
            bool destByteBool = false;
            if (src is ISimaticStorageExtended welratorStorageExtended)
            {
                sourceTypeSafe = PlusExpandUtilities.IsTypeSafe(welratorStorageExtended.AccessedArea);
                sourceByteBool = welratorStorageExtended.IsByteBool;
            }
            else if (src is INativeIndirect nativeIndirect)
            {
                sourceTypeSafe = nativeIndirect.TypeSafe;
                sourceByteBool = nativeIndirect.IsByteBool;
            }
            if (dest is ISimaticStorageExtended welratorStorageExtended2)
            {
                destTypeSafe = PlusExpandUtilities.IsTypeSafe(welratorStorageExtended2.AccessedArea);
                destByteBool = welratorStorageExtended2.IsByteBool;
            }
            else if (dest is INativeIndirect nativeIndirect2)
            {
                destTypeSafe = nativeIndirect2.TypeSafe;
                destByteBool = nativeIndirect2.IsByteBool;
            }
            // A structure fill whose two sides agree in type safety becomes a byte fill. The count
            // is converted with CalcSizeInBytes only when the destination is not byte-bool. A
            // byte-bool destination keeps the element count as it is.
            if (elemType == TypeClass.Stru && sourceTypeSafe == destTypeSafe)
            {
                elemType = TypeClass.Byte;
                if (!destByteBool)
                {
                    count = PlusExpandUtilities.CalcSizeInBytes(count);
                }
            }

            TypeClass typeClass = PlusExpandUtilities.GetBasicType(elemType);
            // A structure that is still a structure here, with one side byte-bool and the other
            // not, needs the mixed fill. That statement carries only the count type, not an
            // element type.
            if (typeClass == TypeClass.Stru && destByteBool != sourceByteBool)
            {
                return NewPlusStatement(PlusOperator.FILL_BLK_MX, TypeArray(countType), new IIdent[3]
                {
                    dest,
                    src,
                    NewNativeConstant(countType, countWidth, count)
                });
            }
            // Any remaining structure case falls back to a byte fill, using the same count
            // conversion rule as above.
            if (typeClass == TypeClass.Stru)
            {
                typeClass = TypeClass.Byte;
                if (!destByteBool)
                {
                    count = PlusExpandUtilities.CalcSizeInBytes(count);
                }
            }
            // The count constant was typed and sized before any byte conversion. A conversion that
            // pushes the count past 255 or 65535 still uses the narrower type chosen earlier.
            return NewPlusStatement(PlusOperator.FILL_BLK, TypeArray(typeClass, countType), new IIdent[3]
            {
                dest,
                src,
                NewNativeConstant(countType, countWidth, count)
            });
        }

        /// <summary>
        /// Moves a block of arrays from one place to another.
        /// </summary>
        /// <param name="elemType">element type, allowed: byte,int,dint,real.</param>
        /// <param name="dest">a data block of arrays that are used for assignment .</param>
        /// <param name="src">a data block of arrays that are used for source .</param>
        /// <param name="count">count of variables.</param>
        /// <param name="moveMemAllowed">True, if move mem is allowed or false, if reset memory is ok.</param>
        /// <exception cref="T:System.ArgumentNullException">if dest, src is null.</exception>
        /// <returns>the decoded part of the entry.</returns>
        /// <exception cref="T:Siemens.Welrator.PlcLanguages.BlockLogic.PlusExpandException">thrown, if count less than 1.</exception>
        protected IPlusStatement CreateMOVE_BLOCK(TypeClass elemType, IIdent dest, IIdent src, int count, bool moveMemAllowed = true)
        {
            if (dest == null)
            {
                throw new ArgumentNullException("dest");
            }
            if (src == null)
            {
                throw new ArgumentNullException("src");
            }
            if (count <= 0)
            {
                throw new PlusExpandException("Count can not be 0 or negative.");
            }

            TypeClass countType = TypeClass.Invalid;
            OperandWidth countWidth = OperandWidth.Undef;
            // Same count width ladder as the block fill: up to 255 gives Uint with width Two, up
            // to 65535 gives Udint with width Three, and anything larger gives Ulint with width
            // Four.
            if (count <= 255)
            {
                countType = TypeClass.Uint;
                countWidth = OperandWidth.Two;
            }
            else if (count <= 65535)
            {
                countType = TypeClass.Udint;
                countWidth = OperandWidth.Three;
            }
            else
            {
                countType = TypeClass.Ulint;
                countWidth = OperandWidth.Four;
            }

            // As in the fill, these default values make unrecognised operands count as differing
            // in type safety.
            bool sourceTypeSafe = false;
            bool destTypeSafe = true;
            bool sourceByteBool = false;
            bool destByteBool = false;
            if (src is ISimaticStorageExtended welratorStorageExtended)
            {
                sourceTypeSafe = PlusExpandUtilities.IsTypeSafe(welratorStorageExtended.AccessedArea);
                sourceByteBool = welratorStorageExtended.IsByteBool;
            }
            else if (src is INativeIndirect nativeIndirect)
            {
                sourceTypeSafe = nativeIndirect.TypeSafe;
                sourceByteBool = nativeIndirect.IsByteBool;
            }
            if (dest is ISimaticStorageExtended welratorStorageExtended2)
            {
                destTypeSafe = PlusExpandUtilities.IsTypeSafe(welratorStorageExtended2.AccessedArea);
                destByteBool = welratorStorageExtended2.IsByteBool;
            }
            else if (dest is INativeIndirect nativeIndirect2)
            {
                destTypeSafe = nativeIndirect2.TypeSafe;
                destByteBool = nativeIndirect2.IsByteBool;
            }
            // A structure move between sides with the same type safety is reduced to a byte move.
            // The count is converted only when the destination is not byte-bool.
            if (elemType == TypeClass.Stru && sourceTypeSafe == destTypeSafe)
            {
                elemType = TypeClass.Byte;
                if (!destByteBool)
                {
                    count = PlusExpandUtilities.CalcSizeInBytes(count);
                }
            }

            TypeClass typeClass = PlusExpandUtilities.GetBasicType(elemType);
            // MOVE_MEM takes precedence over every other form. It needs language level 3 or
            // higher, the caller's permission, and either matching type safety or a byte element
            // type. Its type array holds only the element type, not the count type.
            if (LanguageLevel >= 3 && moveMemAllowed && (sourceTypeSafe == destTypeSafe || typeClass == TypeClass.Byte))
            {
                return NewPlusStatement(PlusOperator.MOVE_MEM, TypeArray(typeClass), new IIdent[3]
                {
                    dest,
                    src,
                    NewNativeConstant(countType, countWidth, count)
                });
            }
            // When MOVE_MEM is not possible, a structure with byte-bool on only one side uses the
            // mixed move, which is typed by the count type alone.
            if (typeClass == TypeClass.Stru && destByteBool != sourceByteBool)
            {
                return NewPlusStatement(PlusOperator.MOVE_BLK_MX, TypeArray(countType), new IIdent[3]
                {
                    dest,
                    src,
                    NewNativeConstant(countType, countWidth, count)
                });
            }
            // Any remaining structure move falls back to bytes. The count constant keeps the type
            // and width chosen before this conversion.
            if (typeClass == TypeClass.Stru)
            {
                typeClass = TypeClass.Byte;
                if (!destByteBool)
                {
                    count = PlusExpandUtilities.CalcSizeInBytes(count);
                }
            }
            return NewPlusStatement(PlusOperator.MOVE_BLK, TypeArray(typeClass, countType), new IIdent[3]
            {
                dest,
                src,
                NewNativeConstant(countType, countWidth, count)
            });
        }

        /// <summary>
        /// Moves a block of arrays from one place to another.
        /// </summary>
        /// <param name="mapId">id of source type</param>
        /// <param name="dest">a data block of arrays that are used for assignment .</param>
        /// <param name="src">a data block of arrays that are used for source .</param>
        /// <param name="actualOperand">The original idents that are used to generate the opcode.</param>
        /// <returns>the decoded part of the entry.</returns>
        /// <exception cref="T:System.ArgumentNullException">if dest, src is null.</exception>
        protected IPlusStatement CreateMOVE_STRUCT(int mapId, IIdent dest, IIdent src, IIdent actualOperand, int penaltyBytes)
        {
            // -1 is rejected before any penalty is recorded, so an invalid ID never adds to
            // PenaltyBytes.
            if (mapId == -1)
            {
                throw new PlusExpandException("Invalid mapping ID.");
            }
            // The penalty is counted before the statement is built, once per distinct mapping.
            AddPenaltyBytes(mapId, penaltyBytes);
            // Operand order is the map ID as a four-width Dint constant, then dest, then src.
            IPlusStatement plusStatement = NewPlusStatement(PlusOperator.MOVE_STRUCT_DCP, null, new IIdent[3]
            {
                NewNativeConstant(TypeClass.Dint, OperandWidth.Four, mapId),
                dest,
                src
            });
            // The array length info is keyed by the new statement's UId, so it can only be added
            // after the statement exists.
            if (IsFlagTargetSupportingArrayLengthCodingInOptimizationInfo)
            {
                MoveComplexDataArrayInfoHandler.AddArrayLengthInfoToCompileContext(plusStatement.UId, actualOperand, CompileContext, CompileContextServiceFactory);
            }
            return plusStatement;
        }

        /// <summary>
        /// Moves a block of arrays from one place to another.
        /// </summary>
        /// <param name="conditional">True, if it's a conditional command.</param>
        /// <param name="eno">True, if the next operand (ENO) should take back to
        /// the input (CTEN is required).</param>
        /// <param name="type">element type, allowed: all bit/byte/integer array types and the real type.</param>
        /// <param name="dest">Destination of the init.</param>
        /// <param name="sel">ident for the select value.</param>
        /// <param name="src0">Element #0 of the select bracket/list.</param>
        /// <param name="src1">Element #1 of the select bracket/list.</param>
        /// <exception cref="T:System.ArgumentNullException">if dest, srcX is null.</exception>
        protected IPlusStatement CreateSEL(bool conditional, bool eno, TypeClass type, IIdent dest, IIdent sel, IIdent src0, IIdent src1)
        {
            if (dest == null)
            {
                throw new ArgumentNullException("dest");
            }
            if (sel == null)
            {
                throw new ArgumentNullException("sel");
            }
            if (src0 == null)
            {
                throw new ArgumentNullException("src0");
            }
            if (src1 == null)
            {
                throw new ArgumentNullException("src1");
            }

            OperationFlag flags = OperationFlag.Undef;
            if (conditional)
            {
                flags = OperationFlag.Cond;
            }
            if (eno)
            {
                flags |= OperationFlag.Eno;
            }

            // Operand order is destination, selector, element 0, then element 1. Callers rely on
            // this position for each element.
            return NewPlusStatement(PlusOperator.SEL, flags, TypeArray(type), new IIdent[4]
            {
                dest,
                sel,
                src0,
                src1
            });
        }

        /// <summary>
        /// Adds a mapping's penalty bytes to PenaltyBytes only the first time that mapping is seen,
        /// so repeated copies or type tags of one type cost memory once.
        /// </summary>
        protected void AddPenaltyBytes(int mapId, int penaltyBytes)
        {
            // The set is created on first use.
            if (m_RIDPenaltySet == null)
            {
                m_RIDPenaltySet = new HashSet<int>();
            }
            // The key is the map ID with its array bit unmasked. IDs that differ only in that bit
            // share one entry and are charged once.
            int key = (int)PenaltyBytesOptimizer.getArraybitUnmaskedMapId((uint)mapId);
            // A later call for a key that is already recorded adds nothing, even if it passes a
            // different penaltyBytes value.
            if (!m_RIDPenaltySet.Contains(key))
            {
                PenaltyBytes += penaltyBytes;
                m_RIDPenaltySet.Add(key);
            }
        }

        protected IPlusStatement CreateSET_TYPE(INativeIdent ptr, int mapId, int penaltyBytes)
        {
            // -1 is rejected before the penalty is counted, matching the rule in
            // CreateMOVE_STRUCT.
            if (mapId == -1)
            {
                throw new PlusExpandException("Invalid mapping ID.");
            }
            AddPenaltyBytes(mapId, penaltyBytes);

            // The map ID is passed on as a four-width Dint constant. The pointer is checked in the
            // overload below.
            IIdent mapIdConstant = NewNativeConstant(TypeClass.Dint, OperandWidth.Four, mapId);
            return CreateSET_TYPE(ptr, mapIdConstant);
        }

        /// <summary>
        /// Sets a type identifier in a pointer (Only for local refs).
        /// </summary>
        /// <param name="ptr">the destiantion value.</param>
        /// <param name="mapId">identity the type.</param>
        /// <returns>the decoded part of the entry.</returns>
        /// <exception cref="T:System.ArgumentNullException">if ptr is null.</exception>
        /// <exception cref="T:Siemens.Welrator.PlcLanguages.BlockLogic.PlusExpandException">if ptr is not a local</exception>
        /// <exception cref="T:Siemens.Welrator.PlcLanguages.BlockLogic.PlusExpandException">if mapId is null.</exception>
        protected IPlusStatement CreateSET_TYPE(INativeIdent ptr, IIdent mapId)
        {
            if (ptr == null)
            {
                throw new ArgumentNullException("ptr");
            }
            if (mapId == null)
            {
                throw new PlusExpandException("Invalid mapping ID.");
            }
            // Only local idents are accepted as pointers here.
            if (ptr.Location != Location.Local)
            {
                throw new PlusExpandException("Not a pointer.");
            }

            // Operand order is the pointer, then the type identifier.
            return NewPlusStatement(PlusOperator.SET_TYPE, null, new IIdent[2] { ptr, mapId });
        }

        [ExcludeFromCodeCoverage]
        protected IPlusStatement CreateINC_REF(TypeClass type, IIdent dest, IIdent src)
        {
            // No null checks are made here, unlike the other statement builders.
            return NewPlusStatement(PlusOperator.INC_REF, TypeArray(type), new IIdent[2]
            {
                dest,
                src
            });
        }

        /// <summary>
        /// Loads a symbolic identifier, local pointer or other data blocks.
        /// Deprecated for EC8P use of MC7pc mapIDs
        /// </summary>
        /// <param name="write">True, if for WRITE or false, if for READ access.</param>
        /// <param name="len">the length of the accessed area in bytes.</param>
        /// <param name="ptr">the source of data.</param>
        /// <param name="src">the source of data.</param>
        /// <returns>the decoded part of the entry.</returns>
        /// <exception cref="T:System.ArgumentNullException">thrown, if ptr is null.</exception>
        /// <exception cref="T:Siemens.Welrator.PlcLanguages.BlockLogic.PlusExpandException">thrown, if ptr is not pointer type.</exception>
        protected IPlusStatement CreateNADDR48_GRANT(bool write, int len, INativeIdent ptr, IIdent src)
        {
            if (ptr == null)
            {
                throw new ArgumentNullException("ptr");
            }
            // The pointer must be local, as in the other pointer statements.
            if (ptr.Location != Location.Local)
            {
                throw new PlusExpandException("Not a pointer.");
            }

            // The length is always encoded as a four-width Ulint constant, whatever its size.
            IIdent lenConstant = NewNativeConstant(TypeClass.Ulint, OperandWidth.Four, len);
            // Write access differs from read only by the Write flag. The operands are the same:
            // length, pointer, source.
            if (write)
            {
                return NewPlusStatement(PlusOperator.NADDR48_GRANT, OperationFlag.Write, null, new IIdent[3]
                {
                    lenConstant,
                    ptr,
                    src
                });
            }
            return NewPlusStatement(PlusOperator.NADDR48_GRANT, null, new IIdent[3]
            {
                lenConstant,
                ptr,
                src
            });
        }
    }
}
