using System;
using Siemens.Welrator.Lang.CodeGenPlus.DOL;
using Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus;
using Siemens.Welrator.Lang.CodeGenPlus.DOLInternal;
using Siemens.Welrator.Lang.CodeGenPlus.DOLInternal.MC7plus;
using Siemens.Welrator.Lang.FLDiagram.DOL.FldNetUpdate.UpdateConstantType;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.PlcLanguages.MC7plus;

namespace Siemens.Welrator.PlcLanguages.BlockLogic.Compiler
{
    /// <summary>
    /// Switches the type of a real-/lreal-constant according to the expected operand.
    /// When no switching needed, the operands are passed forward unchanged.
    /// </summary>
    internal class RealLRealSwitcher : IMC7plusExchange2
    {
        /// <summary>
        /// The output of this forwarder
        /// </summary>
        private readonly IMC7plusExchange2 m_Output;

        /// <summary>
        /// Information about the current statement
        /// </summary>
        private CollectedPlusStatementInfo m_CurrentStatementInfo;

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="output">The output</param>
        public RealLRealSwitcher(IMC7plusExchange2 output)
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
            m_CurrentStatementInfo = new CollectedPlusStatementInfo(plusOperator);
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
            m_CurrentStatementInfo.AddOperand();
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
            m_CurrentStatementInfo.AddOperand();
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
            m_CurrentStatementInfo.AddOperand();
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
			m_CurrentStatementInfo.AddOperand();
			// A Real constant is widened when the operand expects 64 bits, and an LReal constant
			// is narrowed when it expects 32 bits; other types pass through unchanged.
			switch (type)
			{
				case PlusType.Real:
					// GetExpectedRealType throws for operands that are neither 32 nor 64 bits
					// wide, so a float constant for such an operand stops compilation.
					if (GetExpectedRealType() != TypeClass.REAL)
					{
						constant = GetLRealForReal(constant);
						type = PlusType.LReal;
					}
					break;
				case PlusType.LReal:
					if (GetExpectedRealType() != TypeClass.LREAL)
					{
						// Narrowing to single precision can lose precision; values beyond the
						// float range become infinity.
						constant = GetRealForLReal(constant);
						type = PlusType.Real;
					}
					break;
			}

			m_Output.AddImmediate(uid, type, constant);
        }

        /// <summary>
        /// Returns the conversion of an lreal constant to a real constant
        /// </summary>
        /// <param name="constant">The constant to convert</param>
        /// <returns>The converted constant</returns>
        private ulong GetRealForLReal(ulong constant)
        {
            double lrealValue = BitConverter.ToDouble(BitConverter.GetBytes(constant), 0);

            // Only the low 32 bits carry the float; widening to ulong leaves the upper half zero.
            return BitConverter.ToUInt32(BitConverter.GetBytes((float)lrealValue), 0);
        }

        /// <summary>
        /// Returns the conversion of a real constant to an lreal constant
        /// </summary>
        /// <param name="constant">The constant to convert</param>
        /// <returns>The converted constant</returns>
        private ulong GetLRealForReal(ulong constant)
        {
            // The float is read from the lowest 4 bytes of the constant, so the upper half is
            // ignored.
            float realValue = BitConverter.ToSingle(BitConverter.GetBytes(constant), 0);

            // Every float is exactly representable as a double, so widening never loses a value.
            // For example, 1.0f (0x3F800000) becomes 0x3FF0000000000000.
            return BitConverter.ToUInt64(BitConverter.GetBytes((double)realValue), 0);
        }

        /// <summary>
        /// Returns the REAL-TypeClass if the corresponding expected type 
        /// for the next operand has the size of 4 bytes, otherwise the LREAL-TypeClass
        /// </summary>
        /// <returns>The TypeClass the next operand has to have</returns>
        private TypeClass GetExpectedRealType()
        {
            TypeClass expectedType = GetExpectedType();
            // Only the bit size decides, so any 32-bit or 64-bit expected type is accepted, not
            // only REAL and LREAL.
            switch (expectedType.TypeToBitsize())
            {
                case 32:
                    return TypeClass.REAL;
                case 64:
                    return TypeClass.LREAL;
                default:
                    throw new CompilerException(string.Format("(L)Real incompatible type: {0}", expectedType));
            }
        }

        /// <summary>
        /// Expects an immediate long (such as a string or a time) operand
        /// </summary>
        /// <param name="uid">UID of the operand</param>
        /// <param name="type">Type of the immediate</param>
        /// <param name="bytes">Value of the immediate</param>
        public void AddImmediateLong(int uid, PlusType type, byte[] bytes)
        {
            m_CurrentStatementInfo.AddOperand();
            m_Output.AddImmediateLong(uid, type, bytes);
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
            m_CurrentStatementInfo.AddOperand();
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
            m_CurrentStatementInfo.AddOperand();
            m_Output.AddIndirect(uid, typeSafeFlag, grantedFlag, ptrScope, ptrNr, slotScope, slotLocation, slotNr);
        }

        #endregion

        /// <summary>
        /// Returns the expected type of the next operand
        /// </summary>
        TypeClass GetExpectedType()
        {
            return m_CurrentStatementInfo.GetExpectedTypeOfCurrentOperand();
        }
    }
}
