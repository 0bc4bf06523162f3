/*
 * Password adapter whose verify check receives the whole dialog context instead of only a CPU id.
 * The base receives the context's PlcId and no callback, so only the InputIsFalsified override
 * applies here, and a null callback accepts every value.
 */
using System.Security;
using System.Windows.Forms;
using Siemens.Welrator.Safety.Interface;

namespace Siemens.Welrator.Safety.UI
{
    internal class ProgramPasswordWithContextAdapter : ProgramPasswordAdapter
    {
        private IFailsafePasswordDialogContext m_ProtectionDialogContext;
        private readonly VerifyPasswordWithContextCallback m_VerifyFunction;

        internal ProgramPasswordWithContextAdapter(IFailsafePasswordDialogContext protectionDialogContext, Control control, VerifyPasswordWithContextCallback verifyFunction) : base(protectionDialogContext.PlcId, control)
        {
            m_ProtectionDialogContext = protectionDialogContext;
            m_VerifyFunction = verifyFunction;
        }

        protected override bool InputIsFalsified(object input)
        {
            return m_VerifyFunction != null && !m_VerifyFunction(m_ProtectionDialogContext, input as SecureString);
        }
    }
}
