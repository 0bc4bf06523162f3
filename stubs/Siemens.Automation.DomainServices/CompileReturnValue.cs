// Stands in for the host framework's Siemens.Automation.DomainServices enum CompileReturnValue, as the PLC languages name it.
namespace Siemens.Automation.DomainServices
{
    public enum CompileReturnValue
    {
        Success,
        Canceled,
        Failed,
        ReturnWithError,
        NotUsed,
        SuccessWithWarnings,
        ClientCheckedFailed,
        ServerCheckedFailed,
        Nothing,
        CompileCompletedOk,
        CompileFailed,
        // Members the RSE (parts 047, 048) names (values after the highest):
        NEEDED_AND_DONE,
        NEEDED_AND_FAILED,
        eCompileError,
        eCompileExeption,
        eCompileOK,
    }
}
