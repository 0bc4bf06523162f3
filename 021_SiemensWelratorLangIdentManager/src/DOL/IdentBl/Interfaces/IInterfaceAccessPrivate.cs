using System.Collections.Generic;
using Siemens.Welrator.Lang.CrossReference.DOLExternal;

namespace Siemens.Welrator.Lang.IdentManager.DOL.IdentBl.Interfaces
{
    /// <summary>
    /// The ident manager's own view of an access to a block interface member: its cross-reference
    /// locations, and the symbol-info-path counter each location contributes to.
    /// </summary>
    internal interface IInterfaceAccessPrivate
    {
        IEnumerable<CrossRefLocation> Locations { get; }

        void CheckForSymbolInfoPathCrossRefAndUpdateCounter(CrossRefLocation? oldCrossRef, CrossRefLocation? newCrossRef);
    }
}
