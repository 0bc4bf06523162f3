/*
 * Core cross-reference location contract keyed by IXRefSymbol, which adds, lists and removes
 * locations and reports changes as IXRefOperationResult.
 */
using System.Collections.Generic;
using Siemens.Welrator.Lang.SplContracts.DOLInternal.Attributes;

namespace Siemens.Welrator.Lang.CrossReference.DOLInternal.XRefLocationManager
{
    /// <summary>
    /// The SplContract attribute links this interface to an external contract XML file by its path.
    /// </summary>
    [SplContract(ContractFile = "src\\SPL\\BASE\\PLInternal\\CrossReference\\DOLInternal\\XRefLocationManager\\Contracts\\Contract_IXRefLocationManager.xml")]
    public interface IXRefLocationManager
    {
        IXRefOperationResult AddLocation(IXRefSymbol xRefSymbol, XRefLocation xRefLocation);
        IEnumerable<XRefLocation> GetLocations(IXRefSymbol xRefSymbol);
        IXRefOperationResult RemoveLocation(IXRefSymbol xRefSymbol, XRefLocation xRefLocation);
    }
}
