/*
 * Builds the decorating serializer for FLD content whose nets are NetCREFPinNumberToPinNameCurrent
 * objects instead of the base net type. The constructor keeps the ident manager alongside what the
 * base class stores. GetNewBaseNet hands each new net that manager, the error feedback, a new
 * FactoryCREFPinNumberToPinNameCurrent and a callback onto the decorated exchange.
 */
using System;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Workflow;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.ExchangeInterface.Current;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Feedback.Interface;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.FLDNetSerialization.Interface;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Decorator.Base.Current.Impl;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Decorator.Base.Current;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.CREFPinNumberToPinName.Current.Impl;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.CREFPinNumberToPinName.Current
{
    /// <summary>
    /// The serializer for FLD-CREFs with name-based connections.
    /// </summary>
    internal
    class FLDCREFPinNumberToPinNameCurrent : FLDBaseCurrent
    {
        /// <summary>
        /// Set once in the constructor and never null afterwards; every net created by
        /// GetNewBaseNet receives this same instance.
        /// </summary>
        IIdentManager m_IdentManager;

        public
        FLDCREFPinNumberToPinNameCurrent(
            IErrorFeedback errorFeedback
        , IExchangeFLDContentCurrent fldExchangeToDecorate
        , IIdentManager identManager
        , SerializationSzenario szenario)
            : base(errorFeedback, fldExchangeToDecorate, szenario)
        {
            if (identManager == null)
            {
                throw new ArgumentNullException("identManager");
            }
            m_IdentManager = identManager;
        }

        protected override NetBaseCurrent GetNewBaseNet()
        {
            return new NetCREFPinNumberToPinNameCurrent(
                () =>
                {
                    // Passed as a callback rather than as a net, so AddNet on the decorated
                    // exchange runs only when the callback is invoked, and again on every
                    // invocation.
                    return this.FldExchangeToDecorate.AddNet();
                }
            ,   new FactoryCREFPinNumberToPinNameCurrent()
            ,   this.m_IdentManager
            ,   this.ErrorFeedback);
        }
    }
}
