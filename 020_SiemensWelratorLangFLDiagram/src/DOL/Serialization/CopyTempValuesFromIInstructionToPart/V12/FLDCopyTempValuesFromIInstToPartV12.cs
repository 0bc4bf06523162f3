/*
 * Top-level decorator for the V12 format. It wraps the V12 FLD exchange content and creates one
 * net decorator for each net, and that decorator fills each instruction part's template
 * cardinalities, operations and types. Unlike the current-format decorator, its base takes no
 * serialization scenario. The ident manager, compile unit and operand type converter are checked
 * once and shared by every net it creates.
 */
using System;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Feedback.Interface;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Legacy.ExchangeInterface.V12;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Legacy.Decorator.Base.V12;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Legacy.Decorator.Base.V12.Impl;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.BlockLogic.Compiler;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.CopyTempValuesFromIInstructionToPart.V12.Impl;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Workflow;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.CopyTempValuesFromIInstructionToPart.V12
{
    /// <summary>
    /// FLD decorator. For each net a decorator is created.
    /// The net decorator is responsible for part/wire decorators.
    /// (Copies cardinality and type from the corresponding IInstruction to T_Part)
    /// </summary>
    internal class FLDCopyTempValuesFromIInstToPartV12 : FLDBaseV12
    {
        /// <summary>
        /// Shared by every net, each of which opens its own registration scope on it during
        /// UpdateData.
        /// </summary>
        private IIdentManager m_IdentManager = null;

        private ICompileUnit m_CompileUnit = null;

        private IOperandTypeStringConverter m_OperandTypeStringConverter = null;
        /// <summary>
        /// Ctor.
        /// </summary>
        public FLDCopyTempValuesFromIInstToPartV12(IErrorFeedback errorFeedback, IExchangeFLDContentV12 fldExchangeToDecorate, 
            IIdentManager identManager, ICompileUnit compileUnit, IOperandTypeStringConverter operandTypeStringConverter)
            : base(errorFeedback, fldExchangeToDecorate)
        {
            // Null dependencies fail here at construction instead of during the first net's write.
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
        /// <summary>
        /// Factory function to create net decorator.
        /// </summary>
        /// <returns>Created decorator for serialization net.</returns>
        protected override NetBaseV12 GetNewBaseNet()
        {
            // AddNet on the wrapped V12 exchange is deferred into a lambda for the net decorator.
            // A new V12 factory per net makes its instruction parts
            // InstrPartCopyTempValuesFromIInstToPartV12, which is the type the net looks for.
            return new NetCopyTempValuesFromIInstToPartV12(() => this.FldExchangeToDecorate.AddNet(), new FactoryCopyTempValuesFromIInstToPartV12(),
                m_IdentManager, m_CompileUnit, this.ErrorFeedback, m_OperandTypeStringConverter);
        }
    }
}
