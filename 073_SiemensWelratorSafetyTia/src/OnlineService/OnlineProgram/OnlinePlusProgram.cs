/*
 * Reads the overall signature from the online service's failsafe connection rather than from the
 * service itself. Any FOnlineException, including derived types, is swallowed and 0 returned, so 0
 * means either a signature of 0 or a failed read.
 */
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.Exceptions;

namespace Siemens.Welrator.Safety.Tia.OnlineService.OnlineProgram
{
    internal class OnlinePlusProgram : IOnlineProgram
    {
        private readonly IFailsafeOnlineService m_OnlineService;

        public uint OverallSignature(bool fromCache = true)
        {
            uint result = 0;
            try
            {
                result = (m_OnlineService.FailsafeConnection).GetOverallSignature();
            }
            catch (FOnlineException)
            {
                // ignore exception
            }
            return result;
        }

        internal OnlinePlusProgram(IFailsafeOnlineService onlineService)
        {
            m_OnlineService = onlineService;
        }
    }
}
