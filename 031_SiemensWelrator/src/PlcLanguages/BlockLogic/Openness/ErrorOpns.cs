using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Text;
using Siemens.Automation.Basics;
using Siemens.Automation.CommonServices;
using Siemens.Welrator.Lang.FLDiagram.DOL.EOM.Interfaces.ExchangeInterface.Logger;
using Siemens.Welrator.Lang.FLDiagram.DOL.EOM.Interfaces.ExchangeInterface.Result;
using Siemens.Welrator.Lang.FLDiagram.DOLInternal.IdentDataEOM.Factory;
using Siemens.Welrator.PlcLanguages.PLInterface;
using Siemens.Welrator.PlcLanguages.BlockLogic._Implementation.Openness._Interfaces;
using Siemens.Welrator.PlcLanguages.BlockLogic.STL.EOM.ErrorHandling;
using IExtendedErrorInfoEOM = Siemens.Welrator.PlcLanguages.BlockLogic.STL.EOM.ErrorHandling.IExtendedErrorInfoEOM;

namespace Siemens.Welrator.PlcLanguages.BlockLogic.Openness
{
    /// <summary>
    /// Holds one parsed expression: its attributes, its access or token entries and, if any appear,
    /// its comment-like entries.
    /// </summary>
    [ExcludeFromCodeCoverage]
    public class ExpressionOpns
    {
        public ExpressionAttributesOpns Attributes { get; set; }
        public IList<AndTokenOpns> AndTokenList { get; set; }
        public IList<CommentGOpns> CommentGList { get; set; }
        /// <summary>
        /// CommentGList stays null until the first comment-like element is met; this flag records
        /// that the list has been created, so callers can tell "no comments" from "empty list".
        /// </summary>
        public bool IsCommentGListDefined { get; set; }
        /// <summary>
        /// Reads the current element's attributes first, then loops until Read returns false. It
        /// consumes every node the reader still yields, including nested ones, with no check for
        /// the expression's end tag.
        /// </summary>
        public static ExpressionOpns Import(System.Xml.XmlReader xmlReader, string parentUId, int accessCount, Siemens.Welrator.Lang.BlockHandling.DOLExternal.ProgrammingLanguage language)
        {
            if (xmlReader == null)
            {
                throw new ArgumentNullException("xmlReader");
            }
            ExpressionOpns expression = new ExpressionOpns();
            expression.AndTokenList = new List<AndTokenOpns>();
            // GetAttribute works on the reader's current node, so the attributes must be taken
            // before the first Read moves the reader past the expression element.
            expression.Attributes = ExpressionAttributesOpns.Import(xmlReader);
            while (xmlReader.Read())
            {
                if (xmlReader.NodeType == System.Xml.XmlNodeType.Element)
                {
                    switch (xmlReader.Name)
                    {
                        // Both element names become an AndTokenOpns in document order, each
                        // receiving the same parentUId and accessCount.
                        case "Access":
                        case "Token":
                            AndTokenOpns accessToken = AndTokenOpns.Import(xmlReader, parentUId, accessCount);
                            expression.AndTokenList.Add(accessToken);
                            break;
                        // All four element names go into the one comment list, in the order they
                        // appear.
                        case "Comment":
                        case "LineComment":
                        case "NewLine":
                        case "Blank":
                            if (!expression.IsCommentGListDefined)
                            {
                                expression.CommentGList = new List<CommentGOpns>();
                                expression.IsCommentGListDefined = true;
                            }
                            CommentGOpns comment = CommentGOpns.Import(xmlReader, parentUId, language);
                            expression.CommentGList.Add(comment);
                            break;
                        // Inside the switch, continue resumes the while loop, which here has the
                        // same effect as break: unknown elements are ignored.
                        default:
                            continue;
                    }
                }
            }

            return expression;
        }
    }

