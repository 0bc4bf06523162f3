/*
 * Links tcs statements to the operands of one real statement. Each link takes the ident of the tcs
 * statement's first operand and looks it up in a list of the real statement's variable operands.
 * That list is built lazily per direction: read operands for inputs, write operands for outputs. A
 * matching entry is removed, so each operand index is linked at most once, and the tcs statement
 * records the real statement's UId and that index.
 */
using System;
using System.Collections.Generic;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.PLInterface;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.PlusGenerator.DebugInfo
{
	static class PlusStatementExtensions
	{
		public static IRealStatement ToRealStatement(this IPlusStatement plusStatement)
		{
			return new RealStatement(plusStatement);
		}
	}

	class RealStatement : IRealStatement
	{
		public RealStatement(IPlusStatement realStatement)
		{
			if (realStatement == null)
				throw new ArgumentNullException("realStatement");

			m_RealStatement = realStatement;
		}

		public void LinkInputOperand(IPlusStatement tcsStatement)
		{
			LinkRealStatementImpl(tcsStatement, false);
		}

		public void LinkOutputOperand(IPlusStatement tcsStatement)
		{
			LinkRealStatementImpl(tcsStatement, true);
		}

		private void LinkRealStatementImpl(IPlusStatement tcsStatement, bool outputOperand)
		{
			// Only operand 0 of the tcs statement is matched, so it needs at least one operand.
			var tcsOperand = tcsStatement.Operands[0].Operand;

			if (outputOperand)
			{
				EnsureOutputOperands(tcsStatement);

				var operandIndex = ConsumeFirstMatchingOperand(m_OutputOperands, tcsOperand);
				if (operandIndex != -1)
				{
					// For outputs, keep-alive is set on the real statement's operand, whereas for
					// inputs it is set on operand 0 of the tcs statement.
					m_RealStatement.SetKeepAlive(operandIndex);
					tcsStatement.SetRealStatement(m_RealStatement.UId, operandIndex);
				}
			}
			else
			{
				EnsureInputOperands();

				var operandIndex = ConsumeFirstMatchingOperand(m_InputOperands, tcsOperand);
				if (operandIndex != -1)
				{
					tcsStatement.SetKeepAlive(0);
					tcsStatement.SetRealStatement(m_RealStatement.UId, operandIndex);
				}
			}
		}

		private void EnsureInputOperands()
		{
			if (m_InputOperands == null)
			{
				m_InputOperands = new List<Tuple<IIdent, int>>();
				AddOperandsIf(m_InputOperands, (IPlusParameterInfo p) => !p.IsWriteAccess);
			}
		}

		private void EnsureOutputOperands(IPlusStatement tcs)
		{
			if (m_OutputOperands == null)
			{
				m_OutputOperands = new List<Tuple<IIdent, int>>();
				// The lambda runs while the list is filled, so the Types of the statement passed
				// on the first output link decide for all later links; InOut operands are included
				// only when that type is Struct.
				AddOperandsIf(m_OutputOperands, (IPlusParameterInfo p) => p.IsWriteAccess && (tcs.Types[0] == TypeClass.Struct || p.ParamMode != Mode.InOut));
			}
		}

		private void AddOperandsIf(ICollection<Tuple<IIdent, int>> collection, Predicate<IPlusParameterInfo> predicate)
		{
			// With no operands the list stays empty but non-null, so it is not rebuilt later.
			if (m_RealStatement.Operands == null)
				return;

			for (int i = 0; i < m_RealStatement.Operands.Length; i++)
			{
				var pi = m_RealStatement.StatementInfo.GetOperandInfo(i);
				if (pi.Type == PlusParamType.Variable)
				{
					if (predicate(pi))
					{
						var reference = m_RealStatement.Operands[i];
						if (reference != null)
							collection.Add(Tuple.Create(reference.Operand, i));
					}
				}
			}
		}

		/// <summary>
		/// Idents are compared by reference. If the same ident sits at indices 1 and 3, the first
		/// call returns 1, the second returns 3 and a third returns -1.
		/// </summary>
		private static int ConsumeFirstMatchingOperand(IList<Tuple<IIdent, int>> identsFromRealStatement, IIdent identFromTcs)
		{
			for (int i = 0; i < identsFromRealStatement.Count; i++)
			{
				var currentIdent = identsFromRealStatement[i];
				if (currentIdent.Item1 == identFromTcs)
				{
					identsFromRealStatement.RemoveAt(i);
					return currentIdent.Item2;
				}
			}
			return -1;
		}

		private readonly IPlusStatement m_RealStatement;
		private IList<Tuple<IIdent, int>> m_InputOperands;
		private IList<Tuple<IIdent, int>> m_OutputOperands;
	}
}
