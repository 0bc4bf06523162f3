/*
 * Gets idents by refId, clones an ident while keeping its static type, and releases idents by
 * refId.
 */
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;

namespace Siemens.Welrator.Lang.VatService.Businesslogic.IdentAccess
{
    internal interface IIdentCloneLab
    {
        IIdent Get(int refId);
        T Clone<T>(T ident) where T : IIdent;
        void Release(int refId);
    }
}
