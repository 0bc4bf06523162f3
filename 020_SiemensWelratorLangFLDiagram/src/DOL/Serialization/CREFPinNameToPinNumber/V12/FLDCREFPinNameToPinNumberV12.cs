/*
 * Decorates an FLD content exchange so that each net it creates is a NetCREFPinNameToPinNumberV12,
 * built with the pin-name-to-number factory, the ident manager and the error feedback given to the
 * constructor. The ident manager is checked once here and then handed to every net.
 */
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Feedback.Interface;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Legacy.Decorator.Base.V12;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Legacy.Decorator.Base.V12.Impl;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Legacy.ExchangeInterface.V12;
using System;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Workflow;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.CREFPinNameToPinNumber.V12.Impl;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.CREFPinNameToPinNumber.V12
{
    internal class FLDCREFPinNameToPinNumberV12 : FLDBaseV12
    {
        private IIdentManager m_IdentManager;

        public FLDCREFPinNameToPinNumberV12(IErrorFeedback errorFeedback, IExchangeFLDContentV12 fldExchangeToDecorate, IIdentManager identManager)
            : base(errorFeedback, fldExchangeToDecorate)
        {
            if (identManager == null)
            {
                throw new ArgumentNullException("identManager");
            }

            m_IdentManager = identManager;
        }

        protected override NetBaseV12 GetNewBaseNet()
        {
            // AddNet on the decorated exchange is passed as a delegate, so it runs when the net
            // base invokes it rather than here. Each net gets its own factory instance.
            NetCREFPinNameToPinNumberV12 ret = new NetCREFPinNameToPinNumberV12(() => FldExchangeToDecorate.AddNet(), new FactoryCREFPinNameToPinNumberV12(), m_IdentManager, ErrorFeedback);
            return ret;
        }        
    }
}
