using System;
using Siemens.Welrator.Lang.FLDiagram.DOL.EOM.FLDEOM.IdentToIdentData.Impl;
using Siemens.Welrator.Lang.FLDiagram.DOL.EOM.FLDEOM.ToEOM.Impl;
using Siemens.Welrator.Lang.FLDiagram.DOL.EOM.FLDEOM.ToEOM.Interface;
using Siemens.Welrator.Lang.FLDiagram.DOL.EOM.Interfaces.ExchangeInterface.Exchange;
using Siemens.Welrator.Lang.FLDiagram.DOL.EOM.Interfaces.ExchangeInterface.Result;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.ExchangeInterface.Current;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.EOM.FLDEOM.ToEOM.FLDToEOM
{
    /*
     * This class does:
     * - all necessary conversions from DOL.Exchange.Current to EOM.Exchange
     * - nothing more.
     */
    internal class FLDToEOM : IExchangeFLDContentCurrent
    {
        private readonly IExchangeFLDContentEOM m_EOMExchangeToDecorate;
        private readonly IDependencyToEOM m_Dependency;
        private NetToEOM m_Net;

        protected FLDToEOM(IExchangeFLDContentEOM eomExchangeToDecorate, IDependencyToEOM dependency)
        {
            if (eomExchangeToDecorate == null) throw new ArgumentNullException("eomExchangeToDecorate");
            if (dependency == null) throw new ArgumentNullException("dependency");
            m_EOMExchangeToDecorate = eomExchangeToDecorate;
            m_Dependency = dependency;
        }

        public static IExchangeFLDContentCurrent Create(IExchangeFLDContentEOM eomExchangeToDecorate, IDependencyToEOM dependency)
        {
            return new FLDToEOM(eomExchangeToDecorate, dependency);
        }

        #region IExchangeFLDContentCurrent Members

        public IExchangeNetCurrent AddNet()
        {
            // The exchange net is added only when the net's data is created in Done.
            m_Net = new NetToEOM(() => m_EOMExchangeToDecorate.AddNet(), new FactoryToEOM(), m_Dependency);
            return m_Net;
        }

        /// <summary>
        /// Resolves the idents (which may turn parts into instruction parts) before the exchange elements
        /// are created, then writes and drops the collected data and closes the exchange content.
        /// </summary>
        public bool Done()
        {
            bool retVal = true;
            if (m_Net != null)
            {
                retVal &= ((IUpdateDataToEOM)m_Net).UpdateData();
                retVal &= ((ICreateExchangeToDecorateToEOM)m_Net).Create();
                retVal &= ((IFlushDataToEOM)m_Net).FlushData();
                retVal &= ((IPurgeDataToEOM)m_Net).Purge();
            }
            IDoneResultEOM doneResult = m_EOMExchangeToDecorate.Done();
            return retVal && doneResult != null && !doneResult.Error;
        }

        #endregion
    }
}
