/*
 * Supplies an ISysLogContainer through one parameterless getter, so callers receive the whole
 * model at once.
 */
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.SysLog.DomainLogic.Asom;

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.SysLog.Compile
{
    interface ISysLogAsomModelProvider
    {
        ISysLogContainer GetSysLogContainer();
    }
}
