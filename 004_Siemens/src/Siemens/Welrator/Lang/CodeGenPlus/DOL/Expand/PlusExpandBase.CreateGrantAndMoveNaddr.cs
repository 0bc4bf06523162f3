using System;
using Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.BlockLogic.Compiler;
using Siemens.Welrator.PlcLanguages.PLInterface;

namespace Siemens.Welrator.Lang.CodeGenPlus.DOL.Expand
{
    /// <summary>
    /// Kann verwendet werden um Plus-Code zu erzeugen.
    /// </summary>
    public partial class PlusExpandBase
    {
        #region GRANT Methoden

        /// <summary>
        /// Create GRANT_BLOCK PlusStatement
        /// </summary>
        /// <param name="write"> Is write permitted ? </param>
        /// <param name="accessPtr"> destination location double word </param>
        /// <param name="dbNo"> Source data block no </param>
        /// <param name="area"> definition of and the source address area </param>
        /// <param name="offset"> Source address area offset </param>
        /// <param name="len">  Length of the approved memory area </param>
        /// <returns> created Plus-Code </returns>
        protected IPlusStatement CreateNADDR_GRANT_BLOCK(bool write, INativeIdent accessPtr, IIdent dbNo,
          IIdent area, IIdent offset, IIdent len)
        {
            var flags = OperationFlag.Undef;
            // Only the write flag can be set here; this grant has no conditional form.
            if (write)
                flags = OperationFlag.Write;
            // Operand order is access pointer, data block, area, offset, then length. The
            // consumers of NADDR_GRANT_BLOCK rely on this order.
            return NewPlusStatement(PlusOperator.NADDR_GRANT_BLOCK, flags, null,
              accessPtr, dbNo, area, offset, len);
        }


        /// <summary>
        /// Generate GRANT_LEN PlusStatement
        /// </summary>
        /// <param name="write"> Is write permitted ? </param>
        /// <param name="len"> Length of the approved memory area </param>
        /// <param name="ptr"> the NADDR as a job reference with pointer type </param>
        /// <returns> created Plus-Code </returns>
        protected IPlusStatement CreateNADDR_GRANT_LEN(bool write, int len, IIdent ptr)
        {
            // The integer length becomes an unsigned double-word constant, then the IIdent
            // overload builds the statement, so both overloads emit the same operator.
            return CreateNADDR_GRANT_LEN(write, NewNativeConstant(
                                                  TypeClass.UDI,
                                                  OperandWidth.WIDTH_DWORD,
                                                  len), ptr);
        }


        /// <summary>
        /// GUANRT_DB
        /// </summary>
        /// <param name="cond"> Is it conditional ? </param>
        /// <param name="write"> Is write permitted ? </param>
        /// <param name="len"> Length of the approved memory area </param>
        /// <param name="ptr"> the NADDR as a job reference with pointer type </param>
        /// <param name="db"> data block ident </param>
        /// <param name="area"> Memory area of the referenced data </param>
        /// <param name="offset"> Offset in the memory area in bytes </param>
        /// <returns> created Plus-Code </returns>
        protected IPlusStatement CreateNADDR_GRANT_DB(bool cond, bool write, IIdent len, IIdent ptr,
          IIdent db, IIdent area, IIdent offset)
        {
            // Cond and Write are ORed together, so a conditional write grant carries both flags.
            var flags = OperationFlag.Undef;
            if (cond) flags |= OperationFlag.Cond;
            if (write) flags |= OperationFlag.Write;
            // The operator is NDBADDR_GRANT, and len comes before the pointer, which is the
            // reverse of the block grant's order.
            return NewPlusStatement(PlusOperator.NDBADDR_GRANT, flags, null,
              len, ptr, db, area, offset);
        }


