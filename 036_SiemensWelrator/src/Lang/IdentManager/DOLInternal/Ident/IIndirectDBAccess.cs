using Siemens.Welrator.PlcLanguages.PLInterface.PLDebug;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Tools;

namespace Siemens.Welrator.Lang.IdentManager.DOLInternal.Ident
{
    public interface IIndirectDBAccess : ISimaticStorageExtended
    {
        /// <summary>
        /// Getter for the IInterfaceAccess, which presents the LStack force assignment
        /// </summary>
        /// <returns>the IInterfaceAccess, which presents the LStack force assignment, or <value>null</value> if this IIndirectDBAccess addresses a temporary in the lexical scope or the absolute address explicitly</returns>
        [ReaderMode_CallAllowed()]
        IIdent GetInterfaceAccessIdent();
    }
}
