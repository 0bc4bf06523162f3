using System;
using Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus;
using Siemens.Welrator.Lang.CodeGenPlus.DOLInternal;
using Siemens.Welrator.Lang.CodeGenPlus.DOLInternal.MC7plus;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.PlcLanguages.MC7plus;

namespace Siemens.Welrator.PlcLanguages.BlockLogic.Compiler
{
    /// <summary>
    /// Switches the type of an immediate when the type has to differ from the type declared in the Plus Statement and the 
    /// declared type is compatible with the expected type of the operand
    /// </summary>
	internal class ImmediateLongToImmediateSwitcher : IMC7plusExchange2
	{
		/// <summary>
		/// Generic immediate long handler
		/// </summary>
		/// <param name="uid">UID of the instruction</param>
		/// <param name="type">Type of the immediate long</param>
		/// <param name="bytes">Value of the immediate long</param>
		delegate void AddImmediateLongImpl(int uid, PlusType type, byte[] bytes);

		/// <summary>
		/// Handler for immediate longs. 
		/// Sometimes switched out for an immediate long handler which transforms immediates
		/// </summary>
		AddImmediateLongImpl CurrentAddImmediateLong { get; set; }

		/// <summary>
		/// The output of this forwarder
		/// </summary>
		readonly IMC7plusExchange2 m_Output;

		/// <summary>
		/// Information about the current statement
		/// </summary>
		CollectedPlusStatementInfo m_CurrentStatementInfo;

		/// <summary>
		/// Constructor
		/// </summary>
		/// <param name="output">The output</param>
		public ImmediateLongToImmediateSwitcher(IMC7plusExchange2 output)
		{
			if (output == null)
				throw new ArgumentNullException("output");
			m_Output = output;
		}

		#region IMC7plusExchange2 Members

		/// <summary>
		/// Begins a new PLUS statement
		/// </summary>
		/// <param name="uid">UID of the instruction</param>
		/// <param name="plusOperator">Identifier of the operator</param>
		/// <param name="condition">Condition</param>
		/// <param name="condFlag">Is this a condition or not</param>
		/// <param name="enoFlag">ENO functionality</param>
		/// <param name="stwFlag">Save into STW</param>
		/// <param name="writeFlag">Write to bus</param>
		/// <param name="noIntFlag">No interruption command</param>
		/// <param name="negatedFlag">Negated</param>
		public void BeginInstruction(int uid, PlusOperator plusOperator, PlusCondition condition, bool condFlag, bool enoFlag, bool stwFlag, bool writeFlag, bool noIntFlag, bool negatedFlag)
		{
			ResetState(plusOperator);
			m_Output.BeginInstruction(uid, plusOperator, condition, condFlag, enoFlag, stwFlag, writeFlag, noIntFlag, negatedFlag);
		}

        /// <summary>
        /// Resets the state of this forwarder depending on the operator
        /// </summary>
        /// <param name="plusOperator">The operator</param>
        private void ResetState(PlusOperator plusOperator)
        {
            // Every instruction starts with fresh statement info, so operand counting and expected
            // types never carry over from the previous instruction.
            m_CurrentStatementInfo = new CollectedPlusStatementInfo(plusOperator);
            // ASC, CH and STR take character constants as they are; every other operator gets the
            // handler that may turn a CharX or WCharX constant into a plain immediate.
            if (IsInstructionAcceptingString(plusOperator))
                CurrentAddImmediateLong = AddImmediateLongWithoutChanges;
            else
                CurrentAddImmediateLong = AddImmediateLongTransforming;
		}

        /// <summary>
        /// Announces that the next operand will be passed
        /// </summary>
        private void NextOperand()
        {
            m_CurrentStatementInfo.AddOperand();
        }

		/// <summary>
		/// Expects the type of the following operand
		/// </summary>
		/// <param name="type">The type</param>
		public void AddType(PlusType type)
		{
			m_CurrentStatementInfo.AddType(type.FromPlusType());
			m_Output.AddType(type);
		}

		/// <summary>
		/// Expects a native direct operand (data available in processor registers)
		/// </summary>
		/// <param name="uid">UID of the operand</param>
		/// <param name="scope">Scope of the operand</param>
		/// <param name="location">Location of the operand</param>
		/// <param name="nr">Number of the operand</param>
		public void AddDirectNative(int uid, Scope scope, Location location, uint nr)
		{
            NextOperand();
            m_Output.AddDirectNative(uid, scope, location, nr);
		}

