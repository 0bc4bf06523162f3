// Stands in for the host framework's Siemens.Automation.Basics.DataBinding.ErrorState.
namespace Siemens.Automation.Basics.DataBinding
{
    public enum ErrorState
    {
        NoError, Normal, Error,
        ErrorLevel,
        ErrorMustBeCorrected,
        ErrorWarning,
        Exclamation,
        HardError,
        IndividualError,
        Info,
        InfoLevel,
        Information,
        Internal,
        NotSet,
        Ok,
        Raw_Errors,
        Undefined,
        Warning,
        ERROR,
        E_S_TEST_ERROR,
        FatalError,
        InvalidError,
        No,
        NotSpecified,
        OK,
        UserInputError,
        Valid,
        // Members the PLC languages name that this copy lacked (values follow the last one).
        Bad = 27,
        ConversionOk = 28,
        DefinedByUser = 29,
        ErrorDecoration = 30,
        ErrorInvalidValue = 31,
        ErrorOccured = 32,
        HTMLDecode = 33,
        Hint = 34,
        Invalid = 35,
        InvalidFormat = 36,
        IsValid = 37,
        None = NoError, // the state of a valid value, as the callers set and test it (076, 009, 046, 074)
        ObjectInvalid = 39,
        Success = 40,
        TypeMismatch = 41,
        ValidValue = 42,
        ValueInvalid = 43,
        WarningInvalidValue = 44,
        // Members the callers name that this copy lacked.
        Illegal = 45,
        InformationValue = 46,
        StrongError = 47,
        Default = 48,
        // Members the RSE (parts 047, 048) names (values after the highest):
        ConvertingError = 49,
        Critical = 50,
        Empty = 51,
        InputAccepted = 52,
        eError = 53,
        // Members the S7-1500 trace (076) names (values after the highest):
        EditorError = 54,
        Okay = NoError,
        // Members the safety editor's adapters name (values after the highest):
        ErrorIndication = 55,
        HardErrorEditing = 56,
        // Members the safety UI's tip provider names (values after the highest):
        Hard = 57,
        // Members the safety parts name that this copy lacked (values follow the last one; a spelling of a member it has names that member).
        NO_ERROR = NoError,
        VALIDATION_FAILED = 58,
        noError = NoError,
    }
}
