/*
 * Plugs the instruction check into the decorator chain. Each new net is a
 * NetCheckInstructionOnlyUsableAsPartCurrent built with this object's ident manager, gate library
 * and failsafe flag, and its factory decorates instruction parts so they check their instruction
 * ident while updating.
 */
using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.FLDInterface;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Decorator.Base.Current;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Decorator.Base.Current.Impl;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.ExchangeInterface.Current;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Feedback.Interface;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Workflow;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Workflow;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.FLDNetSerialization.Interface;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.CheckInstructionOnlyUsableAsPart.Current
{
    internal class FLDCheckInstructionOnlyUsableAsPartCurrent : FLDBaseCurrent
    {
        /// <summary>
        /// Held only to pass on to each net; the constructor rejects null for both, so nets created
        /// here always receive non-null services.
        /// </summary>
        private IIdentManager m_IdentManager;
        private IFLDGateLib m_GateLib;

        /// <summary>
        /// Passed to each net; when true, the instruction parts also accept SHR and SHL.
        /// </summary>
        private bool m_IsFailsafeBlock;

        public FLDCheckInstructionOnlyUsableAsPartCurrent(
            IExchangeFLDContentCurrent fldExchangeToDecorate,
            IErrorFeedback errorFeedback,
            SerializationSzenario szenario,
            IIdentManager identManager,
            IFLDGateLib gateLib,
            bool isFailsafeBlock)
            : base(errorFeedback, fldExchangeToDecorate, szenario)
        {
            if (identManager == null) throw new System.ArgumentNullException("identManager");
            if (gateLib == null) throw new System.ArgumentNullException("gateLib");

            m_IdentManager = identManager;
            m_GateLib = gateLib;

            m_IsFailsafeBlock = isFailsafeBlock;
        }

        #region BASECLASS-IMPL
        protected override NetBaseCurrent GetNewBaseNet()
        {
            // AddNet on the decorated exchange is wrapped in a lambda, so the net base controls
            // when the decorated net is created.
            return new Impl.NetCheckInstructionOnlyUsableAsPartCurrent(
                () => this.FldExchangeToDecorate.AddNet(),
                this.ErrorFeedback,
                new Impl.FactoryCheckInstructionOnlyUsableAsPartCurrent(),
                m_IdentManager,
                m_GateLib,
                m_IsFailsafeBlock);
        }
        #endregion // BASECLASS-IMPL
    }
}
