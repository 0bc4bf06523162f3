/*
 * Holds one debug response. The request flags are fixed when the object is built. The statement
 * id, operand index and debug statement can be changed afterwards through their setters.
 */
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.Compiler;

namespace Siemens.Welrator.PlcLanguages.BlockLogic.Compiler
{
	public class InstructionCompilerDebugResponse : IDebugResponse
	{
		/// <summary>
		/// This field is readonly, so the request flags stay as constructed, unlike the other
		/// values.
		/// </summary>
		readonly DebugRequestFlags m_DebugRequest;

		int m_StatementUId;
		int m_OperandIndex;
		IIdent m_ResultOperand;
		/// <summary>
		/// The constructor does not set this field. It stays null until the DebugStatement setter
		/// is called.
		/// </summary>
		IPlusStatement m_DebugStatement;

		public InstructionCompilerDebugResponse(
			DebugRequestFlags debugRequest,
			int statementUId,
			int operandIndex,
			IIdent resultOperand)
		{
			m_DebugRequest = debugRequest;
			m_StatementUId = statementUId;
			m_OperandIndex = operandIndex;
			m_ResultOperand = resultOperand;
		}

		public DebugRequestFlags DebugRequest
		{
			get
			{
				return m_DebugRequest;
			}
		}

		public int StatementUId
		{
			get
			{
				return m_StatementUId;
			}
			set
			{
				m_StatementUId = value;
			}
		}

		public int OperandIndex
		{
			get
			{
				return m_OperandIndex;
			}
			set
			{
				m_OperandIndex = value;
			}
		}


		public IPlusStatement DebugStatement
		{
			get
			{
				return m_DebugStatement;
			}
			set
			{
				m_DebugStatement = value;
			}
		}
	}
}
