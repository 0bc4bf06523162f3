/*
 * Checks the raw statement data before an STL statement is generated, logging each failure and
 * returning false if any check failed. Validate always checks that comments do not share
 * positions, and checks line-comment placement for every statement except empty lines. It then
 * runs exactly one structural check, chosen in this order: comment only, empty line, indirect
 * access, call with template parameters. Because of this order, a comment-only statement is never
 * checked as a call, even if it carries call info. The logger lives in a field only during
 * Validate, and the checks are joined with `&` so that all errors are reported.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.PlcLanguages.BlockLogic.STL.EOM.ErrorHandling;
using Siemens.Welrator.PlcLanguages.BlockLogic.STL.EOM.Implementation.ErrorHandling;
using Siemens.Welrator.PlcLanguages.BlockLogic.STL.EOM.Implementation.Interface;
using STLAccessEOM = Siemens.Welrator.PlcLanguages.BlockLogic.STL.EOM.STLAccessEOM;

namespace Siemens.Welrator.PlcLanguages.BlockLogic.STL.EOM.Implementation
{
    internal class PreGenerationValidator : IPreGenerationValidator
    {
        #region Private Properties
        /// <summary>
        /// Assigned at the start of Validate and cleared at the end; the helpers depend on it being
        /// set.
        /// </summary>
        private IErrorLoggerEOM ErrorLogger { get; set; }
        #endregion Private Properties

        #region Public Methods
        public bool Validate(IStatementDataEOM statementToValidate, IErrorLoggerEOM errorLogger)
        {
            if (statementToValidate == null)
            {
                throw new ArgumentNullException(nameof(statementToValidate));
            }

            if (errorLogger == null)
            {
                throw new ArgumentNullException(nameof(errorLogger));
            }

            ErrorLogger = errorLogger;

            bool valid = ValidateCommentsDoNotSharePositions(statementToValidate);

            if (!IsEmptyLineStatement(statementToValidate))
            {
                valid &= ValidateLineComment(statementToValidate);
            }
                
            if (IsCommentOnlyStatement(statementToValidate))
            {
                valid &= ValidateCommentOnlyStatement(statementToValidate);
            }
            else if (IsEmptyLineStatement(statementToValidate))
            {
                valid &= ValidateEmptyStatement(statementToValidate);
            }
            else if(statementToValidate.Access.IsIndirectAccess())
            {
                valid &= ValidateIndirectAccess(statementToValidate);
            }
            else if(statementToValidate.CallInfo != null)
            {
                valid &= ValidateCall(statementToValidate);
                valid &= CheckTemplateParameters(statementToValidate);
            }

            ErrorLogger = null;
            return valid;
        }

        /// <summary>
        /// Validates template parameters:
        /// check if all template parameters are filled in 
        /// check if same parameter is filled in multiple times
        /// </summary>
        private bool CheckTemplateParameters(IStatementDataEOM statementToValidate)
        {
            // Runs only for instructions; user-block calls have no template parameters to check
            // here.
            if (statementToValidate.CallInfo.IdentData?.Instruction == null)
            {
                return true;
            }

            bool result = true;
            // One set is shared across the cardinality, type and operation lists, so a name reused
            // across lists counts as a duplicate. It is reported under the category of the later
            // list.
            HashSet<string> templateValues = new HashSet<string>();
            if (statementToValidate.CallInfo.TemplateCardinality != null)
            {
                // Where applies HashSet.Add as a side effect while enumerating, so every
                // occurrence after the first is logged. Example: names A, A, A give two errors.
                foreach (var templateCardinality in statementToValidate.CallInfo.TemplateCardinality.Where((templateCardinality) => !templateValues.Add(templateCardinality.Item1)))
                {
                    LogTemplateError(statementToValidate, templateCardinality.Item1, TemplateType.CardinalityType);
                    result = false;
                }
            }

            if (statementToValidate.CallInfo.TemplateType != null)
            {
                foreach (var templateType in statementToValidate.CallInfo.TemplateType.Where((templateType) => !templateValues.Add(templateType.Item1)))
                {
                    LogTemplateError(statementToValidate, templateType.Item1, TemplateType.DataType);
                    result = false;
                }
            }

            if (statementToValidate.CallInfo.TemplateOperation != null)
            {
                foreach (var templateOperation in statementToValidate.CallInfo.TemplateOperation.Where((templateOperation) => !templateValues.Add(templateOperation.Item1)))
                {
                    LogTemplateError(statementToValidate, templateOperation.Item1, TemplateType.OperationType);
                    result = false;
                }
            }

            return result;
        }

        /// <summary>
        /// Reads IdentData.Instruction.Name, which CheckTemplateParameters has already checked for
        /// null before calling.
        /// </summary>
        private void LogTemplateError(IStatementDataEOM statementToValidate, string templateName, TemplateType templateType)
        {
            ErrorLogger.LogError(ElementTypeEOM.CallInfo, ErrorKindEOM.TemplateParameterDefinedMultipleTimes,
                new ExtendedErrorInfo()
                {
                    StatementUId = statementToValidate.UId,
                    CallInfoUId = statementToValidate.CallInfo.UId,
                    TemplateName = templateName,
                    TemplateType = templateType,
                    Name = statementToValidate.CallInfo.IdentData.Instruction.Name, // templated instructions only
                });
        }

	    private bool ValidateCommentsDoNotSharePositions(IStatementDataEOM statement)
	    {
		    if (statement.CommentArray == null)
		    {
			    return true;
		    }

		    // Compares the number of distinct positions with the total comment count; sorting does
		    // not change the count. Example: positions 0, 1, 1 give 2 distinct against 3 comments,
		    // so a clash is logged.
		    int distinctPositions = statement.CommentArray.Select(c => c.CommentPosition).OrderBy(p => p).Distinct().Count();
			return Validate(distinctPositions == statement.CommentArray.Count(), ElementTypeEOM.Statement, ErrorKindEOM.CommentPositionClash, () => new ExtendedErrorInfo
		    {
				StatementUId = statement.UId
		    });
	    }

        private bool ValidateCommentOnlyStatement(IStatementDataEOM statement)
        {
            return HasNoCallInfo(statement, ElementTypeEOM.CommentOnlyStatement) &
                   HasOperandsCount(statement, 0, ElementTypeEOM.CommentOnlyStatement) &
                   HasNoLabel(statement, ElementTypeEOM.CommentOnlyStatement);
        }

        /// <summary>
        /// Allows at most one line comment, and it must sit at the highest comment position, after
        /// any other comments. Example: a block comment at 0 and a line comment at 2 pass, while a
        /// line comment at 0 with a block comment at 1 logs UnexpectedCommentCount. Both checks run
        /// because they are joined with `&amp;`.
        /// </summary>
        private bool ValidateLineComment(IStatementDataEOM statement)
        {
            // Errors are attributed to the comment-only element type when the statement is a
            // comment line, otherwise to the statement.
            ElementTypeEOM elementType = IsCommentOnlyStatement(statement) ? ElementTypeEOM.CommentOnlyStatement : ElementTypeEOM.Statement;
            if (statement.CommentArray == null)
            {
                return true;
            }

            IEnumerable<ICommentItemEOM> linecomments = statement.CommentArray.Where((c) => c.CommentType == CommentType.LineComment);

            return Validate(statement.CommentArray.Count((c) => c.CommentType == CommentType.LineComment) < 2, elementType, ErrorKindEOM.LineCommentDefinedMultiple,
                () => new ExtendedErrorInfo()
                {
                    StatementUId = statement.UId
                })

                & Validate(!linecomments.Any() || linecomments.First().CommentPosition == statement.CommentArray.Max((c) => c.CommentPosition), elementType, ErrorKindEOM.UnexpectedCommentCount,
                () => new ExtendedErrorInfo()
                {
                    StatementUId = statement.UId
                });
        }

        /// <summary>
        /// Stricter than a comment-only statement: an empty line may also carry no comments at all.
        /// </summary>
        private bool ValidateEmptyStatement(IStatementDataEOM statement)
        {
            return HasNoCallInfo(statement, ElementTypeEOM.EmptyStatement) &
                   HasOperandsCount(statement, 0, ElementTypeEOM.EmptyStatement) &
                   HasNoComments(statement) &
                   HasNoLabel(statement, ElementTypeEOM.EmptyStatement);
        }

        /// <summary>
        /// An indirect access needs exactly one operand and no call info.
        /// </summary>
        private bool ValidateIndirectAccess(IStatementDataEOM statement)
        {
            return HasNoCallInfo(statement, ElementTypeEOM.Statement) &
                   HasOperandsCount(statement, 1, ElementTypeEOM.Statement);
           
        }

        private bool HasNoCallInfo(IStatementDataEOM statement, ElementTypeEOM elementType)
        {
            // The error factory reads CallInfo.UId only when the check fails, which happens only
            // when CallInfo is non-null.
            return Validate(statement.CallInfo == null, elementType, ErrorKindEOM.CallInfoIsUnexpected,
                () => new ExtendedErrorInfo()
                {
                    StatementUId = statement.UId,
                    CallInfoUId = statement.CallInfo.UId,
                    Name = statement.STLOperator.ToString()
                });
        }

        private bool HasNoComments(IStatementDataEOM statement)
        {
            return Validate(statement.CommentArray == null || !statement.CommentArray.Any(), ElementTypeEOM.Statement, ErrorKindEOM.UnexpectedCommentCount,
                () => new ExtendedErrorInfo()
                {
                    StatementUId = statement.UId
                });
        }

        private bool HasNoLabel(IStatementDataEOM statement, ElementTypeEOM elementType)
        {
            return Validate(statement.Label == null, elementType, ErrorKindEOM.LabelUnexpected,
                () => new ExtendedErrorInfo()
                {
                    StatementUId = statement.UId
                });
        }

        /// <summary>
        /// Counts the first and second operands separately, so a lone second operand also counts as
        /// one.
        /// </summary>
        private bool HasOperandsCount(IStatementDataEOM statement, int count, ElementTypeEOM errorType)
        {
            int operandsCount = statement.FirstOperand != null ? 1 : 0;
            if (statement.SecondOperand != null)
            {
                operandsCount++;
            }
            return Validate(operandsCount == count, errorType, ErrorKindEOM.UnexpectedOperandCount,
                () => new ExtendedErrorInfo()
                {
                    StatementUId = statement.UId
                });
        }

        /// <summary>
        /// Runs every call check and logs each failure: direct access, a set template compiler,
        /// unique pin names, exactly one of user call or instruction, and a call operator.
        /// </summary>
        private bool ValidateCall(IStatementDataEOM statement)
        {
            ISTLCallInfoDataEOM callInfo = statement.CallInfo;

            bool valid = Validate(!statement.Access.IsIndirectAccess(), ElementTypeEOM.Statement, ErrorKindEOM.UnexpectedAccess, () => new ExtendedErrorInfo()
            {
                StatementUId = statement.UId,
                Type = statement.Access.ToString()
            });

            valid &= Validate(callInfo.TemplateCompiler != null, ElementTypeEOM.CallInfo, ErrorKindEOM.TemplateCompilerNotSet, () => new ExtendedErrorInfo()
            {
                CallInfoUId = callInfo.UId,
                StatementUId = statement.UId
            });

            valid &= AreCallInfoParamterNamesUnique(callInfo);

            valid &= IsUserCallOrInstruction(callInfo);

            valid &= IsCallOperation(statement);

            return valid;
        }

        /// <summary>
        /// Only CALL, UC and CC may carry call info; any other operator is reported with its name.
        /// </summary>
        private bool IsCallOperation(IStatementDataEOM statement)
        => Validate(statement.STLOperator == STLOperatorEOM.CALL ||
                    statement.STLOperator == STLOperatorEOM.UC ||
                    statement.STLOperator == STLOperatorEOM.CC,
                ElementTypeEOM.CallInfo, ErrorKindEOM.CallInfoIsUnexpected, () => new ExtendedErrorInfo()
                {
                    Name = statement.STLOperator.ToString(),
                    StatementUId = statement.UId,
                    CallInfoUId = statement.CallInfo.UId
                });

        /// <summary>
        /// The first check rejects having both an instruction and a user call. The second rejects
        /// having neither, which includes the case where IdentData is null.
        /// </summary>
        private bool IsUserCallOrInstruction(ISTLCallInfoDataEOM callInfo)
        {
            bool valid = Validate(callInfo.IdentData?.Instruction == null || callInfo.IdentData?.Call == null, ElementTypeEOM.CallInfo, ErrorKindEOM.UserCallAndInstruction, callInfo.UId);
            valid &= Validate(callInfo.IdentData?.Instruction != null || callInfo.IdentData?.Call != null, ElementTypeEOM.CallInfo, ErrorKindEOM.NoUserCallOrInstruction, callInfo.UId);
            return valid;

        }

        /// <summary>
        /// Expects ActualParameters to be non-null. The search stops at the first repeated pin name
        /// (case-sensitive), so at most one error is logged. Example: pins IN, OUT, IN report IN
        /// with the second parameter's UId.
        /// </summary>
        private bool AreCallInfoParamterNamesUnique(ISTLCallInfoDataEOM callInfo)
        {
            HashSet<string> parameterNames = new HashSet<string>();
            IParameterDataEOM duplicateParameter = callInfo.ActualParameters.FirstOrDefault(parameter => !parameterNames.Add(parameter.PinName));
            if (duplicateParameter != null)
            {
                ErrorLogger.LogError(ElementTypeEOM.CallInfo, ErrorKindEOM.ActualParameterDefinedMultipleTimes, new ExtendedErrorInfo()
                {
                    CallInfoUId = callInfo.UId,
                    Name = duplicateParameter.PinName,
                    OperandUId = duplicateParameter.UId
                });
                return false;
            }

            return true;
        }

        private static bool IsCommentOnlyStatement(IStatementDataEOM statement)
        => statement.STLOperator == STLOperatorEOM.COMMENT;

        private static bool IsEmptyLineStatement(IStatementDataEOM statement)
        => statement.STLOperator == STLOperatorEOM.EMPTY_LINE;

        /// <summary>
        /// Overload for errors that only need a call info UId.
        /// </summary>
        private bool Validate(bool valid, ElementTypeEOM elementType, ErrorKindEOM errorKind, int uid)
            => Validate(valid, elementType, errorKind, () => new ExtendedErrorInfo()
            {
                CallInfoUId = uid
            });

        /// <summary>
        /// Calls the error-info factory only when the check fails, then returns the check result
        /// unchanged for chaining.
        /// </summary>
        private bool Validate(bool valid, ElementTypeEOM elementType, ErrorKindEOM errorKind, Func<IExtendedErrorInfoEOM> errorInfo = null)
        {
            if (!valid)
            {
                ErrorLogger.LogError(elementType, errorKind, errorInfo());
            }

            return valid;
        }
        #endregion Public Methods
    }
}
