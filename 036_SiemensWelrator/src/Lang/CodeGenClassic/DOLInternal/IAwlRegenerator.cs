/*
 * Declares the AWL regenerator, which joins the IDlc base with IAwlRegeneratorInternal, so one
 * object offers both plain and expanded regeneration from a byte buffer.
 */
using Siemens.Automation.Basics;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Workflow;
using Siemens.Welrator.PlcLanguages.BlockLogic;

namespace Siemens.Welrator.Lang.CodeGenClassic.DOLInternal
{
    /************************************************************************/
    /*																		*/
    /* Regenerator for CodeGenClassic											*/
    /* ============================                                         */
    /* For AWL                              							    */
    /*                                                                      */
    /************************************************************************/
    public interface IAwlRegenerator : IDlc, IAwlRegeneratorInternal
    {
        /// <summary>
        /// Besides the buffer, it takes the ident manager, an online compile unit and a statement
        /// compiler; the bool result is the only success signal.
        /// </summary>
        bool Regenerate(IIdentManager identManager,
                        IOnlineCompileUnit compileUnit,
                        IAwlStatementCompiler statementCompiler,
                        byte[] buf);
        
        
    }
}
