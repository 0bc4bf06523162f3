/*
 * Converts current-version FLD content calls into V14 exchange calls. Create wraps the given V14
 * content in an FLDUpdateGateNameV14 decorator built from the dependency's error feedback and gate
 * library, so all later calls go through it. AddNet opens a V14 net on that content, and Done
 * flushes that net before finishing the content.
 */
using System;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.ExchangeInterface.Current;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.ExchangeInterface.V14;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.To.V14.Dependency;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.To.V14.Impl;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.UpdateGateName.V14;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.To.V14
{
    internal class FLDToV14 : BaseToV14, IExchangeFLDContentCurrent
    {
        private NetToV14 m_Net;

        private readonly IExchangeFLDContentV14 m_ExchangeFLDContent;

        private FLDToV14(IDependencyToV14 dependency, 
            IExchangeFLDContentV14 exchangeFLDContent) 
            : base(dependency)
        {
            if (exchangeFLDContent == null)
            {
                throw new ArgumentNullException("exchangeFLDContent");
            }
            m_ExchangeFLDContent = exchangeFLDContent;
        }

        public static IExchangeFLDContentCurrent Create(IDependencyToV14 dependency, 
            IExchangeFLDContentV14 exchangeFLDContent)
        {
            exchangeFLDContent = new FLDUpdateGateNameV14(dependency.ErrorFeedback, exchangeFLDContent, dependency.GateLib);

            var fldContent = new FLDToV14(dependency, exchangeFLDContent);

            return fldContent;
        }

        public IExchangeNetCurrent AddNet()
        {
            // Each call replaces m_Net, so Done flushes only the net from the most recent AddNet
            // call.
            m_Net = new NetToV14(m_ExchangeFLDContent.AddNet(), Dependency);
            return m_Net;
        }

        public bool Done()
        {
            var success = true;

            // Without an AddNet call nothing is flushed, the content's Done is not called and true
            // is returned.
            if (m_Net != null)
            {
                success &= ((IUpdateAndFlushDataToV14)m_Net).UpdateAndFlushData();
                // The non-short-circuit & still calls the content's Done when the flush failed;
                // success stays true only if both return true.
                success &= success & m_ExchangeFLDContent.Done();
            }

            return success;
        }
    }
}
