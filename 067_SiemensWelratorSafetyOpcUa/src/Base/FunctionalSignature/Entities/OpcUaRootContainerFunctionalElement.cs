/*
 * Top-level container in the OPC UA functional signature tree. It holds general OPC UA container
 * elements in an ordered dictionary keyed by object. Callers fetch a specific child container by
 * its type. Visualization is routed through the extension-based element interface, which also
 * exposes the element as its base class.
 */
using System.Collections;
using System.Linq;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Entities;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Entities.Components;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Factories;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Visualization;

namespace Siemens.Welrator.Safety.OpcUa.Base.FunctionalSignature.Entities
{
  internal class OpcUaRootContainerFunctionalElement : 
    BaseContainerFunctionalElement<OrderedKeyDictionary<object, IOpcUaGeneralContainerFunctionalElement>, object, IOpcUaGeneralContainerFunctionalElement>,
    IOpcUaRootContainerFunctionalElement,
    IContainerFunctionalElement,
    IFunctionalElement,
    IExtensionBasedFunctionalElement
  {
    public OpcUaRootContainerFunctionalElement(
      IContainerFunctionalElement parentElement,
      IFSignatureFactory fSignatureFactory,
      IHybridDictionary<object, IOpcUaGeneralContainerFunctionalElement> elements)
      : base(parentElement, fSignatureFactory, elements, (ushort) 7)
    {
    }

    /// <summary>
    /// Returns default when no child has type T, and throws when more than one child does.
    /// </summary>
    public T GetOpcUaSpecificContainerFunctionalElement<T>() where T : IOpcUaGeneralContainerFunctionalElement => ((IEnumerable) this.Children).OfType<T>().SingleOrDefault<T>();

    /// <summary>
    /// Passing itself as the extension-based interface makes the visualizer pick that overload
    /// rather than the generic one.
    /// </summary>
    public override void Visualize(IVisualizer visualizer, int level) => visualizer.Visualize((IExtensionBasedFunctionalElement) this, level);

    BaseFunctionalElement IExtensionBasedFunctionalElement.GetBaseFunctionalElement() => (BaseFunctionalElement) this;
  }
}
