/*
 * Builds the top-level serialization decorator that wraps an FLD exchange content and creates one
 * net decorator for each net. Each net decorator fills its instruction parts' template
 * cardinalities, operations and types from values looked up by instruction ident. The ident
 * manager, compile unit and operand type converter are checked once here. The same three instances
 * are then handed to every net that GetNewBaseNet creates.
 */
using System;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Feedback.Interface;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.ExchangeInterface.Current;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Decorator.Base.Current;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Decorator.Base.Current.Impl;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.BlockLogic.Compiler;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.CopyTempValuesFromIInstructionToPart.Current.Impl;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Workflow;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.FLDNetSerialization.Interface;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.CopyTempValuesFromIInstructionToPart.Current
{
    /// <summary>
    /// FLD decorator. For each net a decorator is created.
    /// The net decorator is responsible for part/wire decorators.
    /// (Copies cardinality and type from the corresponding IInstruction to T_Part)
    /// </summary>
    internal class FLDCopyTempValuesFromIInstToPartCurrent : FLDBaseCurrent
    {
        /// <summary>
        /// Handed unchanged to each net decorator, which opens a registration scope on it while
        /// copying template values.
        /// </summary>
        private IIdentManager m_IdentManager = null;

        private ICompileUnit m_CompileUnit = null;

        private IOperandTypeStringConverter m_OperandTypeStringConverter = null;

        /// <summary>
        /// Ctor.
        /// </summary>
        public FLDCopyTempValuesFromIInstToPartCurrent(IErrorFeedback errorFeedback, IExchangeFLDContentCurrent fldExchangeToDecorate,
            IIdentManager identManager, ICompileUnit compileUnit,
            IOperandTypeStringConverter operandTypeStringConverter, SerializationSzenario szenario)
            : base(errorFeedback, fldExchangeToDecorate, szenario)
        {
            // All three dependencies are rejected up front, so a null fails at construction
            // instead of when the first net is written.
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
        /// <returns>Created decorator serialization net.</returns>
        protected override NetBaseCurrent GetNewBaseNet()
        {
            // The lambda defers AddNet on the wrapped exchange to the net decorator. Each net gets
            // a fresh factory, so its instruction parts are created as
            // InstrPartCopyTempValuesFromIInstToPartCurrent and can take template values.
            return new NetCopyTempValuesFromIInstToPartCurrent(() => this.FldExchangeToDecorate.AddNet(), new FactoryCopyTempValuesFromIInstToPartCurrent(),
                m_IdentManager, m_CompileUnit, this.ErrorFeedback, m_OperandTypeStringConverter);
        }
    }
}
