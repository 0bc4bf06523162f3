/*
 * Container element holding the functional elements of OPC UA providers, keyed by object in an
 * OrderedKeyDictionary. It passes its parent, signature factory, element dictionary and the number
 * 7 to the shared base container. For visualisation it presents itself as an extension-based
 * element, and gives itself back as the base functional element the visualizer asks for.
 */
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Entities;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Entities.Components;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Factories;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Visualization;
using Siemens.Welrator.Safety.OpcUa.Base.FunctionalSignature.Entities;

namespace Siemens.Welrator.Safety.OpcUa.Server.FunctionalSignature.Entities
{
    internal class OpcUaProviderContainerFunctionalElement :
        BaseContainerFunctionalElement<OrderedKeyDictionary<object, IOpcUaProviderFunctionalElement>, object, IOpcUaProviderFunctionalElement>,
        IOpcUaProviderContainerFunctionalElement
    {
        /// <summary>
        /// The elements collection is handed to the base class unchanged. This class keeps no state
        /// of its own.
        /// </summary>
        public OpcUaProviderContainerFunctionalElement(
            IContainerFunctionalElement parentElement,
            IFSignatureFactory fSignatureFactory,
            IHybridDictionary<object, IOpcUaProviderFunctionalElement> elements)
            : base(parentElement,
                   fSignatureFactory,
                   elements,
                   7)
        {
        }

        /// <summary>
        /// The cast picks the visualizer's IExtensionBasedFunctionalElement overload, not an
        /// overload for this concrete type.
        /// </summary>
        public override void Visualize(IVisualizer visualizer, int level)
        {
            visualizer.Visualize((IExtensionBasedFunctionalElement)this, level);
        }

        /// <summary>
        /// Explicit interface implementation, so the method is reachable only through
        /// IExtensionBasedFunctionalElement.
        /// </summary>
        BaseFunctionalElement IExtensionBasedFunctionalElement.GetBaseFunctionalElement()
        {
            return this;
        }
    }
}