    [ExcludeFromCodeCoverage]
    public class ExpressionAttributesOpns
    {
        public int UId { get; set; }
        public bool IsUIdDefined { get; set; }
        public string Type { get; set; }
        /// <summary>
        /// Builds the attribute set from the reader's current element without moving the reader.
        /// </summary>
        public static ExpressionAttributesOpns Import(System.Xml.XmlReader xmlReader)
        {
            if (xmlReader == null)
            {
                throw new ArgumentNullException("xmlReader");
            }

            ExpressionAttributesOpns attributes = new ExpressionAttributesOpns();
            string uIdValue = xmlReader.GetAttribute("UId");
            int uId;
            // Only a non-empty attribute that parses as an int sets the UId. For example, "12"
            // gives UId 12 and IsUIdDefined true, while a missing attribute or "abc" leaves UId 0
            // and IsUIdDefined false.
            if (!string.IsNullOrEmpty(uIdValue) && int.TryParse(uIdValue, out uId))
            {
                attributes.UId = uId;
                attributes.IsUIdDefined = true;
            }
            // Stays null when the Type attribute is absent, since GetAttribute returns null for a
            // missing attribute.
            attributes.Type = xmlReader.GetAttribute("Type");
            return attributes;
        }
    }


    /// <summary>
    /// Wraps either STL error info together with the statement list to search, or FLD error info.
    /// Each constructor fills one side and leaves the other null, and that choice decides which UID
    /// path Uid takes.
    /// </summary>
    internal class ErrorOpns : IErrorOpns
    {
        private readonly IExtendedErrorInfoEOM m_StlErrorInfo;
        private readonly IList<StlStatementOpns> m_Statements;
        private readonly ErrorInfoFLDOpns m_FldErrorInfo;
        private IIdentFactoryResult m_IdentFactoryResult;
        /// <summary>
        /// Fallback UID returned by Uid only when neither the FLD nor the STL side yields one.
        /// </summary>
        private int m_Uid;

        public ErrorOpns(IExtendedErrorInfoEOM errorInfo, IList<StlStatementOpns> statements)
        {
            m_StlErrorInfo = errorInfo;
            m_Statements = statements;
        }

        /// <summary>
        /// With this constructor m_StlErrorInfo stays null, so StlUid always returns null and Uid
        /// depends on FldUid or m_Uid.
        /// </summary>
        public ErrorOpns(ErrorInfoFLDOpns errorInfo)
        {
            m_FldErrorInfo = errorInfo;
        }

        /// <summary>
        /// Picks the first non-null of reference, wire and part UID, in that order. For example,
        /// reference null, wire 7 and part 3 give 7. It is null when built from STL info or when
        /// all three are null.
        /// </summary>
        public int? FldUid => m_FldErrorInfo?.ReferenceUIdOpenness ?? m_FldErrorInfo?.WireUIdOpenness ?? m_FldErrorInfo?.PartUIdOpenness;

        /// <summary>
        /// Maps the error's operand or call UID to the UID of the statement containing it, falling
        /// back to the raw UIDs when no statement matches.
        /// </summary>
        public int? StlUid
        {
            get
            {
                if (m_StlErrorInfo == null) { return null; }
                StlStatementOpns statement = null;
                if (m_StlErrorInfo.OperandUId.HasValue)
                {
                    statement = m_Statements.FirstOrDefault(IsStatementForOperand);
                }

                // This search runs after the operand search, so when both OperandUId and
                // CallInfoUId are set, its result replaces the operand match. The call UID matches
                // either a call or an instruction access.
                if (m_StlErrorInfo.CallInfoUId.HasValue)
                {
                    statement = m_Statements.FirstOrDefault(stmt => stmt.Access?.CallInfo?.Attributes?.UId == m_StlErrorInfo.CallInfoUId || stmt.Access?.Instruction?.Attributes?.UId == m_StlErrorInfo.CallInfoUId);
                }

                // Falls back in order through the statement UID, operand UID, call UID, then
                // StatementUId or 0. The result is therefore never null once STL info exists. For
                // example, with no matching statement and OperandUId 15, it returns 15.
                return statement?.Attributes?.UId ?? m_StlErrorInfo.OperandUId ?? m_StlErrorInfo.CallInfoUId ?? m_StlErrorInfo.StatementUId.GetValueOrDefault();
            }
        }

