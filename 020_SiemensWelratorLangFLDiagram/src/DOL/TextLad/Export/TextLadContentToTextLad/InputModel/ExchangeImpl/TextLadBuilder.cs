/*
 * Top-level export builder. AddNet asks the factory from the injected services for a net builder
 * bound to the services' string callback, and Done then drives that builder through update,
 * decorate, flush and purge in that order. The factory and callback are read from the services
 * object on every access instead of being cached.
 */
using System;
using Siemens.Welrator.Lang.FLDiagram.DOL.TextLad.Export.TextLadContentToTextLad.InputModel.ExchangeInterface;
using Siemens.Welrator.Lang.FLDiagram.DOL.TextLad.ErrorLogger;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.TextLad.Export.TextLadContentToTextLad.InputModel.ExchangeImpl
{
    internal class TextLadBuilder : IExchangeFldTextLadBuilder
    {
        private readonly IServices m_Services;
        private INetTextLadBuilder m_TreeTextLadBuilder;

        private ITextLadBuilderFactory m_TextLadBuilderFactory => m_Services.TextLadBuilderFactory;
        private Action<string> m_StringExchange => m_Services.StringExchange;

        public TextLadBuilder(IServices services)
        {
            m_Services = services ?? throw new ArgumentNullException(nameof(services));
        }

        public IExchangeNetTextLadBuilder AddNet()
        {
            // Each call replaces the previous net builder, so only the most recent net is
            // processed by Done.
            m_TreeTextLadBuilder = m_TextLadBuilderFactory.CreateNet(m_StringExchange);
            return m_TreeTextLadBuilder;
        }

        public bool Done()
        {
            bool result = true;
            // Without a prior AddNet, Done does nothing and reports success.
            if (m_TreeTextLadBuilder != null)
            {
                // Short-circuiting means that after the first failing step the later ones are
                // skipped, so a failed Update is never flushed and Purge is not run.
                result = result && UpdateData();
                result = result && CreateExchangeToDecorate();
                result = result && FlushData();
                result = result && Purge();
            }

            return result;
        }

        private bool UpdateData()
        {
            return m_TreeTextLadBuilder.Update();
        }


        private bool CreateExchangeToDecorate()
        {
            return m_TreeTextLadBuilder.Create();
        }
        
        private bool FlushData()
        {
            return m_TreeTextLadBuilder.Flush();
        }

        private bool Purge()
        {
            return m_TreeTextLadBuilder.Purge();
        }

        /// <summary>
        /// Dependencies supplied by the creator of the builder.
        /// </summary>
        public interface IServices
        {
            Action<string> StringExchange { get; }
            ITextLadBuilderFactory TextLadBuilderFactory { get; }
            ITextLadErrorLogger TextLadErrorLogger { get; }
        }
    }
}
