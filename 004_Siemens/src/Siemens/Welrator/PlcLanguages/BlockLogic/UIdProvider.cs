/*
 * Hands out integer ids by delegating to an ICommonUIdProvider, which the parameterless
 * constructor creates itself and the other constructor takes from the caller; Reset passes
 * straight through to that provider.
 */
using Siemens.Welrator.PlcLanguages.PLInterface;

namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
    public class UIdProvider : IUIdProvider
    {
        private ICommonUIdProvider m_CommonUidProvider;

        public int GetUId()
        {
            bool hasOverflown;
            return this.m_CommonUidProvider.GetOneUId(out hasOverflown);
        }

        public UIdProvider()
        {
            this.m_CommonUidProvider = new CommonUIdProvider();
        }

        public UIdProvider(ICommonUIdProvider commonUidProvider)
        {
            this.m_CommonUidProvider = commonUidProvider;
        }

        public void Reset()
        {
            this.m_CommonUidProvider.Reset();
        }
    }
}
