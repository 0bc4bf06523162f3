/*
 * Extends IXRefLocationManager with bulk and persistent queries, symbol removal, dependency
 * handling, net-id and uid filtered queries, and a reset. Like its base, it carries an SplContract
 * that points to its own contract file.
 */
using System.Collections.Generic;
using Siemens.Welrator.Lang.SplContracts.DOLInternal.Attributes;
namespace Siemens.Welrator.Lang.CrossReference.DOLInternal.XRefLocationManager
{
    [SplContract(ContractFile = "src\\SPL\\BASE\\PLInternal\\CrossReference\\DOLInternal\\XRefLocationManager\\Contracts\\Contract_IXRefLocationManagerInternal.xml")]
    public interface IXRefLocationManagerInternal : IXRefLocationManager
    {
        IEnumerable<KeyValuePair<IXRefSymbol, IEnumerable<XRefLocation>>> GetAllXRefLocations();
        IEnumerable<KeyValuePair<IXRefSymbol, IEnumerable<XRefLocation>>> GetPersistentXRefLocations();
        IXRefOperationResult RemoveXRefSymbol(IXRefSymbol xRefSymbol);
        IEnumerable<XRefLocation> GetPersistentLocations(IXRefSymbol xRefSymbol);
        IEnumerable<XRefLocation> GetPersistentLocationsWithNetIdUid(IXRefSymbol xRefSymbol, int netId, int uid);
        IXRefOperationResult HandleDependencyChanged(IXRefSymbol symbol, IXRefSymbol newDependency);
        /// <summary>
        /// Deletion takes a super symbol and an obsolete symbol, whereas the change handler takes a
        /// symbol and its new dependency.
        /// </summary>
        IXRefOperationResult HandleDependencyDeleted(IXRefSymbol superSymbol, IXRefSymbol obsoleteSymbol);
        IEnumerable<XRefLocation> GetLocationsWithNetIdUid(IXRefSymbol xRefSymbol, int netId, int uid);
        IEnumerable<XRefLocation> GetLocationsWithNetId(IXRefSymbol xRefSymbol, int netId);
        void Reset();
    }
}
