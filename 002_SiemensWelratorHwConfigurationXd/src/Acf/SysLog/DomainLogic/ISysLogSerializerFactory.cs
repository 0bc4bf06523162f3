/*
 * Supplies an ISysLogSerializer through a parameterless factory method.
 */
using Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.SysLog.DataAccess;

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.SysLog.DomainLogic
{
    interface ISysLogSerializerFactory
    {
        ISysLogSerializer CreateSysLogSerializer();
    }
}
