/*
 * Decorator over the current-format FLD exchange whose nets apply the pin-name-to-pin-number step.
 * It hands each net the ident manager it needs to resolve call part interfaces.
 */
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.CREFPinNameToPinNumber.Current;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Decorator.Base.Current;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Decorator.Base.Current.Impl;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.ExchangeInterface.Current;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Feedback.Interface;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.FLDNetSerialization.Interface;
using Siemens.Welrator.Lang.FLDiagram.EOM.FLDEOM.CREFPinNameToPinNumber.Impl;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Workflow;
using Siemens.Welrator.Lang.IdentManager.SCAPI.Workflow;
using System;
using System.Diagnostics.CodeAnalysis;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.CREFPinNameToPinNumber.Current
{
    internal class FLDCREFPinNameToPinNumberCurrent : FLDBaseCurrent
    {
        /// <summary>
        /// Passed to every net created by GetNewBaseNet.
        /// </summary>
        private IIdentManager m_IdentManager;

        #region construction
        public FLDCREFPinNameToPinNumberCurrent(IErrorFeedback errorFeedback
                                             , IExchangeFLDContentCurrent fldExchangeToDecorate
                                             , IIdentManager identManager
                                             , SerializationSzenario szenario
                                             )
            : base(errorFeedback, fldExchangeToDecorate, szenario)
        {
            // Only the ident manager is checked here; the other arguments go straight to the base
            // constructor.
            if (identManager == null) { throw new ArgumentNullException("identManager"); }

            m_IdentManager = identManager;
        }
        #endregion constructor



        /// <summary>
        /// AddNet is wrapped in a delegate rather than called here, so the decorated exchange gets
        /// a net only when the new net invokes it; each net also gets its own factory instance.
        /// </summary>
        protected override NetBaseCurrent GetNewBaseNet()
        {
            return new NetCREFPinNameToPinNumberCurrent(
                   createExchangeToDecorateForFLD: () => { return FldExchangeToDecorate.AddNet(); }
                 , factory: new FactoryCREFPinNameToPinNumberCurrent()
                 , identManager: m_IdentManager
                 , errorFeedback: ErrorFeedback
                   );
        }
    }
}
