namespace Siemens.Welrator.HwConfiguration.Basics.Basics.Actions
{
        public enum ActionReturnCode
    {
        Canceled,
        CheckError,
        ConsistencyFailed,
        ConsistencyWarning,
        Done,
        Error,
        ErrorNoDirtyReset,
        Fail,
        Failed,
        Failure,
        Feedback,
        GlobalCheck,
        Inconsistency,
        InconsistentStandard,
        NoError,
        NotOk,
        Ok,
        Okay,
        ReturnWarning,
        Success,
        Warning
    }
}
