using Siemens.Welrator.Lang.IdentManager.DOLExternal.Factory;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Tools;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;

namespace Siemens.Welrator.Lang.IdentManager.DOLInternal.Ident
{
    /// <summary>
    /// Internal simple access that lets the type of a temporary ident be set.
    /// </summary>
    public interface ISimpleAccessInternal : ISimpleAccess
    {
        /// <summary>
        /// This method is only to be used by temporary identifiers for which an IOperand has no meaning.
        /// (e.g. serialox)
        /// </summary>
        [ReaderMode_NoAllowed()]
        void SetOperandTypeOfTempIdent(ISplSwType newType);
    }
}
