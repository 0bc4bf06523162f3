using Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.SysLog.DataAccess;

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.SysLog.DomainLogic
{
    /// <summary>
    /// Hands out the serializer of the server list blob; it keeps no state, so each call gives a new one.
    /// </summary>
    internal class SysLogSerializerFactory : ISysLogSerializerFactory
    {
        ISysLogSerializer ISysLogSerializerFactory.CreateSysLogSerializer()
        {
            return new SysLogSerializer();
        }
    }
}
