/*
 * Declares expanded regeneration from a byte buffer, kept separate so that IAwlRegenerator can
 * inherit it.
 */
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
    public interface IAwlRegeneratorInternal
    {
        /// <summary>
        /// C# must assign the out array on every return, so the bool result, not the array, tells
        /// whether a result was produced.
        /// </summary>
        bool RegenerateExpanded(
            byte[] buf,
            out IExpandedStatement[] statements);
    }
}
