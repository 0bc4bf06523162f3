/*
 * Turns a GenerateSourceException into a CommandResult for the Openness (scripting) caller,
 * without any user interface. Most errors give return code Error with a UserException attached,
 * built from a message key in the FeedbackOpenness or FeedbackBlocklogic resource table. Some
 * errors also pass the exception's message parameters as format arguments. GetAbsolutePath instead
 * returns PathError with the inner exception, and UNAUTHORIZED_ACCESS is downgraded to Unknown.
 * NoParameters, System and unlisted IDs return a bare Error without any exception.
 */
using System;
using System.Linq;
using Siemens.Automation.Basics;
using Siemens.Automation.CommonServices;

namespace Siemens.Welrator.PlcLanguages.BlockLogic.GenerateSource
{
    internal class ErrorHandlerOpenness : IGenerateSourceExceptionHandling
    {
        public CommandResult HandleException(GenerateSourceException exception)
        {
            // Error is the default code. Only GetAbsolutePath, which builds a new result, and
            // UNAUTHORIZED_ACCESS, which overwrites the code, end with another code.
            CommandResult commandResult = new CommandResult(CommandReturnCodes.Error);

            switch (exception.ErrorID)
            {
                case ErrorID.Openness_GenerateASCII_FileAlreadyExist:
                {
                    // The exception's message parameters are copied into an array and become the
                    // format arguments of the message text.
                    commandResult.Exception = new UserException("FeedbackOpenness", "Openness_GenerateASCII_FileAlreadyExist", exception.MessageParameters.ToArray());
                    return commandResult;
                }
                case ErrorID.Openness_GenerateASCII_DirectoryNotExist:
                {
                    commandResult.Exception = new UserException("FeedbackOpenness", "Openness_GenerateASCII_DirectoryNotExist", exception.MessageParameters.ToArray());
                    return commandResult;
                }
                case ErrorID.GetAbsolutePath:
                {
                    // The direct cast requires the inner exception to be a RecoverableException.
                    // Any other non-null type raises InvalidCastException here.
                    return new CommandResult(CommandReturnCodes.PathError, null, (RecoverableException)exception.InnerException);
                }
                case ErrorID.Openness_GenerateASCII_WrongParameters:
                {
                    commandResult.Exception = new UserException("FeedbackOpenness", "Openness_GenerateASCII_WrongParameters");
                    return commandResult;
                }
                case ErrorID.ObjectValidationFailed:
                {
                    // ObjectValidationFailed reports the same language-mismatch text as
                    // ProvidedBlocksWithDifferentLanguages.
                    commandResult.Exception = new UserException("FeedbackBlocklogic", "BL_NOT_ALL_BRIVOBEX_OR_STL_FILES");
                    return commandResult;
                }
                case ErrorID.Openness_FeedBack_UnSupportedObject:
                {
                    commandResult.Exception = new UserException("FeedbackOpenness", "Openness_FeedBack_UnSupportedObject");
                    return commandResult;
                }
                case ErrorID.Openness_GenerateASCII_BlockIsDeleted:
                {
                    commandResult.Exception = new UserException("FeedbackOpenness", "Openness_GenerateASCII_BlockIsDeleted");
                    return commandResult;
                }
                case ErrorID.Openness_GenerateASCII_WrongParent:
                {
                    commandResult.Exception = new UserException("FeedbackOpenness", "Openness_GenerateASCII_WrongParent");
                    return commandResult;
                }
                case ErrorID.Openness_GenerateASCII_Wrong_Extension:
                {
                    commandResult.Exception = new UserException("FeedbackOpenness", "Openness_GenerateASCII_wrong_extension", exception.MessageParameters.ToArray());
                    return commandResult;
                }
                case ErrorID.Openness_GenerateASCII_Extensions:
                {
                    commandResult.Exception = new UserException("FeedbackOpenness", "Openness_GenerateASCII_extensions");
                    return commandResult;
                }
                case ErrorID.ProvidedBlocksWithDifferentLanguages:
                {
                    commandResult.Exception = new UserException("FeedbackBlocklogic", "BL_NOT_ALL_BRIVOBEX_OR_STL_FILES");
                    return commandResult;
                }
                case ErrorID.DependentBlocksWithDifferentLanguages:
                {
                    commandResult.Exception = new UserException("FeedbackBlocklogic", "BL_DEPENDENT_BLOCK_NOT_EXPORTABLE");
                    return commandResult;
                }
                case ErrorID.LibraryUDT_Not_Allowed:
                {
                    commandResult.Exception = new UserException("FeedbackBlocklogic", "BL_LIBRARY_UDT_NOT_ALLOWED");
                    return commandResult;
                }
                case ErrorID.Openness_GenerateASCII_InternalError:
                {
                    commandResult.Exception = new UserException("FeedbackOpenness", "Openness_GenerateASCII_InternalError");
                    return commandResult;
                }
                case ErrorID.Openness_GenerateASCII_TooLongName:
                {
                    commandResult.Exception = new UserException("FeedbackOpenness", "Openness_GenerateASCII_TooLongName");
                    return commandResult;
                }
                case ErrorID.UNAUTHORIZED_ACCESS:
                {
                    commandResult.Exception = new UserException("FeedbackOpenness", "UNAUTHORIZED_ACCESS");
                    // Unauthorized access keeps its message but reports Unknown rather than Error,
                    // matching the code the GUI handler returns.
                    commandResult.ReturnCode = CommandReturnCodes.Unknown;
                    return commandResult;
                }
                // The caller receives Error with no exception to explain it.
                case ErrorID.NoParameters:
                    return commandResult;
                case ErrorID.System:
                    return commandResult;
                case ErrorID.Opns_Fbk_ArgumentNullWithArgumentName:
                {
                    // First() requires at least one message parameter; an empty sequence makes it
                    // throw InvalidOperationException. Only that first value is used as the format
                    // argument.
                    commandResult.Exception = new UserException("FeedbackOpenness", "Opns_Fbk_ArgumentNullWithArgumentName", exception.MessageParameters.First());
                    return commandResult;
                }
                case ErrorID.Opns_Fbk_EmptyBlockList:
                {
                    commandResult.Exception = new UserException("FeedbackOpenness", "Opns_Fbk_EmptyBlockList", exception.MessageParameters.First());
                    return commandResult;
                }
                default:
                {
                    return commandResult;
                }
            }
        }
    }
}