		/// <summary>
		/// Expects an direct, DB independent area operand
		/// </summary>
		/// <param name="uid">UID of the operand</param>
		/// <param name="area">Memory area of the operand</param>
		/// <param name="offset">Offset of the operand (byte_offest*8 + bit_offset)</param>
		public void AddDirectArea(int uid, Area area, uint offset)
		{
            NextOperand();
            m_Output.AddDirectArea(uid, area, offset);
		}

		/// <summary>
		/// Expects an direct, DB dependent area operand
		/// </summary>
		/// <param name="uid">UID of the operand</param>
		/// <param name="area">Memory area of the operand</param>
		/// <param name="dbNr">Number of the DB</param>
		/// <param name="offset">Offset of the operand (byte_offest*8 + bit_offset)</param>
		public void AddDirectDB(int uid, Area area, int dbNr, uint offset)
		{
			NextOperand();
			m_Output.AddDirectDB(uid, area, dbNr, offset);
		}

		/// <summary>
		/// Expects an immediate operand
		/// </summary>
		/// <param name="uid">UID of the operand</param>
		/// <param name="type">Type of the immediate</param>
		/// <param name="constant">Value of the constant</param>
		public void AddImmediate(int uid, PlusType type, ulong constant)
		{
			NextOperand();
			m_Output.AddImmediate(uid, type, constant);
		}

        /// <summary>
        /// Expects an immediate long (such as a string or a time) operand.
        /// It transforms the immediate long to an immediate constant if necessary.
        /// </summary>
        /// <param name="uid">UID of the operand</param>
        /// <param name="type">Type of the immediate</param>
        /// <param name="bytes">Value of the immediate</param>
        public void AddImmediateLong(int uid, PlusType type, byte[] bytes)
        {
            // The operand counter is advanced before the handler runs, so GetExpectedType inside
            // the handler looks at the operand being added now.
            NextOperand();
            CurrentAddImmediateLong(uid, type, bytes);
        }

        /// <summary>
        /// Handles an immediate long operand w/o further transforming the long to an immediate constant
        /// </summary>
        /// <param name="uid">UID of the operand</param>
        /// <param name="type">Type of the immediate</param>
        /// <param name="bytes">Value of the immediate</param>
		void AddImmediateLongWithoutChanges(int uid, PlusType type, byte[] bytes)
		{
            m_Output.AddImmediateLong(uid, type, bytes);
		}

        /// <summary>
        /// Handles an immediate long operand by transforming it to an immediate constant if necessary and possible
        /// </summary>
        /// <param name="uid">UID of the operand</param>
        /// <param name="type">Type of the immediate</param>
        /// <param name="bytes">Value of the immediate</param>
        void AddImmediateLongTransforming(int uid, PlusType type, byte[] bytes)
        {
            // Only CharX and WCharX constants are candidates for conversion; any other long
            // constant, such as a time, is passed on unchanged.
            if (type != PlusType.CharX && type != PlusType.WCharX)
                AddImmediateLongWithoutChanges(uid, type, bytes);
            else
            {
                var expectType = GetExpectedType().ToPlusType();
                // If the operand itself expects a character string, the constant already has the
                // right form and is passed on as it is.
                if (expectType == PlusType.CharX || expectType == PlusType.WCharX)
                    AddImmediateLongWithoutChanges(uid, type, bytes);
                else
                {
                    // Only numeric, bit and char types can take the packed bytes; any other
                    // expected type stops compilation.
                    if (!IsTransformationAllowed(expectType))
                        throw new CompilerException("Unexpected type: " + expectType.ToString());
                    // The immediate is emitted with the expected type instead of the declared
                    // CharX or WCharX type.
                    m_Output.AddImmediate(uid, expectType, TransformToImmediate(bytes, type));
                }
            }
        }

