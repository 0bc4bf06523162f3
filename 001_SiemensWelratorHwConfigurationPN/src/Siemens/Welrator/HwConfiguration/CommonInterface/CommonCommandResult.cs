namespace Siemens.Welrator.HwConfiguration.CommonInterface
{
    /// <summary>
    /// Result of asking a common command (or one of its items) whether it can execute, and of
    /// executing it. All the names for a positive answer share the value 0; each negative answer
    /// has its own value.
    /// </summary>
    public enum CommonCommandResult
    {
        Ok = 0,
        OK = 0,
        Okay = 0,
        Success = 0,
        Successful = 0,
        Succeded = 0,
        Succeeded = 0,
        cmdSucceeded = 0,
        CommandExecutedSuccessful = 0,
        EmbeddingSucceeded = 0,
        Done = 0,
        Executable = 0,
        CanExecute = 0,
        ExecutionAllowed = 0,
        Executed = 0,
        NotExecutable = 1,
        PreConditionsNotMet = 2,
        Partially = 3,
        Disabled = 4,
        ObjectStateNotCompatible = 5,
        OperationInvalid = 6,
        DeviceItemInvalid = 7,
        NotApplicable = 8,
        ErrorInExecution = 9,
        Failed = 10,
        GENERAL_ERROR = 11,
        UserCanceled = 12
    }
}
