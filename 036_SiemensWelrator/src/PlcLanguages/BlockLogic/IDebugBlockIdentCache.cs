using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;

namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
    /// <summary>
    /// The debug block ident cache of the PLC languages (implemented or extended by IDebugBlockIdentCacheInternal).
    /// </summary>
    public interface IDebugBlockIdentCache
    {
        IIdent GetIdentFromRefId(int refId);

        int GetRefIdForIdent(IIdent ident);

        string IdentXml { get; set; }

        void Reset();

        /// <summary>Starts a use of the cache; the cookie ends it.</summary>
        IDebugBlockIdentCacheCookie Register();
    }
}
