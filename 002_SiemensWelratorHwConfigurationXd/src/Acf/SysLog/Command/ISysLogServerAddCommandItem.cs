using Siemens.Welrator.HwConfiguration.CommonInterface;
using Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.SysLog.DomainLogic;

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.SysLog.Command
{
    /// <summary>
    /// One server to add; after a successful run it holds the server that was added.
    /// </summary>
    internal interface ISysLogServerAddCommandItem : IBaseCommandItem
    {
        ISysLogServer NewSysLogServer { get; }
    }
}
