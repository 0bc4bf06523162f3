/*
 * Exposes persistent cross-reference locations as an enumerable of CrossRefLocation.
 */
using System.Collections.Generic;
using Siemens.Welrator.Lang.CrossReference.DOLExternal;

namespace Siemens.Welrator.Lang.CrossReference.DOLInternal.XRefLocationManager.CompatibilityApi
{
    public interface IIdentPersistentXRefInfo
    {
        IEnumerable<CrossRefLocation> PersistentLocations { get; }
    }
}
