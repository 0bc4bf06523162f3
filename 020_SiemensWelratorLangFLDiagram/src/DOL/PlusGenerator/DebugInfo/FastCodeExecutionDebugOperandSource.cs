/*
 * Serves every request of the debug operand source without touching a reader, a compiler or a
 * statement list. Each operand read returns the one null debug operand the instance holds, and the
 * age read returns that operand's debug value. Both convertible reads hand back a new operand
 * whose parts are all null, so nothing a net asks for here ever emits debug statements. The
 * factory's fast code execution path is what puts it into the services.
 */
using Siemens.Welrator.Lang.FLDiagram.DebugInfo;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.BlockLogic.DebugInfo.Plus;
using Siemens.Welrator.PlcLanguages.BlockLogic.DebugInfo.Plus.Compiler;
using System.Collections.Generic;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.PlusGenerator.DebugInfo
{
	using FLDInterface = Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.FLDInterface;
	using IdentManager = Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
	using Types = Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;

	internal class FastCodeExecutionDebugOperandSource : IDebugOperandSource
	{
		/// <summary>
		/// One per instance and returned from every read, so all wires and idents read through one
		/// instance get the very same object.
		/// </summary>
		readonly IDebugOperand m_DebugOperand = new NullDebugOperand();

		#region Implementation of IDebugOperandSource

		/// <summary>
		/// The list is ignored; no read on this source produces statements that would need
		/// appending.
		/// </summary>
		public void SetICCompileContext(IList<IPlusStatement> icStatementList)
		{ }

		public IDebugOperand ReadRlo()
		{
			return m_DebugOperand;
		}

		public IAgeProvider ReadAge()
		{
			return m_DebugOperand.DebugValue;
		}

		/// <summary>
		/// No type check happens here, so no wire ever makes this throw, whatever its operand type.
		/// </summary>
		public IDebugOperand ReadBoolOperand(FLDInterface.IFLDWire wire)
		{
			return m_DebugOperand;
		}

		public IDebugOperand ReadOperand(FLDInterface.IFLDWire wire)
		{
			return m_DebugOperand;
		}

		public IDebugOperand ReadOperand(IdentManager.IIdent operand)
		{
			return m_DebugOperand;
		}

		public IDebugOperand ReadOperand(IdentManager.IIdent operand, Types.TypeClass type)
		{
			return m_DebugOperand;
		}

		public IDebugOperand ReadOperand(IdentManager.IIdent operand, Types.TypeClass type, uint bitSize)
		{
			return m_DebugOperand;
		}

		public IConvertibleOperand ReadInConvertibleOperand(FLDInterface.IFLDWire wire)
		{
			// A new object each time, although it holds nothing of its own beyond the static null
			// operand.
			return new FastCodeExecutionConvertibleOperand();
		}

		public IConvertibleOperand ReadOutConvertibleOperand(FLDInterface.IFLDWire wire, IdentManager.IIdent convertSource)
		{
			return new FastCodeExecutionConvertibleOperand();
		}

		public IDebugOperand ReadMember(IdentManager.IIdent structure, Types.TypeClass memberType, string memberIdentifier)
		{
			return m_DebugOperand;
		}

		#endregion Implementation of IDebugOperandSource
	}
}
