/*
 * Describes a cross-reference symbol by integer id and three related sets: symbols it uses as
 * dependency, symbols it uses as index, and symbols that use it. Each symbol also supplies a
 * propagation transformation strategy.
 */
using System.Collections.Generic;
using Siemens.Welrator.Lang.SplContracts.DOLInternal.Attributes;

namespace Siemens.Welrator.Lang.CrossReference.DOLInternal.XRefLocationManager
{
    [SplContract(ContractFile = "src\\SPL\\BASE\\PLInternal\\CrossReference\\DOLInternal\\XRefLocationManager\\Contracts\\Contracts_IXRefSymbol.xml")]
    public interface IXRefSymbol
    {
        int Id { get; }
        IEnumerable<IXRefSymbol> UsesAsDependency { get; }
        IEnumerable<IXRefSymbol> UsesAsIndex { get; }
        IEnumerable<IXRefSymbol> UsedBy { get; }
        IXRefPropagationTransformationStrategy GetXRefPropagationTransformationStrategy();
    }
}