        public IIdentFactoryResult IdentFactoryResult
        {
            get => m_IdentFactoryResult;
            set => m_IdentFactoryResult = value;
        }

        /// <summary>
        /// FLD UIDs take precedence, then STL. Because StlUid is never null when STL info exists,
        /// m_Uid is returned only for FLD-built instances whose reference, wire and part UIDs are
        /// all null. Setting it has no visible effect otherwise.
        /// </summary>
        public int Uid
        {
            get
            {
                if (FldUid != null) { return (int)FldUid; }
                if (StlUid != null) { return (int)StlUid; }

                return m_Uid;
            }
            set => m_Uid = value;
        }

        /// <summary>
        /// A statement matches when the operand UID equals its direct access UID, its indirect
        /// access UID, or the access UID of any parameter of its call or instruction.
        /// </summary>
        private bool IsStatementForOperand(StlStatementOpns stmt)
        {
            return stmt.Access?.Attributes?.UId == m_StlErrorInfo.OperandUId ||
                   stmt.Access?.Indirect?.Access?.Attributes?.UId == m_StlErrorInfo.OperandUId ||
                   stmt.Access?.CallInfo?.ParameterList?.FirstOrDefault(param => param.Access.Attributes.UId == m_StlErrorInfo.OperandUId) != null ||
                   stmt.Access?.Instruction?.ParameterList?.FirstOrDefault(param => param.Access.Attributes.UId == m_StlErrorInfo.OperandUId) != null;
        }
    }

    /// <summary>
    /// Turns FLD serialization and compile errors into UserException instances with
    /// "FeedbackOpenness" message resources and UID parameters.
    /// </summary>
    internal static class FLDNetErrorOpns
    {
        /// <summary>
        /// Walks the logged errors in order and dispatches each by element type. The first handler
        /// that throws ends the walk. If none throws, the generic "nothing imported" exception is
        /// raised, so this method never returns normally.
        /// </summary>
        private static void ThrowExceptionForFailedSerializationToFLD(IDoneResultEOM doneResult, FlgNetOpnsImpl flgNetOpnsImpl)
        {
            if (doneResult != null && doneResult.Error && doneResult.GetLoggedErrors() != null)
            {
                // Each logged error is wrapped together with the done result and the net, so
                // handlers can look up part names, versions and template values.
                foreach (ErrorInfoFLDOpns error in doneResult.GetLoggedErrors().Select(error => new ErrorInfoFLDOpns(doneResult, error, flgNetOpnsImpl)))
                {

                    switch (error.ElementType)
                    {
                        case ElementTypeEOM.Wire:
                            ThrowExceptionForFailedSerializationToFLDForWire(error);
                            break;
                        case ElementTypeEOM.Part:
                            ThrowExceptionForFailedSerializationToFLDForPart(error);
                            break;
                        case ElementTypeEOM.Net:
                            ThrowExceptionForFailedSerializationToFLDForNet(error);
                            break;
                        case ElementTypeEOM.Reference:
                            ThrowExceptionForFailedSerializationToFLDForReference(error);
                            break;
                    }
                }
            }

            // Reached when no handler throws: for example, there are no logged errors, or every
            // error is a wire FalseNameCon or DuplicatedUId, or its kind or element type has no
            // case.
            throw new UserException("FeedbackOpenness", "Openness_FeedBack_NothingIsImported", string.Empty, string.Empty);
        }

