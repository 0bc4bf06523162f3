using Siemens.Automation.Basics;
using Siemens.Automation.Basics.Collections.Generic;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;

namespace Siemens.Welrator.Lang.FLDiagram.DebugInfo
{
    /// <summary>
    /// The debug block ident cache, as its users call it.
    /// </summary>
    public interface IDebugBlockIdentCache
    {
        IIdent GetIdentFromRefId(int refId);

        int GetRefIdForIdent(IIdent ident);

        string IdentXml { get; set; }

        void Reset();
    }
}
