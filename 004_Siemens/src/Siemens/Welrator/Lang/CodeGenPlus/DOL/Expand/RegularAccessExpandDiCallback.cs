/*
 * Supplies debug-info statements during plus expansion, and only for index operations. OnIndex
 * reads a debug operand for the result and attaches it to the first language element, tagged with
 * the source operand's reference id. Access, copy-in and copy-out produce no statements.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Welrator.Lang.FLDiagram.DebugInfo;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.BlockLogic.DebugInfo.Plus;

namespace Siemens.Welrator.Lang.CodeGenPlus.DOL.Expand
{
    internal class RegularAccessExpandDiCallback : IPlusExpandCallback
    {
        private readonly IDebugOperandReader m_DebugOperandReader;

        private readonly IEnumerable<LanguageElement> m_LanguageElements;

        public RegularAccessExpandDiCallback(
            IDebugOperandReader debugOperandReader,
            IEnumerable<LanguageElement> languageElements)
        {
            // Both dependencies are checked up front, so OnIndex uses them without further null
            // checks.
            if (languageElements == null)
            {
                throw new ArgumentNullException("languageElements");
            }

            if (debugOperandReader == null)
            {
                throw new ArgumentNullException("debugOperandReader");
            }

            m_DebugOperandReader = debugOperandReader;
            m_LanguageElements = languageElements;
        }

        public IEnumerable<IPlusStatement> OnIndex(
            IOperand resultOperand,
            IOperand srcOperand,
            IOperand outerOperand)
        {
            // Only the first element receives the debug operand, and with no elements nothing is
            // emitted.
            var languageElement = m_LanguageElements.FirstOrDefault();
            if (languageElement == null)
            {
                return Enumerable.Empty<IPlusStatement>();
            }

            // The read uses the result operand but the source operand's type class. A null result
            // means nothing is emitted.
            var readDebugOperand =
                m_DebugOperandReader.ReadOperand(resultOperand, srcOperand.Type.TypeClass);
            if (readDebugOperand == null)
            {
                return Enumerable.Empty<IPlusStatement>();
            }

            // The label embeds the source RefId, e.g. RefId 7 gives Index(RefId(7)).
            readDebugOperand.Value.Attach(
                languageElement.CompileUnitId,
                languageElement.ElementId,
                String.Format("Index(RefId({0}))", srcOperand.RefId),
                srcOperand.Type.TypeClass);
            return readDebugOperand.PlusStatements;
        }

        public IEnumerable<IPlusStatement> OnAccess(IOperand resultOperand, IOperand srcOperand)
        {
            return Enumerable.Empty<IPlusStatement>();
        }

        public IEnumerable<IPlusStatement> OnCopyIn(IOperand resultOperand, IPlusExpandOperandType type)
        {
            return Enumerable.Empty<IPlusStatement>();
        }

        public IEnumerable<IPlusStatement> OnCopyOut(IOperand resultOperand, IPlusExpandOperandType type)
        {
            return Enumerable.Empty<IPlusStatement>();
        }
    }
}
