/*
 * Base for operand idents that reports the operand's AbsDispString as Info and keeps the ident
 * typed as IOperand for that purpose.
 */
namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame.Controls.TagComments
{
    internal abstract class OperandInfo : TagInfoBase
    {
        private readonly global::Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.IOperand m_Operand;

        public override string Info => m_Operand.AbsDispString;

        protected OperandInfo(global::Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.IOperand ident)
            : base(ident)
        {
            if (ident == null)
            {
                throw new global::System.ArgumentNullException("ident");
            }
            m_Operand = ident;
        }
    }
}
