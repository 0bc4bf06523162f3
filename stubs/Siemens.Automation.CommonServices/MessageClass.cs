// Stands in for the host framework's Siemens.Automation.CommonServices enum MessageClass, as the PLC languages name it.
// Callers use it as an enum (default parameter values, comparisons): the kind of a logged message.
namespace Siemens.Automation.CommonServices
{
    public enum MessageClass
    {
        Undefined = 0,
        Success,
        Debug,
        // Errors sort below warnings: the parts cast 3 for an error and 7 for a warning (004's syntax check rating,
        // 050's consistency check) and take classes at or below Warning as warnings and errors (005); Info and
        // Diagnosis take the two values these left.
        Error = 3,
        Information = 4,
        Message,
        Decision,
        Warning = 7,
        Diagnosis = 8,
        Info = 9,
        InternalError = 10,
        Severe,
        SevereError,
        CriticalError,
        ModalError,
        Fatal,
        FatalError,
        // Members the PLC languages name that this copy lacked (values follow the last one).
        BlockDoesNotExist = 17,
        BlockError = 18,
        CommentGenerated = 19,
        DEF_MSGCLASS_Error = 20,
        DEF_MSGCLASS_Info = 21,
        DEF_MSGCLASS_Warning = 22,
        ERROR = 23,
        Feasibility = 24,
        Internal = 25,
        LEOrderInfo = 26,
        NotSupportedInClassic = 27,
        OutOfMemory = 28,
        ProgrammingLanguageConflict = 29,
        ReferenceNotFound = 30,
        Reject = 31,
        WARNING = 32,
        CompilerError = 33,
        // The last class the make log counts as an error (012 takes classes at or below it as errors, warnings and
        // infos above it): Error.
        OnErrorInProgram = Error,
        // Members the safety parts name that this copy lacked (values follow the last one; a spelling of a member it has names that member).
        ApplicationError = 34,
        ConfigurationError = 35,
        ErrorMessage = 36,
        Exception = 37,
        FAILURE_OCCURED = 38,
        FailsafeMessage = 39,
        Failure = 40,
        InformationMessage = 41,
        MSG95 = 42,
        SafetyError = 43,
        Text = 44,
        WarningMessage = 45,
        error = ERROR,
        fatal = Fatal,
        kMsgClassError = 46,
        kMsgClassWarning = 47,
        warning = WARNING,
    }
}