        /// <summary>
        /// Transforms the bytes of the immediate to an immediate constant depending on the value type
        /// </summary>
        /// <param name="bytes">Value of the immediate</param>
        /// <param name="valueType">Type of the immediate</param>
        /// <returns>Transformed bytes</returns>
        ulong TransformToImmediate(byte[] bytes, PlusType valueType)
        {
            ulong result = 0;
            int wordOffset = 0; 
            int size;
            // For CharX the length sits in bytes[1] and the characters start at bytes[2].
            if (valueType == PlusType.CharX)
                size = bytes[1];
            else
            {
                // For WCharX the length is the 16-bit value in bytes[2..3]; a nonzero high byte
                // means a length above 255, which is rejected.
                size = bytes[3];
                if (bytes[2] != 0)
                    throw new CompilerException("WString too long.");
            }

            if (valueType == PlusType.WCharX)
            {
                // WCharX characters start at bytes[4] and take two bytes each, so the byte count
                // is twice the character count.
                wordOffset = 2;
                size *= 2;
            }
            if (size > 8)
                throw new CompilerException("Character constant too long.");
            // The bytes are packed big endian with the first character in the highest byte. For
            // example, CharX bytes {x, 2, 0x41, 0x42} give 0x4142. More than 8 bytes would shift
            // past 64 bits.
            for (int ix = 0; ix < size; ix++)
                result |= (ulong)bytes[wordOffset + 2 + ix] << 8 * (size - 1 - ix);

            return result;
        }

        /// <summary>
        /// Returns true if the type is numeric or a bit type (numeric here includes char and life-time)
        /// </summary>
        /// <param name="expectedType">Type to be checked</param>
        /// <returns>True if the type is numeric</returns>
        bool IsTransformationAllowed(PlusType expectedType)
        {
            // Time and the char types count as numeric here, so a short text constant can stand in
            // for them.
            switch (expectedType)
            {
                case PlusType.Bool:
                case PlusType.Byte:
                case PlusType.SInt:
                case PlusType.USInt:
                case PlusType.Int:
                case PlusType.UInt:
                case PlusType.DInt:
                case PlusType.UDInt:
                case PlusType.Time:
                case PlusType.Char:
                case PlusType.WChar:
                    return true;
                default:
                    return false;
            }
        }

		/// <summary>
		/// Expects an indirect operand with an immediate byte offset
		/// </summary>
		/// <param name="uid">UID of the operand</param>
		/// <param name="typeSafeFlag">Indicator, if the type of the operand is checked implicitly by the pointer</param>
		/// <param name="grantedFlag">Indicator, if the memory access is subject to the authorization by the global data access mechanism</param>
		/// <param name="ptrScope">Scope of the pointer</param>
		/// <param name="ptrNr">Number of the pointer</param>
		/// <param name="offset">Offset of the operand (byte_offest*8 + bit_offset)</param>
		public void AddIndirect(int uid, bool typeSafeFlag, bool grantedFlag, Scope ptrScope, uint ptrNr, uint offset)
		{
			NextOperand();
			m_Output.AddIndirect(uid, typeSafeFlag, grantedFlag, ptrScope, ptrNr, offset);
		}

		/// <summary>
		/// Expects an indirect operand with an offset given by a slot.
		/// </summary>
		/// <param name="uid">UID of the operand</param>
		/// <param name="typeSafeFlag">Indicator, if the type of the operand is checked implicitly by the pointer</param>
		/// <param name="grantedFlag">Indicator, if the memory access is subject to the authorization by the global data access mechanism</param>
		/// <param name="ptrScope">Scope of the pointer</param>
		/// <param name="ptrNr">Number of the pointer</param>
		/// <param name="slotScope">Scope of the offset</param>
		/// <param name="slotLocation">Location of the offset</param>
		/// <param name="slotNr">Number of the offset</param>
		/// <remarks>The scope of the offset cannot be DB</remarks>
		public void AddIndirect(int uid, bool typeSafeFlag, bool grantedFlag, Scope ptrScope, uint ptrNr, Scope slotScope, Location slotLocation, uint slotNr)
        {
            NextOperand();
            m_Output.AddIndirect(uid, typeSafeFlag, grantedFlag, ptrScope, ptrNr, slotScope, slotLocation, slotNr);
		}

		#endregion

		/// <summary>
		/// Decides if the given plusOperator accepts character constants or not
		/// </summary>
		/// <param name="plusOperator">Plus operator to check</param>
		/// <returns>True if the operator accepts a string, false otherwise</returns>
		private static bool IsInstructionAcceptingString(PlusOperator plusOperator)
		{
			// Operators that take character constants directly; their CharX and WCharX operands
			// are never converted.
			switch (plusOperator)
			{
				case PlusOperator.ASC:
				case PlusOperator.CH:
				case PlusOperator.STR:
					return true;
	
				default:
					return false;
			}
		}

		/// <summary>
		/// Returns the expected type of the next operand
		/// </summary>
		TypeClass GetExpectedType()
		{
			// Depends on AddOperand having been called for the current operand, which
			// AddImmediateLong does before dispatching.
			return m_CurrentStatementInfo.GetExpectedTypeOfCurrentOperand();
		}
	}
}
