/*
 * Reads the overall signature through the online service and passes the cache flag on. An
 * FOnlineConnectionException is swallowed and 0 returned, so callers cannot tell a lost connection
 * from a signature of 0. Other exceptions propagate.
 */
using Siemens.Welrator.Safety.Interface;

namespace Siemens.Welrator.Safety.Tia.OnlineService.OnlineProgram
{
    internal class OnlineClassicProgram : IOnlineProgram
    {
        private readonly IFailsafeOnlineService m_OnlineService;

        public uint OverallSignature(bool useCacheIfPossible = true)
        {
            uint result = 0;
            try
            {
                result = m_OnlineService.GetOverallSignature(useCacheIfPossible);
            }
            catch (Siemens.Welrator.Safety.Interface.Exceptions.FOnlineConnectionException)
            {
                //ignore exception
            }
            return result;
        }

        internal OnlineClassicProgram(IFailsafeOnlineService onlineService)
        {
            m_OnlineService = onlineService;
        }
    }
}
