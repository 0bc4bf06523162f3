using Siemens.Welrator.PlcLanguages.Public.BlockInterface;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Tools;

namespace Siemens.Welrator.Lang.IdentManager.DOLInternal.Ident
{
    /// <summary>
    /// Constant declared in a block interface, backed by an IMember.
    /// </summary>
    public interface ILocalConstant : IConstantInternal
    {
        /// <summary>
        /// Returns the IMember instance for the constant represented by this ident.
        /// </summary>
        /// <returns>The corresponding IMember instance</returns>
        [ReaderMode_NoAllowed()]
        IMember GetMember();
    }
}
