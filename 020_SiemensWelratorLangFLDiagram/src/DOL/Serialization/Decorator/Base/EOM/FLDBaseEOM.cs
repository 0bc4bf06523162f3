/*
 * Decorates another FLD content exchange: calls made through this object are collected in a
 * NetBaseEOM net, and Done pushes that net into the decorated exchange before forwarding Done to
 * it. AddNet replaces the current net with a fresh one. That net's creation callback defers the
 * decorated AddNet call. Done then runs update, create, flush and purge on that net in that order,
 * stopping at the first failure. Subclasses can swap the net type or any step through the
 * protected virtual hooks, and they share the error feedback and scenario passed to the
 * constructor.
 */
using System;
using System.Linq;
using Siemens.Welrator.Lang.FLDiagram.DOL.EOM.Interfaces.ExchangeInterface.Exchange;
using Siemens.Welrator.Lang.FLDiagram.DOL.EOM.Interfaces.ExchangeInterface.Result;
using Siemens.Welrator.Lang.FLDiagram.DOL.EOM.Interfaces.FLDEOM;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Decorator.Base.EOM.Impl;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Decorator.Base.EOM.Interface;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Feedback.Interface;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.FLDNetSerialization.Interface;
using Siemens.Welrator.Lang.FLDiagram.DOL.EOM.FLDEOM.FromEOM.Result;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Decorator.Base.EOM {

    internal abstract class FLDBaseEOM : IExchangeFLDContentEOM {

        /// <summary>
        /// Holds only the net from the most recent AddNet; it is null before the first AddNet and
        /// again after Purge, and then Done returns its initial result without forwarding.
        /// </summary>
        private NetBaseEOM m_ExchangeNet;
        private IExchangeFLDContentEOM m_FldExchangeToDecorate;
        private IErrorFeedback m_ErrorFeedback;
        private SerializationSzenario m_Szenario;
        private IFLDEOMNet m_Parent;

        protected FLDBaseEOM(IFLDEOMNet parent, IErrorFeedback errorFeedback, IExchangeFLDContentEOM fldExchangeToDecorate, SerializationSzenario szenario) {
            if (errorFeedback == null) {
                throw new ArgumentNullException("errorFeedback");
            }
            if (fldExchangeToDecorate == null) {
                throw new ArgumentNullException("fldExchangeToDecorate");
            }
            if (parent == null) {
                throw new ArgumentNullException("parent");
            }
            m_ErrorFeedback = errorFeedback;
            m_FldExchangeToDecorate = fldExchangeToDecorate;
            m_Szenario = szenario;
            m_Parent = parent;
        }

        protected IExchangeFLDContentEOM FldExchangeToDecorate {
            get {
                return m_FldExchangeToDecorate;
            }
        }

        protected NetBaseEOM ExchangeNet {
            get { return m_ExchangeNet; }
            set { m_ExchangeNet = value; }
        }

        protected IErrorFeedback ErrorFeedback {
            get { return m_ErrorFeedback; }
        }

        protected SerializationSzenario Szenario {
            get { return m_Szenario; }
        }

        public IFLDEOMNet Parent {
            get { return m_Parent; }
        }

        protected virtual NetBaseEOM GetNewBaseNet() {
            // The decorated exchange's AddNet is not called here; it is wrapped in a delegate, so
            // NetBaseEOM decides when the real net is created.
            return new NetBaseEOM(this, () => {
                return FldExchangeToDecorate.AddNet();
            }, ErrorFeedback, new FactoryEOM());
        }

        protected virtual bool UpdateData() {
            // Each step casts the current net to that step's interface, so a net returned by an
            // override of GetNewBaseNet must implement all four, or the cast throws
            // InvalidCastException.
            return ((IUpdateDataEOM)m_ExchangeNet).UpdateData();
        }

        protected virtual bool CreateExchangeToDecorate() {
            return ((ICreateExchangeToDecorateEOM)m_ExchangeNet).Create();
        }

        protected virtual bool FlushData() {
            return ((IFlushDataEOM)m_ExchangeNet).FlushData();
        }

        protected virtual bool Purge() {
            bool success = true;
            success = success && ((IPurgeDataEOM)m_ExchangeNet).Purge();
            // The net is dropped whether or not its purge succeeded.
            m_ExchangeNet = null;
            return success;
        }

        protected virtual IDoneResultEOM ForwardDone() {
            return m_FldExchangeToDecorate.Done();
        }

        public IExchangeNetEOM AddNet() {
            var result = GetNewBaseNet();
            m_ExchangeNet = result;
            return m_ExchangeNet;
        }

        public IDoneResultEOM Done() {
            var result = new DoneResult(false, null, null);
            if (m_ExchangeNet != null) {
                // Short-circuiting means the first step returning false leaves the later ones
                // unrun, including Purge, so the net stays set.
                result.Success = result.Success && UpdateData();
                result.Success = result.Success && CreateExchangeToDecorate();
                result.Success = result.Success && FlushData();
                result.Success = result.Success && Purge();
                if (result.Success) {
                    // Only a fully successful chain forwards Done; the returned result is rebuilt
                    // from the decorated exchange's error flag, logged errors and change log.
                    var done = ForwardDone();
                    result = new DoneResult(done.Error, done.GetLoggedErrors().ToList(), done.ChangeLog);
                }
                else {
                    // On failure the errors logged to the shared feedback are converted to the EOM
                    // error type and appended to those already in the result.
                    if (ErrorFeedback?.GetLoggedErrors()?.Any() ?? false) {
                        var errors_lst = new System.Collections.Generic.List<IErrorInfoEOM>(result.GetLoggedErrors());
                        errors_lst.AddRange(ErrorInfoCurrentToErrorInfoEOM.Convert(ErrorFeedback.GetLoggedErrors()));
                        result = new DoneResult(result.Error, errors_lst, result.ChangeLog);
                    }
                }
            }
            return result;
        }

    }

}
