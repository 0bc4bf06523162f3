/*
 * Wraps a current-format FLD content exchange so that every net it creates is a net decorator that
 * moves each instruction part's template values to a move algorithm and then clears them from the
 * part. The constructor checks and keeps the ident manager and compile unit. GetNewBaseNet passes
 * them, the error feedback and a new factory to each net it builds. The serialization scenario
 * goes only to the base class, and the nets never receive it.
 */
using System;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Decorator.Base.Current;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Decorator.Base.Current.Impl;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.ExchangeInterface.Current;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Feedback.Interface;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.FLDNetSerialization.Interface;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.MoveTempValuesFromPartToIInstruction.Current.Impl;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Workflow;
using Siemens.Welrator.PlcLanguages.BlockLogic;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.MoveTempValuesFromPartToIInstruction.Current
{
    internal class FLDMoveTempValuesFromPartToIInstrCurrent
        : FLDBaseCurrent
    {
        /// <summary>
        /// Shared by every net this object creates; set once in the constructor and never replaced.
        /// </summary>
        private IIdentManager m_IdentManager;
        private ICompileUnit m_CompileUnit;

        public FLDMoveTempValuesFromPartToIInstrCurrent(
            IErrorFeedback errorFeedback,
            ExchangeInterface.Current.IExchangeFLDContentCurrent fldExchangeToDecorate,
            IIdentManager identManager,
            ICompileUnit compileUnit,
            SerializationSzenario szenario
            )
            : base(
                  errorFeedback,
                  fldExchangeToDecorate,
                  szenario)
        {
            // These checks run after the base constructor has finished, so any argument validation
            // in the base happens first.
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
        /// Each call builds a separate net with its own new factory, while the ident manager,
        /// compile unit and error feedback are the same instances for all nets.
        /// </summary>
        protected override NetBaseCurrent GetNewBaseNet()
        {
            return new NetMoveTempValuesFromPartToIInstrCurrent(
                createExchangeToDecorateForFLD: () =>
                {
                    // Deferred: AddNet on the decorated exchange runs only when this delegate is
                    // invoked, not when GetNewBaseNet builds the net.
                    return this.FldExchangeToDecorate.AddNet();
                },
                factory: new FactoryMoveTempValuesFromPartToIInstrCurrent(),
                identManager: m_IdentManager,
                compileUnit: m_CompileUnit,
                errorFeedback: this.ErrorFeedback);
        }
    }
}