        /// <summary>
        /// GUANRT_LEN
        /// </summary>
        /// <param name="write"> Is write permitted ? </param>
        /// <param name="len"> Length of the approved memory area </param>
        /// <param name="ptr"> the NADDR as a job reference with pointer type </param>
        /// <returns> created Plus-Code </returns>
        protected IPlusStatement CreateNADDR_GRANT_LEN(bool write, IIdent len, IIdent ptr)
        {
            // Without write, the flag is Undef, which means a read-only grant.
            return NewPlusStatement(PlusOperator.NADDR_GRANT_LEN,
              write ? OperationFlag.Write : OperationFlag.Undef, null, len, ptr);
        }


        /// <summary>
        /// KEEP_GRANTED
        /// </summary>
        /// <param name="accessPtr"> the NADDR as a job reference with pointer type </param>
        /// <returns> created Plus-Code </returns>
        protected IPlusStatement CreateKEEP_GRANTED(INativeIdent accessPtr)
        {
            // This takes no destination and no type array; only the access pointer is passed.
            return NewPlusStatement(PlusOperator.KEEP_GRANTED, OperationFlag.Undef, null,
              accessPtr);
        }

        #endregion

        #region SUB, SR Methoden

        /// <summary>
        /// SUB
        /// </summary>
        /// <param name="type"> type of the operation </param>
        /// <param name="dest"> destination location </param>
        /// <param name="src1"> minuend </param>
        /// <param name="src2"> subtrahend </param>
        /// <returns> created Plus-Code </returns>
        protected IPlusStatement CreateSUB(TypeClass type, IIdent dest, IIdent src1, IIdent src2)
        {
            // One type class applies to the result and to both operands. src1 is the minuend.
            return NewPlusStatement(PlusOperator.SUB, TypeArray(type), dest, src1, src2);
        }


        /// <summary>
        /// SR (shift right)
        /// </summary>
        /// <param name="elemType"> type of the shifted value </param>
        /// <param name="dest"> destination location </param>
        /// <param name="src"> source location </param>
        /// <param name="count"> number of bits to shift </param>
        /// <returns> created Plus-Code </returns>
        protected IPlusStatement CreateSR(TypeClass elemType, IIdent dest, IIdent src, int count)
        {
            // The shift count is always a one-byte USI constant, so it is listed as a second type
            // next to the element type.
            return NewPlusStatement(PlusOperator.SR, TypeArray(elemType, TypeClass.USI), dest, src,
              NewNativeConstant(TypeClass.USI, OperandWidth.WIDTH_BYTE, count));
        }

        #endregion

        #region MOVE NADDR Methoden

        /// <summary>
        /// MOVE_GRANT_LEN PlusStatement
        /// </summary>
        /// <param name="cond">
        /// Is it conditional ? </param>
        /// <param name="eno">
        /// Error flag ENO on minimum one value ? </param>
        /// <param name="dest">
        /// destination location (__DWORD) </param>
        /// <param name="ptr">
        /// NADDR as a job reference with pointer type </param>
        /// <returns> created Plus-Code </returns>
        protected IPlusStatement CreateMOVE_GRANT_LEN(bool cond, bool eno,
          INativeIdent dest, INativeIdent ptr)
        {
            var flags = OperationFlag.Undef;
            if (eno) flags = OperationFlag.Eno;
            if (cond) flags |= OperationFlag.Cond;
            return NewPlusStatement(PlusOperator.MOVE_GRANT, flags, null, dest, ptr);
        }


        /// <summary>
        /// MOVE_NADDR_4 PlusStatement
        /// </summary>
        /// <param name="dbNoAccess">
        /// destination location data block number </param>
        /// <param name="areaAccess">
        /// destination location memory area </param>
        /// <param name="offsetAccess">
        /// destination location offset to nadr base </param>
        /// <param name="lenAccess">
        /// destination location length of memory area </param>
        /// <param name="pointer">
        /// NADDR as a job reference with pointer type </param>
        /// <returns> created Plus-Code </returns>
        protected IPlusStatement CreateMOVE_NADDR_4(INativeIdent dbNoAccess,
          INativeIdent areaAccess, INativeIdent offsetAccess, INativeIdent lenAccess,
          INativeIdent pointer)
        {
            // Operand order is data block number, area, offset and length destinations first, with
            // the source pointer last.
            return NewPlusStatement(PlusOperator.MOVE_NADDR_4, null, dbNoAccess, areaAccess,
              offsetAccess, lenAccess, pointer);
        }


