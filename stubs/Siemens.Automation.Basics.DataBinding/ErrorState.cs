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
        Valid
    }
}
