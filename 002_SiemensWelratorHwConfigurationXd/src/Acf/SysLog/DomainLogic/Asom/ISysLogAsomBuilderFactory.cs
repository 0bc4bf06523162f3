/*
 * Creates an ISysLogAsomBuilder from the given ICoreObject.
 */
using Siemens.Automation.ObjectFrame;

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.SysLog.DomainLogic.Asom
{
    interface ISysLogAsomBuilderFactory
    {
        ISysLogAsomBuilder CreateSysLogAsomBuilder(ICoreObject coreObject);
    }
}