        /// <summary>
        /// MOVE_NADDR_6 PlusStatement
        /// </summary>
        /// <param name="dbNoAccess">
        /// destination location data block number </param>
        /// <param name="areaAccess">
        /// destination location memory area </param>
        /// <param name="offsetAccess">
        /// destination location offset to nadr base </param>
        /// <param name="lenAccess">
        /// destination location length of memory area
        /// </param>
        /// <param name="type_id">
        /// pointer to __struct that describes the structure of the referenced data </param>
        /// <param name="signature">
        /// signature to check the consistency with the __struct variable </param>
        /// <param name="pointer">
        /// NADDR as a job reference with pointer type </param>
        /// <returns> created Plus-Code </returns>
        protected IPlusStatement CreateMOVE_NADDR_6(IIdent dbNoAccess,
          IIdent areaAccess, IIdent offsetAccess, IIdent lenAccess,
          IIdent type_id, IIdent signature, INativeIdent pointer)
        {
            // This is the four-part move plus type_id and signature. The pointer stays last in
            // every MOVE_NADDR form.
            return NewPlusStatement(PlusOperator.MOVE_NADDR_6, null, dbNoAccess, areaAccess,
              offsetAccess, lenAccess, type_id, signature, pointer);
        }


        /// <summary>
        /// MOVE_NADDR_5 PlusStatement
        /// </summary>
        /// <param name="dbNoAccess">
        /// destination location data block number </param>
        /// <param name="areaAccess">
        /// destination location memory area </param>
        /// <param name="offsetAccess">
        /// destination location offset to nadr base </param>
        /// <param name="lenAccess">
        /// destination location length of memory area
        /// </param>
        /// <param name="type_id">
        /// pointer to __struct that describes the structure of the referenced data </param>
        /// <param name="pointer">
        /// NADDR as a job reference with pointer type </param>
        /// <returns> created Plus-Code </returns>
        protected IPlusStatement CreateMOVE_NADDR_5(IIdent dbNoAccess,
          IIdent areaAccess, IIdent offsetAccess, IIdent lenAccess,
          IIdent type_id, INativeIdent pointer)
        {
            // This is the same as the six-part form without the signature operand.
            return NewPlusStatement(PlusOperator.MOVE_NADDR_5, null, dbNoAccess, areaAccess,
              offsetAccess, lenAccess, type_id, pointer);
        }


        /// <summary>
        /// MOVE_SIGNATURE
        /// </summary>
        /// <param name="cond">
        /// Is it conditional ? </param>
        /// <param name="eno">
        /// Error flag ENO on minimum one value ? </param>
        /// <param name="dest">
        /// destination addr of the received signature from DB </param>
        /// <param name="src">
        /// area address of the structure descriptor or __NADDR
        /// </param>
        /// <returns> created Plus-Code </returns>
        protected IPlusStatement CreateMOVE_SIGNATURE(bool cond, bool eno,
          IIdent dest, IIdent src)
        {
            var flags = OperationFlag.Undef;
            // Cond is assigned and Eno is ORed in afterwards, so both flags can be present
            // together.
            if (cond) flags = OperationFlag.Cond;
            if (eno) flags |= OperationFlag.Eno;
            // The destination receives the signature read from the source descriptor or NADDR.
            return NewPlusStatement(PlusOperator.MOVE_SIGNATURE, flags, null, dest, src);
        }

