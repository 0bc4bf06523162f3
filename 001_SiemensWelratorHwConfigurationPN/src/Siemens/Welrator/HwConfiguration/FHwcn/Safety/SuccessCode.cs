namespace Siemens.Welrator.HwConfiguration.FHwcn.Safety
{
    /// <summary>
    /// How a read of a hardware attribute of the safety program went (IHwcnInfo, IFEngineInfo): its callers start it at
    /// 0 or at a named value, pass it by ref and compare it with the members after the call. The names its callers give
    /// one outcome stand as aliases.
    /// </summary>
    public enum SuccessCode
    {
        Success = 0,
        Ok = Success,
        OK = Success,
        S_OK = Success,
        SUCCESS = Success,
        Succeeded = Success,
        Failed = 1,
        Failure = Failed,
        Error = Failed,
        NOK = Failed,
        /// <summary>The attribute is not registered for the object.</summary>
        NotRegistered = 2,
        Undefined = 3,
        Unknown = Undefined,
    }
}
