/*
 * Describes debug information for one block parameter: its number, type class, copy addresses and
 * reference address, as handed out by IStatementDIItem.GetParamDI.
 */
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;

namespace Siemens.Welrator.Lang.CodeGenClassic.DOLInternal
{
    /************************************************************************/
    /*																		*/
    /* Debug Information Item for current block parameter       		    */
    /* =================================================                    */
    /*																		*/
    /************************************************************************/
    public interface IParameterDIItem
    {
        uint ParamNo { get; set; }
        TypeClass Type { get; set; }
        /// <summary>
        /// This is an array, so one parameter can carry several copy-in/copy-out entries.
        /// </summary>
        ICopyInOutAddress[] CopyAddress { get; set; }
        IRefAddress ParamRefAddress { get; set; }
    }
}
