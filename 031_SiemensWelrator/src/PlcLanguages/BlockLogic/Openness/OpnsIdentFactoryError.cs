/*
 * Turns an identifier-factory failure attached to an error object into a thrown UserException
 * whose message key and arguments describe that failure. ThrowExceptionForIdentFactoryError is the
 * entry point: it does nothing for a null error, throws a generic import error when no factory
 * result is attached, and, when the result's Error flag is set, dispatches on ErrorKind to one
 * handler per kind. Each handler reads what it needs from the source ident data and throws a
 * specific message. A handler that returns instead, because its data is absent, falls through to
 * the same generic import error, and most messages end with the error's Uid as text.
 */
using System;
using System.Linq;
using Siemens.Automation.Basics;
using Siemens.Automation.CommonServices;
using Siemens.Welrator.Lang.FLDiagram.DOLInternal.IdentDataEOM.Factory;
using Siemens.Welrator.PlcLanguages.BlockLogic._Implementation.Openness._Interfaces;

namespace Siemens.Welrator.PlcLanguages.BlockLogic.Openness;

internal static class OpnsIdentFactoryError
{
    /// <summary>
    /// Compares the call in the source ident data with the call in the analyzed ident data and
    /// throws for the first difference, checked in this order: block number, block type, name,
    /// parameter-modified flag, missing parameter names, then parameter count. Each scalar check
    /// runs only when both sides carry a value, so a null on either side skips that check rather
    /// than counting as a mismatch.
    /// </summary>
    private static void HandleCallWrongValueInGeneratedIdent(IErrorOpns error)
    {
        // Without both ident data sets there is nothing to compare; returning lets the dispatcher
        // throw the generic import error instead.
        if (error?.IdentFactoryResult?.IdentDataSource is null || error.IdentFactoryResult.IdentDataError is null)
        {
            return;
        }
        var ident = error.IdentFactoryResult.IdentDataSource;
        var identAnalyzed = error.IdentFactoryResult.IdentDataError;
        // A missing call on either side also ends the comparison early, with the same fall-through
        // to the generic error.
        if (ident.Call is null || identAnalyzed.Call is null)
        {
            return;
        }
        var identCall = ident.Call;
        var identAnalyzedCall = identAnalyzed.Call;

        if (identCall.BlockNumber is not null && identAnalyzedCall.BlockNumber is not null)
        {
            if (identCall.BlockNumber.Value != identAnalyzedCall.BlockNumber.Value)
            {
                throw new UserException("FeedbackOpenness"
                        , "Opns_Fbk_CallWrongValueBlockNumberMismatch"
                        , new MultilingualText[] { error.Uid.ToString() });
            }
        }
        if (identCall.BlockType is not null && identAnalyzedCall.BlockType is not null)
        {
            if (identCall.BlockType.Value != identAnalyzedCall.BlockType.Value)
            {
                throw new UserException("FeedbackOpenness"
                        , "Opns_Fbk_CallWrongValueBlockTypeMismatch"
                        , new MultilingualText[] { error.Uid.ToString() });
            }
        }
        // Names are compared ignoring case with invariant culture, so "Motor" and "MOTOR" match; a
        // blank or whitespace name on either side skips the check.
        if (
            !string.IsNullOrWhiteSpace(identCall.Name) &&
            !string.IsNullOrWhiteSpace(identAnalyzedCall.Name) &&
            !string.Equals(identCall.Name, identAnalyzedCall.Name, StringComparison.InvariantCultureIgnoreCase)
        )
        {
            throw new UserException("FeedbackOpenness"
                        , "Opns_Fbk_CallWrongValueBlockNameMismatch"
                        , new MultilingualText[] { error.Uid.ToString() });
        }
        // The parameter-modified flags are compared only when both are set, so one null flag never
        // produces this mismatch.
        if (identCall.ParameterModified is not null && identAnalyzedCall.ParameterModified is not null && identCall.ParameterModified.Value != identAnalyzedCall.ParameterModified.Value)
        {
            throw new UserException("FeedbackOpenness"
                        , "Opns_Fbk_CallWrongValueBlockParameterModifiedMismatch"
                        , new MultilingualText[] { error.Uid.ToString() });
        }
        // The analyzed parameter names form the reference list that each source parameter name is
        // looked up in.
        var errorNames = identAnalyzedCall.CallParameterData.Select(c => c.Name).ToList();
        // A source name counts as present if it equals any analyzed name exactly or ignoring case;
        // the result keeps source order. Example: source {A, B, c} against analyzed {a, C} leaves
        // only B missing.
        var missingNames = identCall.CallParameterData.Select(c => c.Name).Where(c => !errorNames.Contains(c) && !errorNames.Any(fp => string.Equals(c, fp, StringComparison.InvariantCultureIgnoreCase))).ToList();
        // Only the first missing name is reported, together with the source call name, so a call
        // with several unknown parameters is reported one at a time.
        if (missingNames.Count > 0)
        {
            throw new UserException("FeedbackOpenness"
                        , "Opns_InvalidParameter"
                        , new MultilingualText[] { missingNames[0], identCall.Name, error.Uid.ToString() });
        }
        // Reached only when every source name was found, so a count difference here, for example
        // source {A} against analyzed {A, B}, is reported as the analyzed call containing more
        // parameters; a null parameter list counts as zero.
        if ((identCall.CallParameterData?.Count() ?? 0) != (identAnalyzedCall.CallParameterData?.Count() ?? 0))
        {
            throw new UserException("FeedbackOpenness"
                        , "Opns_Fbk_CallWrongValueBlockParameterContainsMore"
                        , new MultilingualText[] { error.Uid.ToString() });
        }
    }

