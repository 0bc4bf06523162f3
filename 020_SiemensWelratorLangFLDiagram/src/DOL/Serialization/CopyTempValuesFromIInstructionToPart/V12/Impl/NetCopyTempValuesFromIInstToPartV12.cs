/*
 * V12 net decorator that fills template values for its instruction parts before the base class
 * writes the net. Within one registration scope on the shared ident manager, a single copy
 * algorithm looks up each instruction part's values by InstructionRefId and UId, and the part
 * stores them. Lookup results, part updates and the base write are ANDed together, so every step
 * runs and any failure turns the overall result false.
 */
using System;
using System.Collections.Generic;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Legacy.ExchangeInterface.V12;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Legacy.Decorator.Base.V12;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Legacy.Decorator.Base.V12.Impl;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Feedback.Interface;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Workflow;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.BlockLogic.Compiler;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Workflow;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.CopyTempValuesFromIInstructionToPart.V12.Impl
{
    /// <summary>
    /// FLD decorator. It forwards every call to the exchange format so that
    /// the exchange class does not need to implement a decoration interface.
    /// </summary>
    internal class NetCopyTempValuesFromIInstToPartV12 : NetBaseV12
    {
        private IIdentManager m_IdentManager = null;
        private ICompileUnit m_CompileUnit = null;

        private IOperandTypeStringConverter m_OperandTypeStringConverter = null;

        /// <summary>
        /// Ctor.
        /// </summary>
        public NetCopyTempValuesFromIInstToPartV12(Func<IExchangeNetV12> createExchangeToDecorateForFLD, FactoryV12 factory, IIdentManager identManager, ICompileUnit compileUnit, IErrorFeedback errorFeedback, IOperandTypeStringConverter operandTypeStringConverter)
            : base(createExchangeToDecorateForFLD, errorFeedback, factory)
        {
            // Same null checks as the V12 FLD decorator, so a missing dependency fails here rather
            // than inside UpdateData.
            if (identManager == null)
            {
                throw new ArgumentNullException("identManager");
            }
            if (compileUnit == null)
            {
                throw new ArgumentNullException("compileUnit");
            }
            if (operandTypeStringConverter == null)
            {
                throw new ArgumentNullException("operandTypeStringConverter");
            }
            m_IdentManager = identManager;
            m_CompileUnit = compileUnit;
            m_OperandTypeStringConverter = operandTypeStringConverter;
        }

        public IIdentManager IdentManager => m_IdentManager;
        /// <summary>
        /// Writes the stored data to the exchange
        /// </summary>
        protected override Boolean UpdateData()
        {
            Boolean success = true;
            // The scope returned by Register is disposed when the part loop ends, before
            // base.UpdateData runs.
            using (this.IdentManager.Register(IdentManagerRegisterMode.None))
            {
                // A single algorithm instance is reused for all parts of this net.
                var algo = new Algorithm.NetCopyTempValuesFromIInstToPartAlgo(this.IdentManager, this.ErrorFeedback, m_CompileUnit);
                foreach (PartBaseV12 part in this.Parts)
                {
                    // Matches only parts created through FactoryCopyTempValuesFromIInstToPartV12.
                    // Other elements keep their data as is.
                    if (part is InstrPartCopyTempValuesFromIInstToPartV12)
                    {
                        InstrPartCopyTempValuesFromIInstToPartV12 instrPart = (InstrPartCopyTempValuesFromIInstToPartV12)part;
                        IList<TemplateValue> templateValues;
                        // With the bool &= both calls always run. A failed lookup still leads to
                        // SetTemplateValues, which only clears the lists if the output list is
                        // null.
                        success &= algo.Copy(instrPart.InstructionRefId, instrPart.UId, out templateValues);
                        success &= instrPart.SetTemplateValues(templateValues, m_OperandTypeStringConverter);
                    }
                }
            }
            // The base write happens regardless of earlier failures, so the net is written with
            // whatever values were set.
            success &= base.UpdateData();
            return success;
        }
    }
}
