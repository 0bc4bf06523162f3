namespace Siemens.Welrator.HwConfiguration.Basics.Basics.Actions
{
    /// <summary>
    /// The result of an action or of a consistency check: okay, a warning, an error (in that order, callers
    /// cast 1 and 2 for warnings and errors), or how an action failed. Several callers name the same result
    /// differently.
    /// </summary>
    public enum ActionReturnCode
    {
        Okay = 0,
        Ok = Okay,
        NoError = Okay,
        Success = Okay,
        Done = Okay,

        Warning = 1,
        ReturnWarning = Warning,
        ConsistencyWarning = Warning,

        Error = 2,
        NotOk = Error,
        CheckError = Error,
        ConsistencyFailed = Error,
        Inconsistency = Error,

        /// <summary>An error that leaves the object's dirty flag set.</summary>
        ErrorNoDirtyReset = 3,

        /// <summary>The action could not be done.</summary>
        Failed = 4,
        Fail = Failed,
        Failure = Failed,

        Canceled = 5,
        Invalid = 6,
        InconsistentStandard = 7,
        GlobalCheck = 8,
        Feedback = 9,

        /// <summary>The action is not allowed on the object.</summary>
        NotAllowed = 10,

        /// <summary>A service denied the action.</summary>
        Deny_ActionDenied = 11
    }
}
