namespace Siemens.Welrator.HwConfiguration.Diagnostic.Online
{
    /// <summary>The result of an online access.</summary>
    public class OnlineAccessResult
    {
        /// <summary>0 on success, else the error code of the access.</summary>
        public int ErrorCode { get; set; }
    }
}
