/*
 * Collects import errors and, before storing each one, rewrites the UIds in its extended info from
 * the UIds used during import back to the original ones, using the mapping passed in. When an
 * operand or call info maps to zero, the statement that references it is looked up in the
 * statement list and that statement's mapped UId is stored instead. An abort request from any
 * logged error stays set for the logger's lifetime. GetLoggingResult wraps the collected errors
 * and flags an error whenever at least one was logged.
 */
using System.Collections.Generic;
using System.Linq;
using Siemens.Welrator.PlcLanguages.BlockLogic.STL.EOM.ErrorHandling;

namespace Siemens.Welrator.PlcLanguages.BlockLogic.STL.EOM.Implementation.ErrorHandling
{
    internal class ErrorLogger : IErrorLoggerEOM
    {
		/// <summary>
		/// Keys are UIds used during import and values are original UIds; a value of 0 is treated
		/// as having no original UId.
		/// </summary>
		private readonly IDictionary<int, int> m_MappedUids;

		private readonly IList<IStatementDataEOM> m_StatementDataList;
		private readonly IList<IErrorInfoEOM> m_Errors;

        public ErrorLogger(IDictionary<int, int> mappedUids, IList<IStatementDataEOM> statementDataList)
        {
            m_MappedUids = mappedUids;
            m_StatementDataList = statementDataList;
            m_Errors = new List<IErrorInfoEOM>();
        }

	    public bool Abort { get; private set; }

		public void LogError(ElementTypeEOM elementType, ErrorKindEOM errorKind, IExtendedErrorInfoEOM extendedErrorInfo = null, bool abortAfterError = false)
		{
			// The OR-assignment makes Abort sticky: once any call requests abort, later calls
			// passing false never clear it.
			Abort |= abortAfterError;
			// The extended info is changed in place before it is stored, so the caller's object
			// ends up holding the original UIds.
			ReplaceNewUidsWithOriginalUidsForErrorMessages(extendedErrorInfo);
            m_Errors.Add(new ErrorInfoEOM(errorKind, elementType, extendedErrorInfo));
		}

		private void ReplaceNewUidsWithOriginalUidsForErrorMessages(IExtendedErrorInfoEOM extendedErrorInfo)
		{
			if (extendedErrorInfo == null) return;
			int originalUid;
			if (extendedErrorInfo.StatementUId != null)
			{
				// An unmapped statement UId is left as it is.
				if (m_MappedUids.TryGetValue(extendedErrorInfo.StatementUId.Value, out originalUid))
				{
					extendedErrorInfo.StatementUId = originalUid;
				}
			}
			if (extendedErrorInfo.CallInfoUId != null)
			{
				if (m_MappedUids.TryGetValue(extendedErrorInfo.CallInfoUId.Value, out originalUid))
				{
					if (originalUid != 0)
					{
						extendedErrorInfo.CallInfoUId = originalUid;
					}
					else
					{
						// no original UId for the call info, therefore try to set the UId of the referencing statement
						var operandUid = extendedErrorInfo.OperandUId;
						// SetErrorUIds checks the operand before the call info, so the operand UId
						// is cleared here to make it search by call info. It is restored
						// afterwards so the operand block below still runs.
						extendedErrorInfo.OperandUId = null;
						SetErrorUIds(extendedErrorInfo);
						extendedErrorInfo.OperandUId = operandUid;
					}
				}
			}
			if (extendedErrorInfo.OperandUId != null)
			{
				if (m_MappedUids.TryGetValue(extendedErrorInfo.OperandUId.Value, out originalUid))
				{
					if (originalUid != 0)
					{
						extendedErrorInfo.OperandUId = originalUid;
					}
					else
					{
						// no original UId for the operand, therefore try to set the UId of the referencing statement
						SetErrorUIds(extendedErrorInfo);
					}
				}
			}
		}

		/// <summary>
		/// Finds the first statement whose first or second operand has the given operand UId; when
		/// no operand UId is set, it matches the call info UId instead. It clears the UId that was
		/// searched and, if that statement's UId is mapped, stores the mapped UId as StatementUId.
		/// Example: operand 57 maps to 0 and statement 12 holds operand 57 and maps to 3, so
		/// OperandUId becomes null and StatementUId becomes 3. If no statement matches, the UId is
		/// still cleared and StatementUId is unchanged.
		/// </summary>
		private void SetErrorUIds(IExtendedErrorInfoEOM extendedErrorInfo)
		{
			int? refStmt = null;
			if (extendedErrorInfo.OperandUId != null)
			{
				var statement = m_StatementDataList.FirstOrDefault(stmt => stmt.FirstOperand?.UId == extendedErrorInfo.OperandUId || stmt.SecondOperand?.UId == extendedErrorInfo.OperandUId);
				refStmt = statement?.UId;
				extendedErrorInfo.OperandUId = null;
			}
			else if (extendedErrorInfo.CallInfoUId != null)
			{
				var statement = m_StatementDataList.FirstOrDefault(stmt => stmt.CallInfo?.UId == extendedErrorInfo.CallInfoUId);
				refStmt = statement?.UId;
				extendedErrorInfo.CallInfoUId = null;
			}

			if (refStmt != null && m_MappedUids.TryGetValue(refStmt.Value, out var stmtUid))
			{
				extendedErrorInfo.StatementUId = stmtUid;
			}
		}

		public IImportResultEOM GetLoggingResult()
        {
			// Error is true exactly when the list is not empty. The live list is passed, so errors
			// logged after this call also appear in the result.
			return new ImportResultEOM(m_Errors.Count > 0, m_Errors);
        }
    }
}
