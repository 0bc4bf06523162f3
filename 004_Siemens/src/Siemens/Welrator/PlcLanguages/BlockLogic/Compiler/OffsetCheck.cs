using System;
using Siemens.Automation.ObjectFrame.Meta;
using Siemens.Welrator.Lang.CodeGenPlus.DOL;
using Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus;
using Siemens.Welrator.Lang.CodeGenPlus.DOLInternal;
using Siemens.Welrator.Lang.CodeGenPlus.DOLInternal.MC7plus;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.MC7plus;
using Siemens.Welrator.PlcLanguages.PLInterface;

namespace Siemens.Welrator.PlcLanguages.BlockLogic.Compiler
{
	/// <summary>
	/// Checks if offsets are valid offsets.
	/// </summary>
	internal class OffsetCheck : Forwarder
	{
		/// <summary>
		/// The current statement of plusOperator.
		/// </summary>
		private PlusOperator m_CurrentStmt;

		/// <summary>
		/// The last statement of plusOperator.
		/// </summary>
		private PlusOperator m_LastStmt;

        /// <summary>
        /// Collected information about current statement.
        /// </summary>
        private CollectedPlusStatementInfo m_CurrentPlusStatementInfo;

		/// <summary>
		/// UID of the current instruction
		/// </summary>
		private int m_InstructionUid;

		/// <summary>
		/// Constructor
		/// </summary>
		/// <param name="output">The MC7plusExchange2-object fed by this object</param>
		public OffsetCheck(IMC7plusExchange2 output) : base(output)
		{
			if (output == null)
				throw new ArgumentNullException("output");
		}

		/// <summary>
		/// Checks if the given offset is a valid offset (per byte or per bit).
		/// </summary>
		/// <param name="offset">Offset to check</param>
		/// <returns>True if the offset is valid, false otherwise</returns>
		bool IsOffsetValid(uint offset)
		{
			// offset is byte addressed
			if (offset % 8 == 0)
				return true;

			// A bit offset is only valid if the operand type allows it, so the type of the current
			// operand must be known here.
			TypeClass type = GetTypeForOpnd();

			if (IsTypeAllowingBitOffset(type))
				return true;

			return false;
		}

		/// <summary>
		/// Returns the type of the current operand of the current statement.
		/// </summary>
		/// <returns>Type of the current operand</returns>
		private TypeClass GetTypeForOpnd()
		{
            return m_CurrentPlusStatementInfo.GetExpectedTypeOfCurrentOperand();
		}

		/// <summary>
		/// Determines if the given type allows a bit offset.
		/// </summary>
		/// <param name="type">Type to check</param>
		/// <returns>True if the given type allows a bit offset, false otherwise</returns>
		static bool IsTypeAllowingBitOffset(TypeClass type)
		{
			// not possible to determine -> considered as valid
			if (type == TypeClass.BOOL || type == TypeClass.BYTE || type == TypeClass.TypeUnknown)
				return true;

			return false;
		}

		/// <summary>
		/// Begins a new PLUS statement.
		/// </summary>
		/// <param name="uid">UID of the instruction.</param>
		/// <param name="plusOperator">Identifier of the operator.</param>
		/// <param name="condition">Condition.</param>
		/// <param name="condFlag">Is this a condition or not.</param>
		/// <param name="enoFlag">ENO functionality.</param>
		/// <param name="stwFlag">Save into STW.</param>
		/// <param name="writeFlag">Write to bus.</param>
		/// <param name="noIntFlag">No interruption command.</param>
		/// <param name="negatedFlag">Negated?</param>
		/// <exception cref="OffsetCheckExpectedException">Exception.</exception>
		public override void BeginInstruction(int uid, PlusOperator plusOperator, PlusCondition condition, bool condFlag, bool enoFlag, bool stwFlag, bool writeFlag, bool noIntFlag, bool negatedFlag)
		{
			// The instruction is passed on before the check, so the output has already seen it
			// when the exception is thrown.
			base.BeginInstruction(uid, plusOperator, condition, condFlag, enoFlag, stwFlag, writeFlag, noIntFlag, negatedFlag);

			m_InstructionUid = uid;
			m_CurrentPlusStatementInfo = new CollectedPlusStatementInfo(plusOperator);
			m_CurrentStmt = plusOperator;
			// m_LastStmt is never set in this class, so while it stays UNDEFINED this branch does
			// not run; if it is set, the next instruction must be JU.
			if (m_LastStmt != PlusOperator.UNDEFINED)
			{
				m_LastStmt = PlusOperator.UNDEFINED;
				if (m_CurrentStmt != PlusOperator.JU)
					throw new OffsetCheckExpectedException(BlockLogicErrorConverter.GetString(BlockLogicError.BLE_UnexpectedObjTypeForFC), uid);
			}

		}

		/// <summary>
		/// Expects the type of the following operand.
		/// </summary>
		/// <param name="type">The type.</param>
		public override void AddType(PlusType type)
		{
            m_CurrentPlusStatementInfo.AddType(type.FromPlusType());
			base.AddType(type);
		}

