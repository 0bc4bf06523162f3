/*
 * Decorator over the V14 FLD exchange whose nets copy template values from the instruction an
 * instruction part refers to onto that part. It holds the ident manager, compile unit and operand
 * type converter and checks them once. It hands all three to every net that GetNewBaseNet creates,
 * together with a fresh FactoryCopyTempValuesFromIInstToPartV14, so instruction parts are built
 * with the matching decorator.
 */
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.CopyTempValuesFromIInstructionToPart.V14;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.CopyTempValuesFromIInstructionToPart.V14.Impl;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Decorator.Base.V14;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Decorator.Base.V14.Impl;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.ExchangeInterface.V14;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Feedback.Interface;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Workflow;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.BlockLogic.Compiler;
using System;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.CopyTempValuesFromIInstructionToPart.V14
{
    internal class FLDCopyTempValuesFromIInstToPartV14 : FLDBaseV14
    {
        private IIdentManager m_IdentManager;
        /// <summary>
        /// Forwarded unchanged to each net, which passes it on to the copy algorithm.
        /// </summary>
        private ICompileUnit m_CompileUnit;
        /// <summary>
        /// Forwarded to each net, which uses it to turn template type strings into operand types.
        /// </summary>
        private IOperandTypeStringConverter m_OperandTypeStringConverter;

        #region construction
        public FLDCopyTempValuesFromIInstToPartV14(IErrorFeedback errorFeedback
                                                 , IExchangeFLDContentV14 fldExchangeToDecorate
                                                 , IIdentManager identManager
                                                 , ICompileUnit compileUnit
                                                 , IOperandTypeStringConverter operandTypeStringConverter
                                                  )
            : base(errorFeedback, fldExchangeToDecorate)
        {
            // Null checks at construction let GetNewBaseNet pass the fields on without checking
            // again.
            if (identManager == null) { throw new ArgumentNullException("identManager"); }
            if (compileUnit == null) { throw new ArgumentNullException("compileUnit"); }
            if (operandTypeStringConverter == null) { throw new ArgumentNullException("operandTypeStringConverter"); }

            m_IdentManager = identManager;
            m_CompileUnit = compileUnit;
            m_OperandTypeStringConverter = operandTypeStringConverter;
        }
        #endregion

        #region overrides
        /// <summary>
        /// Wraps AddNet in a delegate so the decorated exchange creates its net only when the new
        /// net calls the delegate.
        /// </summary>
        protected override NetBaseV14 GetNewBaseNet()
        {
            return new NetCopyTempValuesFromIInstToPartV14(
                    createExchangeToDecorateForFLD: () => { return FldExchangeToDecorate.AddNet(); }
                  , factory: new FactoryCopyTempValuesFromIInstToPartV14()
                  , identManager: m_IdentManager
                  , compileUnit: m_CompileUnit
                  , errorFeedback: ErrorFeedback
                  , operandTypeStringConverter: m_OperandTypeStringConverter
                    );
        }
        #endregion
    }
}
