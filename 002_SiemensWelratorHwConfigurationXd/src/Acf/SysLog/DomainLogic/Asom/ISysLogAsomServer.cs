/*
 * An Asom server holding one read-only IServerInfo, set through a bool-returning add method, plus
 * a SHA1 hash hook.
 */
using System.Security.Cryptography;


namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.SysLog.DomainLogic.Asom
{
    interface ISysLogAsomServer
    {

        IServerInfo ConnectionServerInfo { get; }
        bool AddConnectionServerInfo(IServerInfo serverInfo);
        void CalculateHashData(SHA1 sha1);
    }
}