        /// <summary>
        /// MOVE_NADDR_3 PlusStatements
        /// </summary>
        /// <param name="dbNoAccess">
        /// destination location data block number </param>
        /// <param name="areaAccess">
        /// destination location memory area </param>
        /// <param name="offsetAccess">
        /// destination location offset to nadr base </param>
        /// <param name="pointer">
        /// NADDR as a job reference with pointer type </param>
        /// <returns> created Plus-Code </returns>
        protected IPlusStatement CreateMOVE_NADDR_3(INativeIdent dbNoAccess,
          INativeIdent areaAccess, INativeIdent offsetAccess, INativeIdent pointer)
        {
            // This is the four-part form without the length destination.
            return NewPlusStatement(PlusOperator.MOVE_NADDR_3, null, dbNoAccess,
              areaAccess, offsetAccess, pointer);
        }


        /// <summary>
        /// MOVE_DBLEN
        /// </summary>
        /// <param name="lengthAccess">
        /// destination location of length in bytes </param>
        /// <param name="pointer">
        /// NADDR as a job reference with pointer type </param>
        /// <returns> created Plus-Code </returns>
        protected IPlusStatement CreateMOVE_DBLEN(INativeIdent lengthAccess,
          INativeIdent pointer)
        {
            // Only the length in bytes is moved out of the pointer.
            return NewPlusStatement(PlusOperator.MOVE_DBLEN, null, lengthAccess, pointer);
        }

        #endregion

        #region MREF Methoden

        /// <summary>
        /// MREF
        /// </summary>
        /// <param name="dest">
        /// destination location of precomupted multi ref addr </param>
        /// <param name="src">
        /// source location of multi reference address </param>
        /// <returns> created Plus-Code </returns>
        protected IPlusStatement CreateMREF(IIdent dest, IIdent src)
        {
            // No type array or flags are given; the source and destination types decide the
            // operation.
            return NewPlusStatement(PlusOperator.MREF, null, dest, src);
        }

        #endregion

        #region ADDROFF Methoden

        /// <summary>
        /// AddOff
        /// </summary>
        /// <param name="destPtr">
        /// the destination pointer location </param>
        /// <param name="srcPtr">
        /// the source pointer location </param>
        /// <param name="srcOffset">
        /// an offset in bits that will added to the source pointer </param>
        /// <returns> created Plus-Code </returns>
        protected IPlusStatement CreateADDOFF(INativeIdent destPtr,
          INativeIdent srcPtr, int srcOffset)
        {
            // Both pointers must be present before their Location is read below.
            if (destPtr == null) throw new ArgumentNullException("destPtr");
            if (srcPtr == null) throw new ArgumentNullException("srcPtr");
            // A negative constant offset is rejected, so the SI, INT and DINT ranges below are
            // only ever checked from zero upward.
            if (srcOffset < 0) throw new ArgumentNullException("srcOffset");

            // ADDROFF works only on pointers held in local storage. Any other location is reported
            // as "Not a pointer", whatever its actual type.
            if (destPtr.Location != Location.Local)
                throw new PlusExpandException("Not a pointer.");
            if (srcPtr.Location != Location.Local)
                throw new PlusExpandException("Not a pointer.");

            // Void and Undef are only placeholders; every branch below either replaces both or
            // throws, so they never reach the statement.
            var offsetType = TypeClass.Void;
            var offsetWidth = OperandWidth.Undef;
            // calculate the most efficient constant-integer type
            if (srcOffset <= sbyte.MaxValue)
            {
                offsetType = TypeClass.SI;
                offsetWidth = OperandWidth.WIDTH_BYTE;
            }
            else if (srcOffset <= short.MaxValue)
            {
                offsetType = TypeClass.INT;
                offsetWidth = OperandWidth.WIDTH_WORD;
            }
            else if (srcOffset <= int.MaxValue)
            {
                offsetType = TypeClass.DINT;
                offsetWidth = OperandWidth.WIDTH_DWORD;
            }
            else
            {
                throw new PlusExpandException("BitOffset too big.");
            }
            // The offset type goes into the type array as well as into the constant, so the two
            // always agree on the type.
            return NewPlusStatement(PlusOperator.ADDROFF, TypeArray(offsetType), destPtr, srcPtr,
              NewNativeConstant(offsetType, offsetWidth, srcOffset));
        }


