/*
 * Adds bulk queries, persistent queries, net-id and uid filtered queries, dependency handling, a
 * reset and a location comparison to ident-keyed cross-reference access; it does not inherit
 * IIdentCompatibleXRefLocationManager.
 */
using System.Collections.Generic;
using Siemens.Welrator.Lang.CrossReference.DOLExternal;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;

namespace Siemens.Welrator.Lang.CrossReference.DOLInternal.XRefLocationManager.CompatibilityApi
{
    public interface IIdentCompatibleXRefLocationManagerInternal
    {
        IEnumerable<KeyValuePair<IIdent, IEnumerable<CrossRefLocation>>> GetAllXRefLocations();
        IEnumerable<KeyValuePair<IIdent, IEnumerable<CrossRefLocation>>> GetPersistentXRefLocations();
        IEnumerable<CrossRefLocation> GetPersistentLocations(IIdent ident);
        /// <summary>
        /// The persistent query filters by net id and uid together, while the non-persistent
        /// queries take either net id alone or net id with uid.
        /// </summary>
        IEnumerable<CrossRefLocation> GetPersistentLocationsWithNetIdUid(IIdent ident, int netId, int uid);
        IIdentCompatibleXRefOperationResult HandleDependencyChanged(IIdent ident, IIdent newDependency);
        IIdentCompatibleXRefOperationResult HandleDependencyDeleted(IIdent ident, IIdent dependency);
        IEnumerable<CrossRefLocation> GetLocationsWithNetId(IIdent ident, int netId);
        IEnumerable<CrossRefLocation> GetLocationsWithNetIdUid(IIdent ident, int netId, int uId);
        void Reset();
        bool CompareXRefLocations(CrossRefLocation left, CrossRefLocation right);
    }
}