    /// <summary>
    /// Reports an unknown instruction by name only, while the version-mismatch handler below adds
    /// the instruction's version as an argument.
    /// </summary>
    private static void HandleInstructionNotFound(IErrorOpns error)
    {
        if (error?.IdentFactoryResult?.IdentDataSource?.Instruction is null)
        {
            return;
        }

        string name = error.IdentFactoryResult.IdentDataSource.Instruction.Name;
        throw new UserException("FeedbackOpenness"
                       , "Openness_FeedBack_InstructionNotFoundWithoutVersion"
                       , new MultilingualText[] { name, error.Uid.ToString() });
    }

    private static void HandleInstructionVersionMissmatch(IErrorOpns error)
    {
        if (error?.IdentFactoryResult?.IdentDataSource?.Instruction is null)
        {
            return;
        }

        string name = error.IdentFactoryResult.IdentDataSource.Instruction.Name;
        string version = error.IdentFactoryResult.IdentDataSource.Instruction.Version;
        throw new UserException("FeedbackOpenness"
                       , "Openness_FeedBack_InstructionNotFound"
                       , new MultilingualText[] { name, version, error.Uid.ToString() });
    }

    /// <summary>
    /// Needs no ident data and always throws, using only the Uid.
    /// </summary>
    private static void HandleLabelMissingName(IErrorOpns error)
    {
        throw new UserException("FeedbackOpenness"
                      , "Opns_Fbk_LabelMissingName"
                      , new MultilingualText[] { error.Uid.ToString() });
    }

    /// <summary>
    /// Serves both ConstantValueParseError and ConstantCanNotBeParsedException. Without a constant
    /// type the value is reported as invalid for the "ConstantValue" field; with a type, the value
    /// and the type it failed to parse as are reported. The value may be null in either message.
    /// </summary>
    private static void HandleConstantValueParseError(IErrorOpns error)
    {
        if (error is null) { return; }

        string? constantValue = error.IdentFactoryResult?.IdentDataSource?.Constant?.Value;
        string? type = error.IdentFactoryResult?.IdentDataSource?.Constant?.Type;
        if (string.IsNullOrEmpty(type))
        {
            throw new UserException("FeedbackOpenness"
                            , "Openness_FeedBack_InvalidValue"
                            , new MultilingualText[] { "ConstantValue", constantValue, error.Uid.ToString() });
        }


        throw new UserException("FeedbackOpenness"
                            , "Openness_FeedBack_ConstantValueParseError"
                            , new MultilingualText[] { constantValue, type, error.Uid.ToString() });
    }