        /// <summary>
        /// AddOff with variable offset
        /// </summary>
        /// <param name="destPtr">
        /// the destination pointer location </param>
        /// <param name="srcPtr">
        /// the source pointer location </param>
        /// <param name="srcOffset">
        /// a variable bit index </param>
        /// <returns> created Plus-Code </returns>
        protected IPlusStatement CreateADDOFF(INativeIdent destPtr,
          INativeIdent srcPtr, INativeIdent srcOffset)
        {
            // All three operands are checked for presence first, since srcOffset.Type is read
            // below.
            if (destPtr == null) throw new ArgumentNullException("destPtr");
            if (srcPtr == null) throw new ArgumentNullException("srcPtr");
            if (srcOffset == null) throw new ArgumentNullException("srcOffset");

            if (destPtr.Location != Location.Local)
                throw new PlusExpandException("Not a pointer.");
            if (srcPtr.Location != Location.Local)
                throw new PlusExpandException("Not a pointer.");

            // The operand type follows the bit width of the variable's own type, not any value it
            // holds. For example, a 16-bit index gives INT and an 8-bit index gives SI. Types
            // wider than 32 bits are rejected.
            var offsetBits = IdentInfo.BitLength(srcOffset.Type.TypeClass);
            var offsetType = TypeClass.Void;
            // calculate the matching type
            if (offsetBits <= 8)
                offsetType = TypeClass.SI;
            else if (offsetBits <= 16)
                offsetType = TypeClass.INT;
            else if (offsetBits <= 32)
                offsetType = TypeClass.DINT;
            else
                throw new PlusExpandException("BitOffset too big.");
            // The variable itself is passed as the offset operand. Only the type array records the
            // widened signed type.
            return NewPlusStatement(PlusOperator.ADDROFF, TypeArray(offsetType), destPtr, srcPtr, srcOffset);
        }


        /// <summary>
        /// AddOffWithGrant PlusStatement
        /// </summary>
        /// <param name="destPtr">
        /// the destination pointer location </param>
        /// <param name="srcPtr">
        /// the source pointer location </param>
        /// <param name="srcOffset">
        /// offset in bits that will added to the source pointer </param>
        /// <param name="grantlength">
        /// the length of the memory we want to access </param>
        /// <returns> created Plus-Code </returns>
        protected IPlusStatement CreateADDOFF_GRANT(INativeIdent destPtr,
          INativeIdent srcPtr, IIdent srcOffset, IIdent grantlength)
        {
            // The grant length is checked along with the pointers. Unlike the other ADDROFF forms,
            // no type array is built, so the offset and length types are taken from the idents as
            // given.
            if (destPtr == null) throw new ArgumentNullException("destPtr");
            if (grantlength == null) throw new ArgumentNullException("grantlength");
            if (srcPtr == null) throw new ArgumentNullException("srcPtr");
            if (srcOffset == null) throw new ArgumentNullException("srcOffset");

            // The same local-pointer rule as plain ADDROFF applies to both ends.
            if (destPtr.Location != Location.Local)
                throw new PlusExpandException("Not a pointer.");
            if (srcPtr.Location != Location.Local)
                throw new PlusExpandException("Not a pointer.");

            return NewPlusStatement(PlusOperator.ADDROFF_GRANT, null,
              destPtr, srcPtr, srcOffset, grantlength);
        }

        #endregion

        #region MOVE_MREF, MOVE, MOVE_MBLMV Methoden

