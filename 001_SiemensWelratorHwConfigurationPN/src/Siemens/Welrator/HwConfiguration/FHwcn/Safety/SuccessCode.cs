namespace Siemens.Welrator.HwConfiguration.FHwcn.Safety
{
    /// <summary>
    /// The result of a query of the hardware configuration (IHwcnInfo, IFEngineInfo), given back through a ref
    /// argument. Its callers start from the default (0, S_OK as in a COM result) or from a failure and compare with
    /// the success; several spellings name one result.
    /// </summary>
    public enum SuccessCode
    {
        Success = 0,
        S_OK = Success,
        SUCCESS = Success,
        Succeeded = Success,
        Ok = Success,
        OK = Success,
        Error = 1,
        Failed = Error,
        Failure = Error,
        NOK = Error,
        NotRegistered = 2,
        Undefined = 3,
        Unknown = Undefined,
    }
}
