using System;
using Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus;
using Siemens.Welrator.Lang.CodeGenPlus.DOLInternal.MC7plus;

namespace Siemens.Welrator.PlcLanguages.BlockLogic.Compiler
{
	/// <summary>
	/// Distributes the plus code to two or more IMC7plusExchange2 objects (just like 'tee' in IO pipes)
	/// </summary>
	internal class MC7plusDistributor : IMC7plusExchange2
	{
		/// <summary>
		/// The target output channels
		/// </summary>
		private readonly IMC7plusExchange2[] m_Output;

		/// <summary>
		/// Constructor
		/// </summary>
		/// <param name="output">Pass to which output the code shall be passed</param>
		public MC7plusDistributor(params IMC7plusExchange2[] output)
		{
			// The array is kept as passed; a null array makes every call throw, and an empty one
			// drops all input.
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
            // Each call is forwarded to every output in array order; an exception from one output
            // stops delivery to the outputs after it.
            foreach (IMC7plusExchange2 outputExchange in m_Output)
			    outputExchange.BeginInstruction(uid, plusOperator, condition, condFlag, enoFlag, stwFlag, writeFlag, noIntFlag, negatedFlag);
		}

		/// <summary>
		/// Expects the type of the following operand
		/// </summary>
		/// <param name="type">The type</param>
		public void AddType(PlusType type)
		{
            foreach (IMC7plusExchange2 outputExchange in m_Output)
                outputExchange.AddType(type);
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
            foreach (IMC7plusExchange2 outputExchange in m_Output)
                outputExchange.AddDirectNative(uid, scope, location, nr);
		}

		/// <summary>
		/// Expects an direct, DB independent area operand
		/// </summary>
		/// <param name="uid">UID of the operand</param>
		/// <param name="area">Memory area of the operand</param>
		/// <param name="offset">Offset of the operand (byte_offest*8 + bit_offset)</param>
		public void AddDirectArea(int uid, Area area, uint offset)
		{
            foreach (IMC7plusExchange2 outputExchange in m_Output)
                outputExchange.AddDirectArea(uid, area, offset);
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
            foreach (IMC7plusExchange2 outputExchange in m_Output)
                outputExchange.AddDirectDB(uid, area, dbNr, offset);
		}

		/// <summary>
		/// Expects an immediate operand
		/// </summary>
		/// <param name="uid">UID of the operand</param>
		/// <param name="type">Type of the immediate</param>
		/// <param name="constant">Value of the constant</param>
		public void AddImmediate(int uid, PlusType type, ulong constant)
		{
            // All outputs receive the same arguments, so an output that transforms values cannot
            // affect the others.
            foreach (IMC7plusExchange2 outputExchange in m_Output)
                outputExchange.AddImmediate(uid, type, constant);
		}

		/// <summary>
		/// Expects an immediate long (such as a string or a time) operand
		/// </summary>
		/// <param name="uid">UID of the operand</param>
		/// <param name="type">Type of the immediate</param>
		/// <param name="bytes">Value of the immediate</param>
		public void AddImmediateLong(int uid, PlusType type, byte[] bytes)
		{
            // The same byte array instance reaches every output, so an output that changes it
            // changes it for the outputs that come after.
            foreach (IMC7plusExchange2 outputExchange in m_Output)
                outputExchange.AddImmediateLong(uid, type, bytes);
		}

		/// <summary>
		/// Expects an indirect operand with an immediate byte offset
		/// </summary>
		/// <param name="uid">UID of the operand</param>
		/// <param name="typeSafeFlag">Indicates if the type of the operand is checked implicitly by the pointer</param>
		/// <param name="grantedFlag">Indicates if the memory access is subject to the authorization by the global data access mechanism</param>
		/// <param name="ptrScope">Scope of the pointer</param>
		/// <param name="ptrNr">Number of the pointer</param>
		/// <param name="offset">Offset of the operand (byte_offest*8 + bit_offset)</param>
		public void AddIndirect(int uid, bool typeSafeFlag, bool grantedFlag, Scope ptrScope, uint ptrNr, uint offset)
		{
            foreach (IMC7plusExchange2 outputExchange in m_Output)
                outputExchange.AddIndirect(uid, typeSafeFlag, grantedFlag, ptrScope, ptrNr, offset);
		}

		/// <summary>
		/// Expects an indirect operand with an offset given by a slot.
		/// </summary>
		/// <param name="uid">UID of the operand</param>
		/// <param name="typeSafeFlag">Indicates if the type of the operand is checked implicitly by the pointer</param>
		/// <param name="grantedFlag">Indicates if the memory access is subject to the authorization by the global data access mechanism</param>
		/// <param name="ptrScope">Scope of the pointer</param>
		/// <param name="ptrNr">Number of the pointer</param>
		/// <param name="slotScope">Scope of the offset</param>
		/// <param name="slotLocation">Location of the offset</param>
		/// <param name="slotNr">Number of the offset</param>
		/// <remarks>The scope of the offset cannot be DB</remarks>
		public void AddIndirect(int uid, bool typeSafeFlag, bool grantedFlag, Scope ptrScope, uint ptrNr, Scope slotScope, Location slotLocation, uint slotNr)
		{
            foreach (IMC7plusExchange2 outputExchange in m_Output)
                outputExchange.AddIndirect(uid, typeSafeFlag, grantedFlag, ptrScope, ptrNr, slotScope, slotLocation, slotNr);
		}

		#endregion
	}
}