    /// <summary>
    /// Chooses between three messages in order: a missing value or empty symbol reports the missing
    /// "Name" attribute of "Constant", an empty type reports the value as invalid, and otherwise a
    /// parse error with value and type is reported.
    /// </summary>
    private static void HandleConstantSymbolicAndAbsoluteValueAreEmpty(IErrorOpns error)
    {
        if (error is null) { return; }

        string? constantValue = error.IdentFactoryResult?.IdentDataSource?.Constant?.Value;
        string? type = error.IdentFactoryResult?.IdentDataSource?.Constant?.Type;
        // constantValue is non-null only when IdentFactoryResult, IdentDataSource and Constant all
        // exist, so the Symbol access after the short-circuiting || never reaches a null link in
        // that chain.
        if (constantValue is null || string.IsNullOrEmpty(error.IdentFactoryResult.IdentDataSource.Constant.Symbol))
        {
            throw new UserException("FeedbackOpenness"
                            , "Openness_FeedBack_MissingAttribute"
                            , new MultilingualText[] { "Name", "Constant", error.Uid.ToString() });
        }

        if (string.IsNullOrEmpty(type))
        {
            throw new UserException("FeedbackOpenness"
                            , "Openness_FeedBack_InvalidValue"
                            , new MultilingualText[] { "ConstantValue", constantValue, error.Uid.ToString() });
        }

        throw new UserException("FeedbackOpenness"
                            , "Openness_FeedBack_ConstantValueParseError"
                            , new MultilingualText[] { constantValue, type, error.Uid.ToString() });
    }

    /// <summary>
    /// The null-forgiving operator only quiets the nullable warning; a missing constant type is
    /// still passed into the message as null.
    /// </summary>
    private static void HandleConstantNotUsableType(IErrorOpns error)
    {
        if (error is null) { return; }
        throw new UserException("FeedbackOpenness"
                            , "Openness_FeedBack_WrongType"
                            , new MultilingualText[] { "Type", "Type", error.IdentFactoryResult?.IdentDataSource?.Constant?.Type!, error.Uid.ToString() });
    }

    /// <summary>
    /// The message for an instance type that cannot be found carries only the instruction name and
    /// the Uid.
    /// </summary>
    private static void HandleInstructionTheTypeForTheInstanceCanNotBeFound(IErrorOpns error)
    {
        if (error is null) { return; }

        string? name = error.IdentFactoryResult?.IdentDataSource?.Instruction?.Name;
        string? version = error.IdentFactoryResult?.IdentDataSource?.Instruction?.Version;
        throw new UserException("FeedbackOpenness"
                            , "Openness_FeedBack_PLcLibraryElementNotFound"
                            , new MultilingualText[] { name!, error.Uid.ToString() });
    }

    /// <summary>
    /// Shared by IndexIdentTypeCanNotBeUsed and LocalVariableTypeCanNotBeUsed, and it always throws
    /// the same wrong-index message with only the Uid.
    /// </summary>
    public static void HandleIndexIdentTypeCanNotBeUsed(IErrorOpns error)
    {
        throw new UserException("FeedbackOpenness"
                        , "Opns_Fbk_WrongIndex"
                        , new MultilingualText[] { error.Uid.ToString() });
    }

    /// <summary>
    /// Returns without throwing when no instruction is present, leaving the generic import error to
    /// the dispatcher.
    /// </summary>
    private static void HandleInstructionEnoIsDeactivateableMissmatch(IErrorOpns error)
    {
        if (error?.IdentFactoryResult?.IdentDataSource?.Instruction is null)
        {
            return;
        }

        string name = error.IdentFactoryResult.IdentDataSource.Instruction.Name;

        throw new UserException("FeedbackOpenness"
                         , "Openness_FeedBack_NotENODeactivateable"
                         , new MultilingualText[] { name, error.Uid.ToString() });
    }

