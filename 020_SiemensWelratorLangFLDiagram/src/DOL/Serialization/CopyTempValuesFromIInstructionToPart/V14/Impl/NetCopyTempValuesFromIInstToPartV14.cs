/*
 * Net decorator that, when updated, copies template values from each instruction part's referenced
 * instruction onto the part. UpdateData registers the ident manager in AlgoData mode and creates
 * one copy algorithm for the whole net. It asks the algorithm for the values of every
 * InstrPartCopyTempValuesFromIInstToPartV14 by instruction ref id and part UId, and writes them
 * with SetTemplateValues. Only then does the base update run.
 */
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.CopyTempValuesFromIInstructionToPart.Algorithm;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Decorator.Base.V14.Impl;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.ExchangeInterface.V14;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Feedback.Interface;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Workflow;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Workflow;
using Siemens.Welrator.Lang.IdentManager.SCAPI.Workflow;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.BlockLogic.Compiler;
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.CopyTempValuesFromIInstructionToPart.V14.Impl
{
    internal class NetCopyTempValuesFromIInstToPartV14 : NetBaseV14
    {
        private IIdentManager m_IdentManager;
        /// <summary>
        /// Passed to the copy algorithm created on each UpdateData call.
        /// </summary>
        private ICompileUnit m_CompileUnit;
        /// <summary>
        /// Handed to SetTemplateValues to turn type strings into operand types.
        /// </summary>
        private IOperandTypeStringConverter m_OperandTypeStringConverter;

        #region construction
        public NetCopyTempValuesFromIInstToPartV14(Func<IExchangeNetV14> createExchangeToDecorateForFLD
                                                 , FactoryV14 factory
                                                 , IIdentManager identManager
                                                 , ICompileUnit compileUnit
                                                 , IErrorFeedback errorFeedback
                                                 , IOperandTypeStringConverter operandTypeStringConverter
                                                 )
            : base(createExchangeToDecorateForFLD, errorFeedback, factory)
        {
            if (identManager == null) { throw new ArgumentNullException("identManager"); }
            if (compileUnit == null) { throw new ArgumentNullException("compileUnit"); }
            if (operandTypeStringConverter == null) { throw new ArgumentNullException("operandTypeStringConverter"); }

            m_IdentManager = identManager;
            m_CompileUnit = compileUnit;
            m_OperandTypeStringConverter = operandTypeStringConverter;
        }
        #endregion construction

        #region properties
        /// <summary>
        /// Read by UpdateData both for the registration and for the algorithm, so they work against
        /// the same instance.
        /// </summary>
        public IIdentManager IdentManager
        {
            get { return m_IdentManager; }
        }
        #endregion properties

        #region overrides
        protected override bool UpdateData()
        {
            bool success = true;

            // The registration ends before base.UpdateData runs, so only the copy step happens
            // inside it.
            using (IdentManager.Register(IdentManagerRegisterMode.AlgoData))
            {
                NetCopyTempValuesFromIInstToPartAlgo alg = new NetCopyTempValuesFromIInstToPartAlgo(
                                                         identManager: IdentManager
                                                       , errorFeedback: ErrorFeedback
                                                       , compileUnit: m_CompileUnit);

                // Only the specialised instruction part can receive template values, so parts of
                // other types are skipped.
                foreach (PartBaseV14 part in Parts)
                {
                    if (part is InstrPartCopyTempValuesFromIInstToPartV14)
                    {
                        InstrPartCopyTempValuesFromIInstToPartV14 instrPart = (InstrPartCopyTempValuesFromIInstToPartV14)part;

                        // get template values which need to be copied from instr part to decorated part
                        IList<TemplateValue> templateValues;
                        // &= keeps the loop going after a failure, so every instruction part is
                        // processed. The values from Copy are written even when Copy returned
                        // false, and a null list clears the part's template values.
                        success &= alg.Copy(instrPart.InstructionRefId, instrPart.UId, out templateValues);

                        // set template values that need to be copied
                        success &= instrPart.SetTemplateValues(templateValues, m_OperandTypeStringConverter);
                    }
                }
            }

            // The base update runs even when copying failed, and its result is combined with the
            // copy results.
            success &= base.UpdateData();

            return success;
        }
        #endregion overrides
    }
}
