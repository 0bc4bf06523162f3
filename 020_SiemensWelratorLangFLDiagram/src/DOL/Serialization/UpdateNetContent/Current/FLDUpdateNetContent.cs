/*
 * Decorates FLD content so that, during serialization, UpdateContentOnReadHelper runs on the given
 * net with the FLD XML version that was read, and the net is marked as updated when the helper
 * reports a change. The CheckPosition chosen at construction decides when this happens.
 * CheckOnRead runs it in UpdateData before the base update, and AfterDone runs it in ForwardDone
 * after the base call; for any other value it does not run. Per-net and per-part handling stays
 * with the plain base types, since GetNewBaseNet builds a NetBaseCurrent with a FactoryCurrent.
 */
using System;
using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.FLDInterface;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.CheckUnconnectedConnections.Current;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Decorator.Base.Current;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Decorator.Base.Current.Impl;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.ExchangeInterface.Current;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Feedback.Interface;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.FLDNetSerialization.Interface;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.UpdateNetContent.Current
{
    class FLDUpdateNetContent:
        FLDBaseCurrent
    {
        private readonly IFLDNet m_Net;
        private readonly CheckPosition m_CheckPosition;
        private readonly Version m_ReadFLDXmlVersion;

        public FLDUpdateNetContent(
                                    CheckPosition      checkPosition,
                                    IFLDNet            net,
                                    Version            readFLDXmlVersion, 
                                    IExchangeFLDContentCurrent fldExchangeToDecorate,
                                    IErrorFeedback            errorFeedback,
                                    SerializationSzenario szenario
                                    )
            :
            base(errorFeedback, fldExchangeToDecorate, szenario)
        {
            if (net == null)
            {
                throw new ArgumentNullException("net");
            }
            // Version overloads ==, so this is a null test on readFLDXmlVersion.
            if (((Version)null == readFLDXmlVersion))
            {
                throw new ArgumentNullException("readFLDXmlVersion");
            }

            m_Net = net;
            m_ReadFLDXmlVersion = readFLDXmlVersion;
            // checkPosition is stored without a check; it is only ever compared against
            // CheckOnRead and AfterDone.
            m_CheckPosition     = checkPosition;
            
        }


        protected override NetBaseCurrent GetNewBaseNet()
        {
            return new NetBaseCurrent
                                          (
                                              () => FldExchangeToDecorate.AddNet(),
                                              ErrorFeedback,
                                              new FactoryCurrent()
                                          );
        }


        /// <summary>
        /// With CheckOnRead, the update runs first and &amp;&amp; then calls base.UpdateData.
        /// Because UpdateContentOnRead returns true, the base call is not skipped.
        /// </summary>
        protected override bool UpdateData()
        {
            bool result = true;
            if(  CheckPosition.CheckOnRead  ==  m_CheckPosition)
            {
                result = result && UpdateContentOnRead();
            }
            result = result && base.UpdateData();
            return result;
        }


        /// <summary>
        /// The base result is taken first, so forwarding completes before the content update.
        /// &amp;= does not short-circuit, so with AfterDone the update runs even when the base
        /// returned false.
        /// </summary>
        protected override bool ForwardDone()
        {
            bool result = base.ForwardDone();
            if(CheckPosition.AfterDone == m_CheckPosition)
            {
                result &= UpdateContentOnRead();
            }
            return result;

        }


        /// <summary>
        /// Always returns true. The helper's return value only decides whether
        /// m_Net.UpdatedContentOnRead is set, and a false return leaves the flag as it was rather
        /// than clearing it.
        /// </summary>
        private bool UpdateContentOnRead()
        {
            bool result = true;
            if(new UpdateContentOnReadHelper(m_Net, Szenario).Run(m_ReadFLDXmlVersion))
            {
                m_Net.UpdatedContentOnRead = true;                    
            }
            return result;
        }

    }
}
