using Siemens.Automation.Basics;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Workflow;
using Siemens.Welrator.PlcLanguages.BlockLogic;

namespace Siemens.Welrator.Lang.CodeGenClassic.DOLInternal
{
    /************************************************************************/
    /*																		*/
    /* CLASSIC implementation of MC7 generator              			    */
    /* =======================================                              */
    /* Constructing MC7 from expanded statements				            */
    /*                                                                      */
    /************************************************************************/
    public interface IMC7Generator : IDlc
    {
        /// <summary>
        /// Map all statements to Mnemonic 1:1 or expand to classic statements
        /// Allocate symbolic information if activated
        /// </summary>
        bool ExpandAWL2MC7(IIdentManager identManager,
            ICompileUnit compileUnit,
            IBaseStatement[] statements,
            out IStatementDIItem[] debugInfos,
            out byte[] buf,
            ref uint maxLStack);

        /// <summary>
        /// The per-statement counterpart of ExpandAWL2MC7. It produces the code bytes for one
        /// expanded statement, and buf is only meaningful when the result is true.
        /// </summary>
        bool GetMC7ForExpanded(
            IExpandedStatement expandedStatement,
            out byte[] buf);
    }
}