        public static void ThrowExceptionForFailedSerializationToFLDForWire(ErrorInfoFLDOpns error)
        {
            switch (error.ErrorKind)
            {
                case ErrorKindEOM.NotMatchingConnectionTypes:
                    // Message parameters are the wire UID, connection name and part UID. Missing
                    // UIDs print as 0.
                    throw new UserException("FeedbackOpenness", "Openness_FeedBack_WrongConnectionCount", error.WireUIdOpenness.GetValueOrDefault().ToString(), error.ConnectionName ?? string.Empty, error.PartUIdOpenness.GetValueOrDefault().ToString());
                case ErrorKindEOM.WrongConnectionNameOrType:
                    throw new UserException("FeedbackOpenness", "Opns_FalseNameCon", error.PartUIdOpenness.GetValueOrDefault().ToString(), error.WireUIdOpenness.GetValueOrDefault().ToString());

                case ErrorKindEOM.FalseIdentCon:
                    int reference = error.ReferenceUIdOpenness.GetValueOrDefault();
                    // A reference of 0 means none was given, since GetValueOrDefault turns null
                    // into 0. Only a non-zero reference that IsOpenConUId accepts is reported as
                    // not existing; otherwise the false-ident message is raised.
                    if (reference != 0 && error.IsOpenConUId(reference)) { throw new UserException("FeedbackOpenness", "Openness_FeedBack_ReferenceDoesNotExist", string.Empty, reference.ToString()); }
                    throw new UserException("FeedbackOpenness", "Openness_FeedBack_FalseIdentCon", reference.ToString());

                case ErrorKindEOM.MoreThanOneConnection:
                    var connectionName = error.ConnectionName;
                    // Without a connection name, the message names the reference UID instead; with
                    // one, it uses the reference-connected-multiple-times resource.
                    if (string.IsNullOrEmpty(connectionName))
                    {
                        throw new UserException("FeedbackOpenness", "Opns_ConnectionConnectedMultipleTimes", error.ReferenceUIdOpenness.GetValueOrDefault().ToString(), error.WireUIdOpenness.GetValueOrDefault().ToString());
                    }

                    throw new UserException("FeedbackOpenness", "Opns_ReferenceConnectedMultipleTimes", connectionName, error.WireUIdOpenness.GetValueOrDefault().ToString());

                case ErrorKindEOM.NotSupportedIdentCon:

                    int identConUId = error.ReferenceUIdOpenness.GetValueOrDefault();
                    bool boValidOid = error.IsOpenConUId(identConUId);
                    // The message carries the wire UID and the reference UID, each 0 when absent.
                    throw new UserException("FeedbackOpenness", "Openness_FeedBack_NotSupportedIdentCon", error.WireUIdOpenness.GetValueOrDefault().ToString(), identConUId.ToString());

                // These kinds return without throwing, letting the caller's loop move on to the
                // next logged error. Unlisted kinds fall through in the same way.
                case ErrorKindEOM.FalseNameCon:
                case ErrorKindEOM.DuplicatedUId:
                    return;
            }
        }

