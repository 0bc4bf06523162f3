/*
 * Wraps a V14 FLD content exchange so that each net it produces is a V14 net decorator that moves
 * instruction-part template values. Like the V12 variant, its constructor takes no serialization
 * scenario. The ident manager and compile unit are validated, stored once, and passed with the
 * error feedback and a new V14 factory to every net created by GetNewBaseNet.
 */
using System;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Decorator.Base.V14;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Decorator.Base.V14.Impl;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.ExchangeInterface.V14;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Feedback.Interface;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.MoveTempValuesFromPartToIInstruction.V14.Impl;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Workflow;
using Siemens.Welrator.PlcLanguages.BlockLogic;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.MoveTempValuesFromPartToIInstruction.V14
{
    internal class FLDMoveTempValuesFromPartToIInstrV14
        : FLDBaseV14
    {
        private IIdentManager m_IdentManager;
        private ICompileUnit m_CompileUnit;

        public FLDMoveTempValuesFromPartToIInstrV14(
            IErrorFeedback errorFeedback,
            ExchangeInterface.V14.IExchangeFLDContentV14 fldExchangeToDecorate,
            IIdentManager identManager,
            ICompileUnit compileUnit
            )
            : base(
                  errorFeedback,
                  fldExchangeToDecorate)
        {
            // Null is rejected here, after the base constructor has run with the error feedback
            // and the exchange.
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
        /// Each net gets its own new factory instance, while the ident manager, compile unit and
        /// error feedback are shared across all nets.
        /// </summary>
        protected override Decorator.Base.V14.Impl.NetBaseV14 GetNewBaseNet()
        {
            return new NetMoveTempValuesFromPartToIInstrV14(
                createExchangeToDecorateForFLD: () =>
                {
                    // Lazy: the decorated exchange adds a net only when this delegate is invoked
                    // by the new net.
                    return this.FldExchangeToDecorate.AddNet();
                },
                factory: new FactoryMoveTempValuesFromPartToIInstrV14(),
                identManager: m_IdentManager,
                compileUnit: m_CompileUnit,
                errorFeedback: this.ErrorFeedback);
        }
    }
}
