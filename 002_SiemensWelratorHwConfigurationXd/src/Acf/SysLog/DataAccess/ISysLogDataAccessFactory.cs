/*
 * Creates data access for one config object, using a serializer that the caller supplies.
 */
using Siemens.Welrator.HwConfiguration.Basics.Basics;

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.SysLog.DataAccess
{
    interface ISysLogDataAccessFactory
    {
        ISysLogDataAccess CreateSysLogDataAccess(IConfigObject configObject, ISysLogSerializer sysLogSerializer);
    }
}