    /// <summary>
    /// Always throws, carrying only the Uid because a call without a name offers nothing else to
    /// report.
    /// </summary>
    private static void HandleCallMissingName(IErrorOpns error)
    {
        throw new UserException("FeedbackOpenness"
                      , "Opns_Fbk_CallMissingName"
                      , new MultilingualText[] { error.Uid.ToString() });
    }

    /// <summary>
    /// This handler and the next two read error.IdentFactoryResult without a null check, relying on
    /// the dispatcher having already rejected a null result; only the deeper links are
    /// null-conditional.
    /// </summary>
    private static void HandleCallInvalidName(IErrorOpns error)
    {
        string? callname = error.IdentFactoryResult.IdentDataSource?.Call?.Name;
        throw new UserException("FeedbackOpenness"
                        , "Openness_Feedback_InvalidCallName"
                        , new MultilingualText[] { callname!, error.Uid.ToString() });
    }

    /// <summary>
    /// Used for both UserTypeCanNotBeResolved and UserTypeCanNotBeAnalyzed, naming the user type in
    /// either case.
    /// </summary>
    private static void HandleUserTypeCanNotBeResolved(IErrorOpns error)
    {
        string? callname = error.IdentFactoryResult.IdentDataSource?.UserType?.Name;
        throw new UserException("FeedbackOpenness"
                        , "Openness_Feedback_UserTypeCanNotBeResolved"
                        , new MultilingualText[] { callname!, error.Uid.ToString() });
    }

    private static void HandleSystemTypeCanNotBeResolved(IErrorOpns error)
    {
        string? callname = error.IdentFactoryResult.IdentDataSource?.SystemType?.Name;
        throw new UserException("FeedbackOpenness"
                        , "Openness_Feedback_SystemTypeCanNotBeResolved"
                        , new MultilingualText[] { callname!, error.Uid.ToString() });
    }

    /// <summary>
    /// Falls back from the call name to the instruction name, so one message covers parameter lists
    /// on both calls and instructions.
    /// </summary>
    private static void HandleCallParameterListCanNotBeUsed(IErrorOpns error)
    {
        if (error is null) { return; }

        string? name = error.IdentFactoryResult?.IdentDataSource?.Call?.Name ?? error.IdentFactoryResult?.IdentDataSource?.Instruction?.Name;

        throw new UserException("FeedbackOpenness"
                        , "Opns_Fbk_CallParameterListCanNotBeUsed"
                        , new MultilingualText[] { name!, error.Uid.ToString() });
    }

    /// <summary>
    /// Unlike the other handlers, the only message argument is the constant's symbol; no Uid is
    /// passed.
    /// </summary>
    private static void HandleConstantValueMismatch(IErrorOpns error)
    {
        throw new UserException("FeedbackOpenness"
                        , "Openness_Feedback_InvalidName"
                        , new MultilingualText[] { error?.IdentFactoryResult?.IdentDataSource?.Constant?.Symbol! });
    }

    /// <summary>
    /// Dereferences IdentDataSource and GlobalVariable directly, so it requires both to be present
    /// when this kind is reported.
    /// </summary>
    private static void HandleGlobalAccessTypeCanNotBeUsed(IErrorOpns error)
    {
        throw new UserException("FeedbackOpenness"
                            , "Openness_FeedBack_ImportDB_WrongType"
                            , new MultilingualText[] { error.IdentFactoryResult.IdentDataSource.GlobalVariable.Type, error.Uid.ToString() });
    }

    /// <summary>
    /// Uses fixed arguments "Type" and "Parameter" plus the Uid and reads no ident data.
    /// </summary>
    private static void HandleCallParameterMissingType(IErrorOpns error)
    {
        throw new UserException("FeedbackOpenness"
                        , "Opns_Fbk_InvalidType"
                        , new MultilingualText[] { "Type", "Parameter", error.Uid.ToString() });
    }