        /// <summary>
        /// MOVE_MREF PlusStatement
        /// </summary>
        /// <param name="dest">
        /// destination location </param>
        /// <param name="ptr">
        /// source location complying with the ADCIB Definition is an NADDR
        /// structure with pointer type </param>
        /// <returns> created Plus-Code </returns>
        protected IPlusStatement CreateMOVE_MREF(IIdent dest, INativeIdent ptr)
        {
            // Only ptr is checked. dest is passed through as given and may be any ident.
            if (ptr == null) throw new ArgumentNullException("ptr");

            // The source must be a local pointer; this message names the operator so the failing
            // call can be traced.
            if (ptr.Location != Location.Local)
                throw new PlusExpandException("Src for Move_Mref is not a pointer.");
            return NewPlusStatement(PlusOperator.MOVE_MREF, null, dest, ptr);
        }


        /// <summary>
        /// MOVE_NADDR PlusStatement
        /// </summary>
        /// <param name="destPtr"> 
        /// destination location complying with the ADCIB definition is an NADDR
        /// structure with pointer type </param>
        /// <param name="srcPtr"> 
        /// source location complying with the ADCIB definition is an NADDR
        /// structure with pointer type </param>
        /// <returns> created Plus-Code </returns>
        protected IPlusStatement CreateMOVE_NADDR(INativeIdent destPtr, INativeIdent srcPtr)
        {
            // Both sides must be present and local, which is the same pointer rule as ADDROFF.
            if (destPtr == null) throw new ArgumentNullException("destPtr");
            if (srcPtr == null) throw new ArgumentNullException("srcPtr");

            if (destPtr.Location != Location.Local)
                throw new PlusExpandException("Not a pointer.");
            if (srcPtr.Location != Location.Local)
                throw new PlusExpandException("Not a pointer.");

            return NewPlusStatement(PlusOperator.MOVE_NADDR, null, destPtr, srcPtr);
        }


        /// <summary>
        /// Move_Nadddr_Grant
        /// </summary>
        /// <param name="write"> Is write permitted ? </param>
        /// <param name="len"> Length of the approved memory area </param>
        /// <param name="destPtr"> destination location </param>
        /// <param name="srcPtr"> source location </param>
        /// <returns> created Plus-Code </returns>
        protected IPlusStatement CreateMOVE_NADDR_GRANT(bool write, int len, INativeIdent destPtr,
          INativeIdent srcPtr)
        {
            if (destPtr == null) throw new ArgumentNullException("destPtr");
            if (srcPtr == null) throw new ArgumentNullException("srcPtr");

            if (destPtr.Location != Location.Local)
                throw new PlusExpandException("Not a pointer.");
            if (srcPtr.Location != Location.Local)
                throw new PlusExpandException("Not a pointer.");

            // Only the write case carries an explicit flag. The read case uses the overload
            // without flags.
            if (write)
                return NewPlusStatement(PlusOperator.MOVE_NADDR_GRANT, OperationFlag.Write, null,
                  NewNativeConstant(TypeClass.UDI, OperandWidth.WIDTH_DWORD, len), destPtr, srcPtr);

            return NewPlusStatement(PlusOperator.MOVE_NADDR_GRANT, null,
              NewNativeConstant(TypeClass.UDI, OperandWidth.WIDTH_DWORD, len), destPtr, srcPtr);
        }

        #endregion

        #region LD_OP-Methoden

        /// <summary>
        /// LD_COMP
        /// </summary>
        /// <param name="condition"> kind of comparison </param>
        /// <param name="compareType"> type of comparison </param>
        /// <param name="location1"> location of first operand </param>
        /// <param name="location2"> location of second operand </param>
        /// <returns> created Plus-Code </returns>
        protected IPlusStatement CreateLD_COMP(Condition condition,
          TypeClass compareType,
          IIdent location1, IIdent location2)
        {
            // Both comparison operands must be present; the condition and type are not checked.
            if (location1 == null) throw new ArgumentNullException("location1");
            if (location2 == null) throw new ArgumentNullException("location2");

            var newStatement = NewPlusStatement(PlusOperator.LD_COMP, TypeArray(compareType),
              location1, location2);
            // The condition is not a constructor argument, so it is set on the statement after it
            // is built.
            newStatement.StatementCondition = condition;
            return newStatement;
        }