		/// <summary>
		/// Expects a native direct operand (data available in processor registers).
		/// </summary>
		/// <param name="uid">UID of the operand.</param>
		/// <param name="scope">Scope of the operand.</param>
		/// <param name="location">Location of the operand.</param>
		/// <param name="nr">Number of the operand.</param>
		public override void AddDirectNative(int uid, Scope scope, Location location, uint nr)
		{
			base.AddDirectNative(uid, scope, location, nr);
            // Unlike the switchers, this class counts the operand after forwarding; the counter
            // only matters for indirect operands, which count first.
            m_CurrentPlusStatementInfo.AddOperand();
		}

		/// <summary>
		/// Expects an direct, DB independent area operand.
		/// </summary>
		/// <param name="uid">UID of the operand.</param>
		/// <param name="area">Memory area of the operand.</param>
		/// <param name="offset">Offset of the operand (byte_offest*8 + bit_offset)</param>
		public override void AddDirectArea(int uid, Area area, uint offset)
		{
			base.AddDirectArea(uid, area, offset);
            m_CurrentPlusStatementInfo.AddOperand();
		}

		/// <summary>
		/// Expects an direct, DB dependent area operand
		/// </summary>
		/// <param name="uid">UID of the operand.</param>
		/// <param name="area">Memory area of the operand.</param>
		/// <param name="dbNr">Number of the DB.</param>
		/// <param name="offset">Offset of the operand (byte_offest*8 + bit_offset)</param>
		public override void AddDirectDB(int uid, Area area, int dbNr, uint offset)
		{
			base.AddDirectDB(uid, area, dbNr, offset);
            m_CurrentPlusStatementInfo.AddOperand();
		}

		/// <summary>
		/// Expects an immediate operand.
		/// </summary>
		/// <param name="uid">UID of the operand.</param>
		/// <param name="type">Type of the immediate.</param>
		/// <param name="constant">Value of the constant.</param>
		public override void AddImmediate(int uid, PlusType type, ulong constant)
		{
			base.AddImmediate(uid, type, constant);
            m_CurrentPlusStatementInfo.AddOperand();
		}

		/// <summary>
		/// Expects an immediate long (such as a string or a time) operand.
		/// </summary>
		/// <param name="uid">UID of the operand.</param>
		/// <param name="type">Type of the immediate.</param>
		/// <param name="bytes">Value of the immediate.</param>
		public override void AddImmediateLong(int uid, PlusType type, byte[] bytes)
		{
			base.AddImmediateLong(uid, type, bytes);
            m_CurrentPlusStatementInfo.AddOperand();
		}

		/// <summary>
		/// Expects an indirect operand with an immediate byte offset.
		/// </summary>
		/// <param name="uid">UID of the operand.</param>
		/// <param name="typeSafeFlag">Indicator, if the type of the operand is checked implicitly by the pointer.</param>
		/// <param name="grantedFlag">Indicator, if the memory access is subject to the authorization by the global data access mechanism.</param>
		/// <param name="ptrScope">Scope of the pointer.</param>
		/// <param name="ptrNr">Number of the pointer.</param>
		/// <param name="offset">Offset of the operand (byte_offest*8 + bit_offset).</param>
		/// <exception cref="OffsetCheckExpectedException">Exception.</exception>
		public override void AddIndirect(int uid, bool typeSafeFlag, bool grantedFlag, Scope ptrScope, uint ptrNr, uint offset)
		{
            // The operand is counted before the check so GetTypeForOpnd sees the type of this
            // operand.
            m_CurrentPlusStatementInfo.AddOperand();
			base.AddIndirect(uid, typeSafeFlag, grantedFlag, ptrScope, ptrNr, offset);

			// Offsets are in bits, byte*8+bit. For example, 17 is byte 2 bit 1 and is valid only
			// for BOOL, BYTE or unknown types, while 16 is always valid.
			if (!this.IsOffsetValid(offset))
				throw new OffsetCheckExpectedException(BlockLogicErrorConverter.GetString(BlockLogicError.BLE_UnexpectedObjTypeForFC), uid > 0 ? uid : m_InstructionUid);
		}

		/// <summary>
		/// Expects an indirect operand with an offset given by a slot.
		/// </summary>
		/// <param name="uid">UID of the operand.</param>
		/// <param name="typeSafeFlag">Indicator, if the type of the operand is checked implicitly by the pointer.</param>
		/// <param name="grantedFlag">Indicator, if the memory access is subject to the authorization by the global data access mechanism.</param>
		/// <param name="ptrScope">Scope of the pointer.</param>
		/// <param name="ptrNr">Number of the pointer.</param>
		/// <param name="slotScope">Scope of the offset.</param>
		/// <param name="slotLocation">Location of the offset.</param>
		/// <param name="slotNr">Number of the offset.</param>
		/// <remarks>The scope of the offset cannot be DB.</remarks>
		public override void AddIndirect(int uid, bool typeSafeFlag, bool grantedFlag, Scope ptrScope, uint ptrNr, Scope slotScope, Location slotLocation, uint slotNr)
		{
            // Slot-based offsets are only known at run time, so only the counter is advanced and
            // no check is made.
            m_CurrentPlusStatementInfo.AddOperand();
			base.AddIndirect(uid, typeSafeFlag, grantedFlag, ptrScope, ptrNr, slotScope, slotLocation, slotNr);
		}
	}
}
