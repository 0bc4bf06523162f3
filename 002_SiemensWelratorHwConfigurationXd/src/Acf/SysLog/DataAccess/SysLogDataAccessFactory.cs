/*
 * Builds a data-access object bound to the given configuration object and serializer; each call
 * returns a new instance holding those two references.
 */
using Siemens.Welrator.HwConfiguration.Basics.Basics;

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.SysLog.DataAccess
{
    class SysLogDataAccessFactory : ISysLogDataAccessFactory
    {
        ISysLogDataAccess ISysLogDataAccessFactory.CreateSysLogDataAccess(IConfigObject configObject, ISysLogSerializer sysLogSerializer)
        {
            return new SysLogDataAccess(configObject, sysLogSerializer);
        }
    }
}
