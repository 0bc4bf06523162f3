/*
 * Runs the template-value move for one V12 net before the base class updates its data. UpdateData
 * registers with the ident manager in write mode, creates one move algorithm for the net, and for
 * each instruction part of the expected decorator type passes that part's template values,
 * instruction reference id and UId to the algorithm, then purges the values from the part. Results
 * are combined with a non-short-circuit AND, so a failure on one part does not stop later parts or
 * the base update.
 */
using System;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Feedback.Interface;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Legacy.Decorator.Base.V12;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Legacy.Decorator.Base.V12.Impl;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Legacy.ExchangeInterface.V12;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.MoveTempValuesFromPartToIInstruction.Algorithm;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Workflow;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Workflow;
using Siemens.Welrator.PlcLanguages.BlockLogic;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.MoveTempValuesFromPartToIInstruction.V12.Impl
{
    internal class NetMoveTempValuesFromPartToIInstrV12
       : NetBaseV12
    {
        /// <summary>
        /// Supplied by the owning FLD decorator and the same instance for all its nets; both are
        /// required, and null throws in the constructor.
        /// </summary>
        private IIdentManager m_IdentManager;
        private ICompileUnit m_CompileUnit;

        public NetMoveTempValuesFromPartToIInstrV12(
            Func<IExchangeNetV12> createExchangeToDecorateForFLD,
            FactoryV12 factory,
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
        /// Exposes the injected ident manager; UpdateData goes through this property for
        /// registration and for the algorithm.
        /// </summary>
        public IIdentManager IdentManager
        {
            get
            {
                return m_IdentManager;
            }
        }

        /// <summary>
        /// Returns true only if every Move call and the base update all return true. Example: moves
        /// returning true, false, true followed by a successful base update give false, and all
        /// three parts are still moved and purged.
        /// </summary>
        protected override bool UpdateData()
        {
            bool success = true;

            // The registration object is disposed when the block ends, so all moves run while
            // write mode is held, and base.UpdateData runs after it is released.
            using (this.IdentManager.Register(IdentManagerRegisterMode.Write))
            {
                var alg = new NetMoveTempValuesFromPartToIInstrAlgo(this.IdentManager, this.ErrorFeedback, m_CompileUnit);

                foreach (var part in this.Parts)
                {
                    // Other parts, and instruction parts not built by this net's factory, are left
                    // untouched.
                    if (part is InstrPartMoveTempValuesFromPartToIInstrV12)
                    {
                        var iInstrConfigPart = (InstrPartMoveTempValuesFromPartToIInstrV12)part;

                        // GetTemplateValues is evaluated before Move is called, so the algorithm
                        // receives values read before the purge; the compiler type is passed as a
                        // fixed string.
                        success &= alg.Move(
                           templateValues: iInstrConfigPart.GetTemplateValues(),
                           instructionRefId: iInstrConfigPart.InstructionRefId,
                           instructionPartUId: iInstrConfigPart.UId, 
                           typeOfCompiler: "Siemens.Simatic.IECPL");
                        // Purges whether or not Move succeeded, so a failed move still leaves the
                        // part without its template values.
                        iInstrConfigPart.PurgeTemplateValues();
                    }
                }
            }

            // Runs after all parts are processed and even when a move failed; &= keeps any earlier
            // false.
            success &= base.UpdateData();

            return success;
        }
    }
}