        public static void ThrowExceptionForFailedSerializationToFLDForPart(ErrorInfoFLDOpns error)
        {
            switch (error.ErrorKind)
            {
                case ErrorKindEOM.NotMatchingConnectionTypes:
                    throw new UserException("FeedbackOpenness", "Openness_FeedBack_NotExistingConnection", error.ConnectionName ?? string.Empty, error.PartUIdOpenness.GetValueOrDefault().ToString());

                case ErrorKindEOM.NotSupportedAutomaticTyped:
                    throw new UserException("FeedbackOpenness", "Openness_FeedBack_NotSupportedAutomaticTyped", error.PartUIdOpenness.GetValueOrDefault().ToString(), error.TemplateName ?? string.Empty);

                case ErrorKindEOM.TemplateVariableValueMissing:
                case ErrorKindEOM.TemplateVariableValueDefinedMoreThanOnce:
                case ErrorKindEOM.TemplateVariableValueForNotExistingVariable:
                case ErrorKindEOM.TemplateVariableValueIsInvalid:
                    // Chooses the resource id for the four template-variable kinds. All of them
                    // share the parameter list built below.
                    string errorResourceId;
                    if (error.ErrorKind == ErrorKindEOM.TemplateVariableValueDefinedMoreThanOnce)
                    {
                        errorResourceId = "Opns_TemplateVariableValueDefinedMoreThanOnce";
                    }
                    else if (error.ErrorKind == ErrorKindEOM.TemplateVariableValueMissing)
                    {
                        errorResourceId = "Opns_TemplateVariableValueMissing";
                    }
                    else if (error.ErrorKind == ErrorKindEOM.TemplateVariableValueIsInvalid)
                    {
                        errorResourceId = "Opns_Fbk_TemplateVariableValueIsInvalid";
                    }
                    else
                    {
                        errorResourceId = "Opns_TemplateVariableValueForNotExistingVariable";
                    }

                    // The parameters are the literal "TemplateValue", the template name, the
                    // lower-cased template type, the part's name and the part UID. Each string
                    // converts implicitly to MultilingualText.
                    var listOfMultilingualTextForErrorMessage = new List<MultilingualText> { "TemplateValue", error.TemplateName ?? string.Empty, error.TemplateType.GetValueOrDefault().ToString().ToLowerInvariant(), error.GetNameForPartUIdOpenness(), error.PartUIdOpenness.GetValueOrDefault().ToString() };
                    if (errorResourceId == "Opns_Fbk_TemplateVariableValueIsInvalid")
                    {
                        // Only the invalid-value message gets the offending value appended after
                        // the part UID.
                        AddInvalidTemplateValueValue(listOfMultilingualTextForErrorMessage, error);
                    }

                    throw new UserException("FeedbackOpenness", errorResourceId, listOfMultilingualTextForErrorMessage.ToArray());

                case ErrorKindEOM.NotConnectedConnection:
                    throw new UserException("FeedbackOpenness", "Opns_Fbk_NotConnectedConnection", error.ConnectionName ?? string.Empty, error.PartUIdOpenness.GetValueOrDefault().ToString());

                // Prefers the ident factory handling when a factory result exists. Otherwise the
                // message includes the version when GetVersionForPatUIdOpenness returns one, and
                // omits it when that returns null.
                case ErrorKindEOM.NotExistingPart:
                    int versionedUID = error.PartUIdOpenness.GetValueOrDefault();
                    string error_FlgnetOpnsImpl = error.GetNameForPartUIdOpenness() ?? string.Empty;
                    string versionValue = error.GetVersionForPatUIdOpenness(versionedUID);
                    if (error.IdentFactoryResult != null)
                    {
                        // Wrapping in ErrorOpns lets the ident factory handler resolve the UID
                        // through FldUid.
                        OpnsIdentFactoryError.ThrowExceptionForIdentFactoryError(new ErrorOpns(error));
                    }
                    else if (versionValue != null)
                    {
                        throw new UserException("FeedbackOpenness", "Openness_FeedBack_InstructionNotFound", error_FlgnetOpnsImpl, versionValue, versionedUID.ToString());
                    }
                    else
                    {
                        throw new UserException("FeedbackOpenness", "Opns_Fbk_PartNotFoundWithoutVersionUID", error_FlgnetOpnsImpl, versionedUID.ToString());
                    }
                    // Reached only if the ident factory handler returns without throwing, which
                    // sends control back to the caller's loop.
                    break;

                case ErrorKindEOM.NotExistingConnection:
                    if (error.IdentFactoryResult != null)
                    {
                        OpnsIdentFactoryError.ThrowExceptionForIdentFactoryError(new ErrorOpns(error));
                    }
                    // Without an ident factory result, a missing connection on a part raises
                    // nothing here.
                    break;
            }
        }

        /// <summary>
        /// Appends one value for every part whose UID matches and that has a template value list.
        /// For each such part it takes the first template value whose name equals the template
        /// name. First throws InvalidOperationException when such a part has no value with that
        /// name.
        /// </summary>
        private static void AddInvalidTemplateValueValue(List<MultilingualText> messageParameters, ErrorInfoFLDOpns error)
        {
            var opennessPartUId = error.PartUIdOpenness.GetValueOrDefault();
            var templateName = error.TemplateName ?? string.Empty;
            messageParameters.AddRange(
                error.FlgNetOpnsImpl.Parts.PartsTypesList
                .Where(part => part.IsPartDefined && part.Part.Attributes.UId == opennessPartUId)
                .Where(part => part.Part.IsPartSequenceGDefined && part.Part.PartSequenceG.IsTemplateValueListDefined)
                .Select(part =>
                    part.Part.PartSequenceG.TemplateValueList.Where(t =>
                        ((TemplateValueAttributesOpns)t.Attributes).Name == templateName).Select(t => t.Value).First())
                .Select(d => (MultilingualText)d));
        }