        /// <summary>
        /// LD_CMP_STRUCT
        /// </summary>
        /// <param name="condition">
        /// a comparison condition </param>
        /// <param name="compareType">
        /// __STRUCT (DR) of structure descriptor or NADDR </param>
        /// <param name="location1">
        /// first operand </param>
        /// <param name="location2">
        /// second operand </param>
        /// <returns> created Plus-Code </returns>
        protected IPlusStatement CreateLD_CMP_STRUCT(Condition condition,
          IIdent compareType, IIdent location1, IIdent location2)
        {
            if (location1 == null) throw new ArgumentNullException("location1");
            if (location2 == null) throw new ArgumentNullException("location2");

            // The compare type here is an ident, a structure descriptor or NADDR, passed as the
            // first operand rather than in a type array.
            var newStatement = NewPlusStatement(PlusOperator.LD_CMP_STRUCT,
              null, compareType, location1, location2);
            // As with LD_COMP, the comparison kind is set on the statement after it is built.
            newStatement.StatementCondition = condition;
            return newStatement;
        }

        #endregion

        #region JMP-Methoden

        /// <summary>
        /// JMP_COMP
        /// </summary>
        /// <param name="condition"> condition of the jump </param>
        /// <param name="compareType"> comparison type </param>
        /// <param name="src1"> first operand inlcuding possible preceeding RLO </param>
        /// <param name="src2"> second operand </param>
        /// <param name="label_id"> the destination label </param>
        /// <returns> created Plus-Code </returns>
        protected IPlusStatement CreateJMP_COMP(Condition condition,
          TypeClass compareType, IIdent src1, IIdent src2, IIdent label_id)
        {
            if (src1 == null) throw new ArgumentNullException("src1");
            if (src2 == null) throw new ArgumentNullException("src2");

            // label_id is not checked for null, unlike the two compared operands.
            var newStatement = NewPlusStatement(PlusOperator.JMP_COMP,
              TypeArray(compareType), src1, src2, label_id);
            // The jump condition is stored on the statement, not in the operand list.
            newStatement.StatementCondition = condition;
            return newStatement;
        }

        #endregion

        #region GET_SLICE Methode

        /// <summary>
        /// GET_SLICE
        /// </summary>
        /// <param name="conditional">
        /// is it conditional ? </param>
        /// <param name="eno">
        /// Error flag ENO </param>
        /// <param name="destType">
        /// destination datatype </param>
        /// <param name="destAccess">
        /// destination location complying with the ADCIB prototype </param>
        /// <param name="sourceType">
        /// source datatype </param>
        /// <param name="sourceAccess">
        /// source location complying with the ADCIB prototype </param>
        /// <param name="position">
        /// Bit linear coded position </param>
        /// <param name="accessLen">
        /// Memory length in bits to read </param>
        /// <returns> created Plus-Code </returns>
        protected IPlusStatement CreateGET_SLICE(bool conditional, bool eno,
          TypeClass destType, IIdent destAccess,
          TypeClass sourceType, IIdent sourceAccess,
          int position, int accessLen)
        {
            var flags = OperationFlag.Undef;
            // Cond is assigned and Eno is ORed in, so a conditional slice can still report ENO.
            if (conditional) flags = OperationFlag.Cond;
            if (eno) flags |= OperationFlag.Eno;

            // This is the constant-slice form. The position and length are one-byte USI constants,
            // which is why USI appears as the third type. Both are bit counts, as the parameter
            // docs state.
            var stmt = NewPlusStatement(PlusOperator.GET_SLICE_CONSTANT, flags,
              TypeArray(destType, sourceType, TypeClass.USI), destAccess, sourceAccess,
              NewNativeConstant(TypeClass.USI, OperandWidth.WIDTH_BYTE, position),
              NewNativeConstant(TypeClass.USI, OperandWidth.WIDTH_BYTE, accessLen));
            return stmt;
        }

        #endregion
    }
}
