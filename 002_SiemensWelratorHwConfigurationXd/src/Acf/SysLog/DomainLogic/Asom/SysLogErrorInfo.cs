using Siemens.Automation.Basics.DataBinding;

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.SysLog.DomainLogic.Asom
{
    /// <summary>
    /// Settable error state and description handed to validators to report problems.
    /// </summary>
    internal class SysLogErrorInfo : IErrorInfo
    {
        ErrorState IErrorInfo.ErrorState { get; set; }
        string IErrorInfo.ErrorDescription { get; set; }
    }
}