        /// <summary>
        /// Only DuplicatedUId is handled for nets. The reported UID is the first non-null of wire,
        /// part and reference, or 0 when all are null.
        /// </summary>
        private static void ThrowExceptionForFailedSerializationToFLDForNet(ErrorInfoFLDOpns error)
        {
            switch (error.ErrorKind)
            {
                case ErrorKindEOM.DuplicatedUId:
                    int  opennessUId = 0;
                    if (error.WireUIdOpenness != null)
                    {
                        opennessUId = (int)error.WireUIdOpenness;
                    }
                    else if (error.PartUIdOpenness != null)
                    {
                        opennessUId = (int)error.PartUIdOpenness;
                    }
                    else if (error.ReferenceUIdOpenness != null)
                    {
                        opennessUId = (int)error.ReferenceUIdOpenness;
                    }
                    throw new UserException("FeedbackOpenness", "Openness_FeedBack_DuplicateUId", opennessUId.ToString());
            }
        }


        /// <summary>
        /// Reference errors: an unused reference definition always throws, while a missing
        /// connection throws only via the ident factory handler when a factory result exists.
        /// </summary>
        private static void ThrowExceptionForFailedSerializationToFLDForReference(ErrorInfoFLDOpns error)
        {
            switch (error.ErrorKind)
            {
                case ErrorKindEOM.UnusedReferenceDefinition:
                    throw new UserException("FeedbackOpenness", "Opns_Fbk_DefinedButUnusedReference", error.ReferenceUIdOpenness.GetValueOrDefault().ToString());

                case ErrorKindEOM.NotExistingConnection:
                    IIdentFactoryResult identFactoryResult = error.IdentFactoryResult;
                    if (identFactoryResult != null)
                    {
                        OpnsIdentFactoryError.ThrowExceptionForIdentFactoryError(new ErrorOpns(error));
                    }

                    break;
            }
        }

        private static int GetOldUIdFromNewUId(IChangeLogEOM changeLog, int currentUId)
        {
            return ErrorInfoFLDOpns.GetOldUIdFromNewUId(changeLog, currentUId);
        }

        /// <summary>
        /// Does nothing for a null or successful result; otherwise it always ends in an exception
        /// from the serialization handler.
        /// </summary>
        public static void ThrowExceptionForFLDNetError(IDoneResultEOM result, FlgNetOpnsImpl flgNetOpnsImpl)
        {
            if (result != null && result.Error)
            {
                ThrowExceptionForFailedSerializationToFLD(result, flgNetOpnsImpl);
            }
        }


        /// <summary>
        /// Always throws, even for a null or empty message list, in which case the message text is
        /// empty. Each compile message becomes one line of the combined text.
        /// </summary>
        public static void ThrowExceptionForFLDNetError(IEnumerable<LanguageEventArgs> errorMessageCompile, IChangeLogEOM changeLog)
        {
            StringBuilder errorMessageFldncpl = new StringBuilder();
            if (errorMessageCompile != null)
            {
                foreach (LanguageEventArgs error in errorMessageCompile)
                {
                    int oldUId = GetOldUIdFromNewUId(changeLog, error.UId);
                    // A positive old UID wraps the message with that UID. For example, a new UId
                    // 40 that maps back to 12 yields the wrapper with 12 and the text. A result of
                    // 0 or less keeps the plain message text.
                    var errorMessage = oldUId > 0 ? new MultiLanguageString("Openness_Feedback_SynaxCheckMessage_Wrapper", typeof(FlgNetOpns), oldUId, error.Message.Text ?? (MultiLanguageString)string.Empty) : error.Message.Text;
                    // A null message still adds an empty line, so line count matches the number of
                    // compile messages.
                    errorMessageFldncpl.AppendLine(errorMessage != null ? errorMessage.ToString() : string.Empty);
                }
            }

            throw new UserException("FeedbackOpenness", "Openness_FeedBack_FLDNetNothingIsImported", errorMessageFldncpl.ToString());
        }
    }
}
