namespace Siemens.Welrator.HwConfiguration.FHwcn.Safety
{
    /// <summary>
    /// The outcome of a call of the failsafe hardware configuration's services (the ref argument of
    /// IHwcnInfo's attribute reads): its callers start from a value (default, Unknown, Error) and test
    /// the one the call leaves against Success, so it is a value type. The other names are the ones
    /// callers give the same outcomes.
    /// </summary>
    public enum SuccessCode
    {
        Success = 0,
        Error = 1,
        NotRegistered = 2,
        Unknown = 3,
        S_OK = Success,
        Ok = Success,
        OK = Success,
        SUCCESS = Success,
        Succeeded = Success,
        NOK = Error,
        Failed = Error,
        Failure = Error,
        Undefined = Unknown,
    }
}
