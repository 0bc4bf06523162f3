/*
 * Turns the errors logged while importing STL statements through Openness into a thrown
 * UserException, choosing a "FeedbackOpenness" message key for each error kind. Each logged error
 * is wrapped in an ErrorOpns built from its extended info and the imported statement list. That
 * object's Uid is passed as the last message argument, so the message can point at the offending
 * statement. The method never returns normally: the first logged error always ends in a throw, and
 * an empty error sequence throws the generic nothing-imported message.
 */
using Siemens.Automation.CommonServices;
using Siemens.Welrator.Lang.BlockHandling.DOLExternal;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.PlcLanguages.BlockLogic.STL.EOM;
using Siemens.Welrator.PlcLanguages.BlockLogic.STL.EOM.ErrorHandling;
using Siemens.Welrator.PlcLanguages.BlockLogic.STL.EOM.Implementation.ErrorHandling;
using System;
using System.Collections.Generic;

namespace Siemens.Welrator.PlcLanguages.BlockLogic.Openness
{
    /// <summary>
    /// This class is to handle STL error in Openness
    /// </summary>
    static class STLErrorOpns
    {
        /// <summary>
        /// The method is to handle all logged errors when importing STL statements
        /// </summary>
        /// <param name="loggedErrors">logged errors</param>
        /// <param name="opnsStatements">all statements</param>
        public static void ThrowExceptionForStlImportErrors(IEnumerable<IErrorInfoEOM> loggedErrors,
                                                                    IList<StlStatementOpns> opnsStatements)
        {
            // Only the first logged error is ever handled, because every branch of the switch
            // either throws or falls through to the throw after it, so later errors in the
            // sequence are never enumerated.
            foreach (IErrorInfoEOM theLoggedError in loggedErrors)
            {

                // ErrorOpns combines the error's extended info with opnsStatements, and its Uid is
                // the last argument of every message below.
                ErrorOpns error = new ErrorOpns(theLoggedError.ExtendedErrorInfo, opnsStatements);
                string parameterName;

                // Message arguments follow the error kind: template errors pass TemplateName and
                // the lowercased TemplateType text, operand and block errors pass Name, and every
                // case ends with the Uid string.
                switch (theLoggedError.ErrorKind)
                {
                    case ErrorKindEOM.IdentCreationError:
                        // Ident creation errors are handed to another handler; if that call
                        // returns instead of throwing, the break leads to the generic
                        // nothing-imported exception after the switch.
                        OpnsIdentFactoryError.ThrowExceptionForIdentFactoryError(error);
                        break;

                    // The literal "TemplateValue" is passed as a message argument ahead of the
                    // template name, the lowercased template type, the parameter Name and the Uid.
                    case ErrorKindEOM.TemplateParameterDefinedMultipleTimes:
                        throw new UserException("FeedbackOpenness", "Opns_TemplateVariableValueDefinedMoreThanOnce", "TemplateValue",
                                                    theLoggedError.ExtendedErrorInfo.TemplateName, theLoggedError.ExtendedErrorInfo.TemplateType.ToString().ToLowerInvariant(), theLoggedError.ExtendedErrorInfo.Name, error.Uid.ToString());

                    case ErrorKindEOM.NoLibraryParameterFound:
                        throw new UserException("FeedbackOpenness", "Opns_InvalidParameter", theLoggedError.ExtendedErrorInfo.Name, theLoggedError.ExtendedErrorInfo.TemplateType.ToString().ToLowerInvariant(), error.Uid.ToString());

                    case ErrorKindEOM.LinkedObjectNotFound:
                        throw new UserException("FeedbackOpenness", "Openness_FeedBack_BlockNotFound", theLoggedError.ExtendedErrorInfo.Name, error.Uid.ToString());

                    case ErrorKindEOM.TheInstanceForACallCanNotBeResolved:
                        throw new UserException("FeedbackOpenness", "Opns_Fbk_LocalInstanceNotFound", theLoggedError.ExtendedErrorInfo.Name, error.Uid.ToString());

                    case ErrorKindEOM.UnsupportedTemplateParameter:
                        // Unsupported template parameters share one message key, and the
                        // TemplateType only selects the word passed as the first argument ("Type",
                        // "Cardinality" or "Operation").
                        switch (theLoggedError.ExtendedErrorInfo.TemplateType)
                        {
                            case TemplateType.VARIABLE_PARAMETER:
                                throw new UserException("FeedbackOpenness", "Openness_FeedBack_NotSupportedTemplateValueType", "Type", theLoggedError.ExtendedErrorInfo.TemplateName,
                                          error.Uid.ToString());

                            case TemplateType.CARDINALITY_PARAMETER:
                                throw new UserException("FeedbackOpenness", "Openness_FeedBack_NotSupportedTemplateValueType", "Cardinality", theLoggedError.ExtendedErrorInfo.TemplateName,
                                          error.Uid.ToString());

                            case TemplateType.OPERATION_PARAMETER:
                                throw new UserException("FeedbackOpenness", "Openness_FeedBack_NotSupportedTemplateValueType", "Operation", theLoggedError.ExtendedErrorInfo.TemplateName,
                                            error.Uid.ToString());
                        }
                        // Reached only for a TemplateType not listed above, which then ends in the
                        // generic exception with the Uid.
                        break;
                    // TemplateName is passed through ToString here, together with the lowercased
                    // template type and the Uid.
                    case ErrorKindEOM.MissingTemplateParameter:
                        throw new UserException("FeedbackOpenness", "Openness_FeedBack_MissingTemplateParameter", theLoggedError.ExtendedErrorInfo.TemplateName.ToString(), theLoggedError.ExtendedErrorInfo.TemplateType.ToString().ToLowerInvariant(), error.Uid.ToString());

                    case ErrorKindEOM.UnsupportedTemplateParameterValue:
                        // All three listed template types produce the same message with
                        // TemplateName and TemplateValue. Any other type leaves the inner switch
                        // and ends in the generic exception.
                        switch (theLoggedError.ExtendedErrorInfo.TemplateType)
                        {
                            case TemplateType.VARIABLE_PARAMETER:
                                throw new UserException("FeedbackOpenness", "Openness_FeedBack_NotSupportedTemplateValue", theLoggedError.ExtendedErrorInfo.TemplateName,
                                    theLoggedError.ExtendedErrorInfo.TemplateValue, error.Uid.ToString());

                            case TemplateType.CARDINALITY_PARAMETER:
                                throw new UserException("FeedbackOpenness", "Openness_FeedBack_NotSupportedTemplateValue", theLoggedError.ExtendedErrorInfo.TemplateName, theLoggedError.ExtendedErrorInfo.TemplateValue,
                                           error.Uid.ToString());

                            case TemplateType.OPERATION_PARAMETER:
                                throw new UserException("FeedbackOpenness", "Openness_FeedBack_NotSupportedTemplateValue", theLoggedError.ExtendedErrorInfo.TemplateName, theLoggedError.ExtendedErrorInfo.TemplateValue,
                                            error.Uid.ToString());
                        }
                        break;
                    // Reports a statement-list compiler XML error with only the statement Uid as
                    // its argument.
                    case ErrorKindEOM.StatementListCompilerXml:
                        throw new UserException("FeedbackOpenness", "Openness_FeedBack_StatementListCompilerXml", error.Uid.ToString());

                    case ErrorKindEOM.ActualParameterDefinedMultipleTimes:
                        parameterName = theLoggedError.ExtendedErrorInfo != null ? theLoggedError.ExtendedErrorInfo.Name : null;
                        throw new UserException("FeedbackOpenness", "Opns_Fbk_ParameterDefinedMultipleTimes", error.Uid.ToString());

                    case ErrorKindEOM.DuplicatedUId:
                        throw new UserException("FeedbackOpenness", "Openness_FeedBack_DuplicateUId", error.Uid.ToString());

                    case ErrorKindEOM.CallInfoIsUnexpected:
                        // For unexpected call info, the element type of the logged error decides
                        // whether the message blames a comment-only row, an empty row, or a wrong
                        // token at the call info (with Name). Other element types reach the
                        // generic exception.
                        switch (theLoggedError.ElementType)
                        {
                            case ElementTypeEOM.CommentOnlyStatement:
                                throw new UserException("FeedbackOpenness", "Openness_FeedBack_InvalidElementInCommentRow", error.Uid.ToString());

                            case ElementTypeEOM.EmptyStatement:
                                throw new UserException("FeedbackOpenness", "Openness_FeedBack_InvalidElementInEmptyRow", error.Uid.ToString());

                            case ElementTypeEOM.CallInfo:
                                throw new UserException("FeedbackOpenness", "Openness_FeedBack_WrongStlTokenAtCallInfo", theLoggedError.ExtendedErrorInfo.Name, error.Uid.ToString());
                        }
                        break;
                    // These three error kinds share their handling. Only empty and comment-only
                    // statements get specific messages; for any other element type the break leads
                    // to the generic exception with the Uid.
                    case ErrorKindEOM.UnexpectedOperandCount:
                    case ErrorKindEOM.UnexpectedCommentCount:
                    case ErrorKindEOM.LabelUnexpected:
                        switch (theLoggedError.ElementType)
                        {
                            case ElementTypeEOM.EmptyStatement:
                                throw new UserException("FeedbackOpenness", "Openness_FeedBack_InvalidElementInEmptyRow", error.Uid.ToString());

                            case ElementTypeEOM.CommentOnlyStatement:
                                throw new UserException("FeedbackOpenness", "Openness_FeedBack_InvalidElementInCommentRow", error.Uid.ToString());
                        }
                        break;
                    case ErrorKindEOM.LineCommentDefinedMultiple:
                        throw new UserException("FeedbackOpenness", "Openness_FeedBack_MoreCommentLine", error.Uid.ToString());

                    // Passes the extended info's Name with the Uid when template values are
                    // combined in an invalid way.
                    case ErrorKindEOM.InvalidTemplateValueCombination:
                        throw new UserException("FeedbackOpenness", "Opns_Fbk_InvalidTemplateValueCombination",
                            theLoggedError.ExtendedErrorInfo.Name, error.Uid.ToString());

                    case ErrorKindEOM.TemplateCompilerNotSet:
                        throw new UserException("FeedbackOpenness", "Openness_FeedBack_TemplateCompilerNotSet", error.Uid.ToString());

                    case ErrorKindEOM.UserCallAndInstruction:
                        throw new UserException("FeedbackOpenness", "Openness_FeedBack_UserCallAndInstruction", error.Uid.ToString());

                    case ErrorKindEOM.NoUserCallOrInstruction:
                        throw new UserException("FeedbackOpenness", "Openness_FeedBack_NoUserCallOrInstruction", error.Uid.ToString());

                    case ErrorKindEOM.UnsupportedOperand:
                        throw new UserException("FeedbackOpenness", "Openness_FeedBack_UnsupportedOperand", theLoggedError.ExtendedErrorInfo.Name,
                                                error.Uid.ToString());

                    // Unlike the neighbouring cases, this one passes the extended info's Type
                    // rather than its Name.
                    case ErrorKindEOM.UnexpectedAccess:
                        throw new UserException("FeedbackOpenness", "Openness_FeedBack_UnexpectedAccess",
                                                  theLoggedError.ExtendedErrorInfo.Type, error.Uid.ToString());

                    case ErrorKindEOM.CommentPositionClash:
                        throw new UserException("FeedbackOpenness", "Openness_FeedBack_CommentPositionClash",
                                              error.Uid.ToString());

                    case ErrorKindEOM.UnsupportedOperation:
                        throw new UserException("FeedbackOpenness", "Openness_FeedBack_UnsupportedOperation", error.Uid.ToString());

                    case ErrorKindEOM.UnexpectedInstanceDb:
                        throw new UserException("FeedbackOpenness", "Openness_FeedBack_UnexpectedInstanceDb", error.Uid.ToString());
                }

                // Fallback for error kinds without a case and for inner switches that matched
                // nothing. The generic message gets an empty detail and the failing statement's
                // Uid.
                throw new UserException("FeedbackOpenness", "Openness_FeedBack_NothingIsImported", string.Empty, error.Uid.ToString());
            }

            // Reached only when loggedErrors is empty. Both message arguments are empty strings
            // because there is no statement to point at.
            throw new UserException("FeedbackOpenness", "Openness_FeedBack_NothingIsImported", string.Empty, string.Empty);
        }
    }
}
