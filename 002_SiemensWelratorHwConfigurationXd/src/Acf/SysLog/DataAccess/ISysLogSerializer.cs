/*
 * Serialize turns a server store into a CoreBlob, and Deserialize builds a server store from a
 * CoreBlob.
 */
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.SysLog.DomainLogic;

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.SysLog.DataAccess
{
    interface ISysLogSerializer
    {
        CoreBlob Serialize(ISysLogServerStore sysLogServerStore);
        ISysLogServerStore Deserialize(CoreBlob sysLogContainerStream);
    }
}
