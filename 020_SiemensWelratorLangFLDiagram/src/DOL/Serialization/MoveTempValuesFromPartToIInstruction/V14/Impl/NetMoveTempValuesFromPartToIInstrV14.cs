/*
 * Adds the template-value move to the update of one V14 net, ahead of the base update. Inside a
 * write-mode registration with the ident manager, it builds one move algorithm. Each instruction
 * part of the V14 move decorator type then sends its template values, instruction reference id and
 * UId to the algorithm and has its values purged. Success flags from all moves and from
 * base.UpdateData are ANDed without short-circuiting, so every step runs even after a failure.
 */
using System;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Decorator.Base.V14;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Decorator.Base.V14.Impl;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.ExchangeInterface.V14;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Feedback.Interface;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.MoveTempValuesFromPartToIInstruction.Algorithm;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Workflow;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Workflow;
using Siemens.Welrator.PlcLanguages.BlockLogic;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.MoveTempValuesFromPartToIInstruction.V14.Impl
{
    internal class NetMoveTempValuesFromPartToIInstrV14
       : NetBaseV14
    {
        /// <summary>
        /// Injected by the owning FLD decorator and required; the constructor throws on null.
        /// </summary>
        private IIdentManager m_IdentManager;
        private ICompileUnit m_CompileUnit;

        public NetMoveTempValuesFromPartToIInstrV14(
            Func<IExchangeNetV14> createExchangeToDecorateForFLD,
            FactoryV14 factory,
            IIdentManager identManager,
            ICompileUnit compileUnit,
            IErrorFeedback errorFeedback)
            :base(
                 createExchangeToDecorateForFLD: createExchangeToDecorateForFLD,
                 errorFeedback: errorFeedback,
                 factory: factory)
        {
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
        /// Read-only access to the injected ident manager, used for both the write registration and
        /// the algorithm.
        /// </summary>
        public IIdentManager IdentManager
        {
            get
            {
                return m_IdentManager;
            }
        }

        /// <summary>
        /// True only when every move and the base update succeed. Example: if the second of two
        /// moves returns false, the result is false, but both parts are still purged and the base
        /// update still runs.
        /// </summary>
        protected override bool UpdateData()
        {
            bool success = true;

            // The using block keeps write mode for the whole loop and ends it before
            // base.UpdateData is called.
            using (this.IdentManager.Register(IdentManagerRegisterMode.Write))
            {
                var alg = new NetMoveTempValuesFromPartToIInstrAlgo(this.IdentManager, this.ErrorFeedback, m_CompileUnit);

                foreach (var part in this.Parts)
                {
                    // Parts of any other type keep their data unchanged.
                    if (part is InstrPartMoveTempValuesFromPartToIInstrV14)
                    {
                        var iInstrConfigPart = (InstrPartMoveTempValuesFromPartToIInstrV14)part;

                        // The template values are read before the call, so purging afterwards
                        // cannot affect what Move receives; the compiler type is always this fixed
                        // string.
                        success &= alg.Move(
                           templateValues: iInstrConfigPart.GetTemplateValues(),
                           instructionRefId: iInstrConfigPart.InstructionRefId,
                           instructionPartUId: iInstrConfigPart.UId, 
                           typeOfCompiler: "Siemens.Simatic.IECPL");
                        // Runs after every Move call, whatever its result, so a part never keeps
                        // its template values once processed.
                        iInstrConfigPart.PurgeTemplateValues();
                    }
                }
            }

            // Called outside the registration and after all parts, with any earlier false result
            // kept by &=.
            success &= base.UpdateData();

            return success;
        }
    }
}
