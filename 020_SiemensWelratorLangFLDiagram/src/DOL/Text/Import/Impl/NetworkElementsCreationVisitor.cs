/*
 * Dispatches each kind of parsed network element to the matching creator from the context. Each
 * call passes the element's UId and the compile unit fixed at construction. Parts, call parts and
 * instruction parts also receive the multilingual texts, while labels and operand references do
 * not.
 */
using Siemens.Welrator.Lang.FLD.Text.DOLInternal.Parser;
using Siemens.Welrator.Lang.FLDiagram.DOL.Text.Import.Interface;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.Lang.FLD.Text.DOLInternal.Parser.DomainObjects;
using Siemens.Welrator.Lang.DBE;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.ExchangeInterface.Current;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.Text.Import.Impl
{
    internal class NetworkElementsCreationVisitor : INetworkElementVisitor
    {
        /// <summary>
        /// Creators are fetched from this context on each visit rather than kept in the visitor.
        /// </summary>
        private readonly INetworkElementsCreatorContext m_NetworkElementsCreatorContext;
        private readonly ICompileUnit m_CompileUnit;
        private readonly MultiLingualTexts m_MultiLingualTexts;

        public NetworkElementsCreationVisitor(
            INetworkElementsCreatorContext networkElementsCreatorContext,
            ICompileUnit compileUnit,
            MultiLingualTexts multiLingualTexts)
        {
            m_NetworkElementsCreatorContext = networkElementsCreatorContext;
            m_CompileUnit = compileUnit;
            m_MultiLingualTexts = multiLingualTexts;
        }

        public void VisitLabel(ILabel label, int uId)
        {
            m_NetworkElementsCreatorContext.LabelsCreator.CreateLabel(label, uId, m_CompileUnit);
        }

        public void VisitPart(IPart part, int uId)
        {
            m_NetworkElementsCreatorContext.PartsCreator.CreatePart(part, uId, m_CompileUnit, m_MultiLingualTexts);
        }

        public void VisitCallPart(ICallPart callPart, int uId)
        {
            m_NetworkElementsCreatorContext.CallPartsCreator.CreateCallPart(callPart, uId, m_CompileUnit, m_MultiLingualTexts);
        }

        public void VisitInstructionPart(IInstructionPart instructionPart, int uId)
        {
            m_NetworkElementsCreatorContext.InstructionPartsCreator.CreateInstructionPart(instructionPart, uId, m_CompileUnit, m_MultiLingualTexts);
        }

        public void VisitOperandReference(IOperandReference operandReference, int uId)
        {
            m_NetworkElementsCreatorContext.ReferencesCreator.CreateReference(operandReference, uId, m_CompileUnit);
        }
    }
}
