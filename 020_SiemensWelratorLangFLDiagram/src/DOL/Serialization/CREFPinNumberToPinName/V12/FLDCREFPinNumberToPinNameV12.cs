/*
 * Wraps a V12 FLD exchange so that each net it creates is a NetCREFPinNumberToPinNameV12, built
 * with a FactoryCREFPinNumberToPinNameV12 and the ident manager held here, so the
 * pin-number-to-pin-name pass can run when a net updates its data.
 */
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.CREFPinNumberToPinName.V12.Impl;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Legacy.Decorator.Base.V12;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Legacy.Decorator.Base.V12.Impl;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Legacy.ExchangeInterface.V12;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Feedback.Interface;
using System;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Workflow;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.CREFPinNumberToPinName.V12
{
    #region Class FLDCREFPinNumberToPinNameV12
    internal class FLDCREFPinNumberToPinNameV12 : FLDBaseV12
    {
        #region private fields
        private IIdentManager m_IdentManager;
        #endregion

        #region constructor
        /// <summary>
        /// The ident manager is checked here, before any net is made, because GetNewBaseNet hands
        /// it on to each net it creates.
        /// </summary>
        public FLDCREFPinNumberToPinNameV12(IErrorFeedback errorFeedback, IExchangeFLDContentV12 fldExchangeToDecorate, IIdentManager identManager)
            : base(errorFeedback, fldExchangeToDecorate)
        {
            if (identManager == null)
                throw new ArgumentNullException("identManager");
            m_IdentManager = identManager;
        }
        #endregion

        #region protected overridables
        protected override NetBaseV12 GetNewBaseNet()
        {
            // AddNet on the decorated exchange is passed as a delegate rather than called here, so
            // it runs only when the net invokes that delegate.
            return new NetCREFPinNumberToPinNameV12(()=>FldExchangeToDecorate.AddNet(), new FactoryCREFPinNumberToPinNameV12(), m_IdentManager, ErrorFeedback);
        }
        #endregion
    }
    #endregion
}
