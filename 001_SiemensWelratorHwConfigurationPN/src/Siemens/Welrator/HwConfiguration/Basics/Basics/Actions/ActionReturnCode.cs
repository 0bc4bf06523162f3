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
        /// <summary>The object is left out of the action; a check that refuses it overwrites this result and no stronger one.</summary>
        Ignored = Warning,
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
        Deny_ActionDenied = 11,

        /// <summary>The action is put off; callers go on as with Okay.</summary>
        NotNow = 12,

        /// <summary>The action is not carried out on the object (e.g. an exchange a module refuses).</summary>
        NoAction = 13,

        /// <summary>The object already is as the action would make it (e.g. a newer firmware than the source).</summary>
        ChangeUnnecessary = 14
    }
}
