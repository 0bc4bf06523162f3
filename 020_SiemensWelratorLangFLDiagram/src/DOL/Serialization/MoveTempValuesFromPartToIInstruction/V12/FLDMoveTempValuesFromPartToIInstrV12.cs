/*
 * Wraps a V12 FLD content exchange so that each net it creates is a V12 net decorator that hands
 * instruction-part template values to the move algorithm. It works like the current-format
 * variant, but its constructor takes no serialization scenario and the base class gets only the
 * error feedback and the exchange. The ident manager and compile unit are checked for null, kept,
 * and passed unchanged to every new net.
 */
using System;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Feedback.Interface;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Legacy.Decorator.Base.V12;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Legacy.Decorator.Base.V12.Impl;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Legacy.ExchangeInterface.V12;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.MoveTempValuesFromPartToIInstruction.V12.Impl;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Workflow;
using Siemens.Welrator.PlcLanguages.BlockLogic;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.MoveTempValuesFromPartToIInstruction.V12
{
    internal class FLDMoveTempValuesFromPartToIInstrV12
        : FLDBaseV12
    {
        private IIdentManager m_IdentManager;
        private ICompileUnit m_CompileUnit;

        public FLDMoveTempValuesFromPartToIInstrV12(
            IErrorFeedback errorFeedback,
            Legacy.ExchangeInterface.V12.IExchangeFLDContentV12 fldExchangeToDecorate,
            IIdentManager identManager,
            ICompileUnit compileUnit
            )
            : base(
                  errorFeedback,
                  fldExchangeToDecorate)
        {
            // A null ident manager or compile unit is rejected here rather than later, when the
            // first net is built or updated.
            if (identManager == null)
            {
                throw new ArgumentNullException(nameof(identManager));
            }
            if (compileUnit == null)
            {
                throw new ArgumentNullException(nameof(compileUnit));
            }
            m_IdentManager = identManager;
            m_CompileUnit = compileUnit;
        }

        /// <summary>
        /// Every call returns a new net with a new factory, so the only state nets share is the
        /// ident manager, the compile unit and the error feedback.
        /// </summary>
        protected override NetBaseV12 GetNewBaseNet()
        {
            return new NetMoveTempValuesFromPartToIInstrV12(
                createExchangeToDecorateForFLD: () =>
                {
                    // Not called here: the net exchange is added to the decorated FLD content only
                    // when the net invokes this delegate.
                    return this.FldExchangeToDecorate.AddNet();
                },
                factory: new FactoryMoveTempValuesFromPartToIInstrV12(),
                identManager: m_IdentManager,
                compileUnit: m_CompileUnit,
                errorFeedback: this.ErrorFeedback);
        }
    }
}
