using Siemens.Welrator.PlcLanguages.PLInterface;
using Siemens.Welrator.Lang.Model.Idents;

namespace Siemens.Welrator.Lang.IdentManager.DOLInternal.Ident
{
    /// <summary>
    /// Internal parameter info carrying payload arrays of bool, int and string values.
    /// </summary>
    public interface ILibraryParameterInfoInternal : ILibraryParameterInfo
    {
        /// <summary>
        /// Access to "PayLoad" technological function block instructions
        /// </summary>
        ArrayOfPayLoadBool PayLoadBools { get; }
        /// <summary>
        /// Access to "PayLoad" technological function block instructions
        /// </summary>
        ArrayOfPayLoadInt PayLoadInts { get; }
        /// <summary>
        /// Access to "PayLoad" technological function block instructions
        /// </summary>
        ArrayOfPayLoadString PayLoadStrings { get; }
    }
}
