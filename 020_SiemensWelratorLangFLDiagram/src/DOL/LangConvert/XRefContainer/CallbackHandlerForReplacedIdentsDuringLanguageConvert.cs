/*
 * Keeps one reference and, when told that an ident object was replaced, moves that reference's
 * operand to the replacement; XRefFLD wraps the callback in a delegate for the cross-reference
 * container.
 */
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.PlcLanguages.BlockLogic;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.LangConvert.XRefContainer
{
    internal class CallbackHandlerForReplacedIdentsDuringLanguageConvert
    {
        private IReference m_AwlReference;

        public CallbackHandlerForReplacedIdentsDuringLanguageConvert(IReference awlReference)
        {
            if (awlReference == null)
                throw new System.ArgumentNullException("awlReference");

            m_AwlReference = awlReference;
        }

        public void CallbackForReplacedTempIdents(IIdent oldIdent, IIdent newIdent)
        {
            // The object casts force a reference-identity check, so an equal but distinct ident
            // leaves the operand unchanged, and a null replacement is ignored.
            if (m_AwlReference != null && (object)m_AwlReference.Operand == (object)oldIdent && newIdent != null)
            {
                m_AwlReference.Operand = newIdent;
            }
        }
    }
}
