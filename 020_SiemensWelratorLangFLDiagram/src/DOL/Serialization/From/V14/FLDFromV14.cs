/*
 * Adapts an FL diagram content target of the current exchange format to the V14 exchange
 * interface. AddNet wraps a net added to the target in a V14 net object, and Done flushes that
 * wrapper's buffered data before finishing the target.
 */
using System;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.ExchangeInterface.V14;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.ExchangeInterface.Current;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.From.V14.Impl;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.From.V14.Dependency;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.From.V14
{
    class FLDFromV14 : BaseFromV14, IExchangeFLDContentV14
    {
        #region Members
        IExchangeFLDContentCurrent m_FLDContent;
        /// <summary>
        /// Holds only the net from the latest AddNet call, so an earlier net is no longer
        /// referenced here and Done does not flush it.
        /// </summary>
        NetFromV14 m_NetContent;
        #endregion

        #region Constructor
        private FLDFromV14(IExchangeFLDContentCurrent fLDContent, IDependencyFromV14 dependency)
            : base(dependency)
        {
            if (null == fLDContent)
            {
                throw new ArgumentNullException("fLDContent");
            }
            m_FLDContent = fLDContent;
        }
        #endregion

        #region Methods
        public static IExchangeFLDContentV14 Create(IExchangeFLDContentCurrent fLDContent, IDependencyFromV14 dependency)
        {
            return new FLDFromV14(fLDContent, dependency);
        }
        #endregion
        #region IExchangeFLDContentV14
        public IExchangeNetV14 AddNet()
        {
            m_NetContent = new NetFromV14(m_FLDContent.AddNet(), Dependency);
            return m_NetContent;
        }

        /// <summary>
        /// The non-short-circuit &amp; makes m_FLDContent.Done() run even when flushing the net
        /// failed. With no net added, Done returns true without finishing the target.
        /// </summary>
        public bool Done()
        {
            bool successfull = true;
            if (null != m_NetContent)
            {
                successfull &= ((IUpdateAndFlushDataFromV14)m_NetContent).UpdateAndFlushData();
                successfull &= successfull & m_FLDContent.Done();
            }
            return successfull;
        }
        #endregion
    }
}