    /// <summary>
    /// A null error is ignored, and a result whose Error flag is false returns without throwing, so
    /// callers can pass every error through unconditionally.
    /// </summary>
    public static void ThrowExceptionForIdentFactoryError(IErrorOpns? error)
    {
        if (error is null)
        {
            return;
        }

        // An error with no factory result cannot be classified, so it gets the generic import
        // error at once.
        if (error.IdentFactoryResult is null)
        {
            throw new UserException("FeedbackOpenness"
                            , "Openness_FeedBack_ImportError"
                            , new MultilingualText[] { string.Empty, error.Uid.ToString() });
        }

        if (error.IdentFactoryResult.Error)
        {
            // Kinds not listed here fall straight to the generic throw after the switch.
            switch (error.IdentFactoryResult.ErrorKind)
            {
                case ErrorKindIdentData.CallWrongValueInGeneratedIdent:
                    HandleCallWrongValueInGeneratedIdent(error);
                    break;
                case ErrorKindIdentData.InstructionTheTypeForTheInstanceCanNotBeFound:
                    HandleInstructionTheTypeForTheInstanceCanNotBeFound(error);
                    break;
                case ErrorKindIdentData.InstructionNotFound:
                    HandleInstructionNotFound(error);
                    break;
                case ErrorKindIdentData.InstructionVersionMissmatch:
                    HandleInstructionVersionMissmatch(error);
                    break;
                case ErrorKindIdentData.LabelMissingName:
                    HandleLabelMissingName(error);
                    break;
                case ErrorKindIdentData.ConstantValueParseError:
                    HandleConstantValueParseError(error);
                    break;
                case ErrorKindIdentData.ConstantNotUsableType:
                    HandleConstantNotUsableType(error);
                    break;
                case ErrorKindIdentData.ConstantSymbolicAndAbsoluteValueAreEmpty:
                    HandleConstantSymbolicAndAbsoluteValueAreEmpty(error);
                    break;
                case ErrorKindIdentData.IndexIdentTypeCanNotBeUsed:
                case ErrorKindIdentData.LocalVariableTypeCanNotBeUsed:
                    HandleIndexIdentTypeCanNotBeUsed(error);
                    break;
                case ErrorKindIdentData.InstructionEnoIsDeactivateableMissmatch:
                    HandleInstructionEnoIsDeactivateableMissmatch(error);
                    break;
                case ErrorKindIdentData.CallMissingName:
                    HandleCallMissingName(error);
                    break;
                case ErrorKindIdentData.CallParameterListCanNotBeUsed:
                    HandleCallParameterListCanNotBeUsed(error);
                    break;
                case ErrorKindIdentData.ConstantValueMismatch:
                    HandleConstantValueMismatch(error);
                    break;
                case ErrorKindIdentData.ConstantCanNotBeParsedException:
                    HandleConstantValueParseError(error);
                    break;
                case ErrorKindIdentData.GlobalAccessTypeCanNotBeUsed:
                    HandleGlobalAccessTypeCanNotBeUsed(error);
                    break;
                case ErrorKindIdentData.CallInvalidName:
                    HandleCallInvalidName(error);
                    break;
                case ErrorKindIdentData.UserTypeCanNotBeResolved:
                case ErrorKindIdentData.UserTypeCanNotBeAnalyzed:
                    HandleUserTypeCanNotBeResolved(error);
                    break;
                case ErrorKindIdentData.SystemTypeCanNotBeResolved:
                    HandleSystemTypeCanNotBeResolved(error);
                    break;
                case ErrorKindIdentData.CallParameterMissingType:
                    HandleCallParameterMissingType(error!);
                    break;
            }

            // Reached when the kind is unlisted or a handler returned for lack of data; the first
            // argument is empty because there is no specific detail to show.
            throw new UserException("FeedbackOpenness"
                            , "Openness_FeedBack_ImportError"
                            , new MultilingualText[] { string.Empty, error.Uid.ToString() });
        }
    }
}
