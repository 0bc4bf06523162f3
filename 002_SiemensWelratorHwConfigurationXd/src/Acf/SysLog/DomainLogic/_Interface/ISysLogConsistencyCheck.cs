/*
 * Runs a consistency check on a syslog container, given the method data of the calling action.
 */
using Siemens.Welrator.HwConfiguration.Basics.Basics.Actions;
using Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.SysLog.DomainLogic.Asom;

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.SysLog.DomainLogic._Interface
{
    interface ISysLogConsistencyCheck
    {
        void ConsistencyCheck(IMethodData methodData, ISysLogContainer sysLogContainer);
    }
}
