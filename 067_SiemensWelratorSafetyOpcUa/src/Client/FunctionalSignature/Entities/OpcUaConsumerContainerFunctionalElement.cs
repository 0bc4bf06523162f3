namespace Siemens.Welrator.Safety.OpcUa.Client.FunctionalSignature.Entities
{
    using Core.SignatureService.FunctionalSignature.Entities;
    using Core.SignatureService.FunctionalSignature.Entities.Components;
    using Core.SignatureService.FunctionalSignature.Factories;
    using Core.SignatureService.FunctionalSignature.Visualization;
    using OpcUa.Base.FunctionalSignature.Entities;

    /// <summary>
    /// Defines the OPC UA consumer functional container element and implements the
    /// <see cref="IOpcUaConsumerContainerFunctionalElement" /> interface.
    /// </summary>
    /// <seealso cref="BaseContainerFunctionalElement{TContainer,TKey,TElement}" />
    /// <seealso cref="IOpcUaConsumerContainerFunctionalElement" />
    /// <seealso cref="IOpcUaGeneralContainerFunctionalElement" />
    internal class OpcUaConsumerContainerFunctionalElement :
        BaseContainerFunctionalElement<OrderedKeyDictionary<object, IOpcUaConsumerFunctionalElement>, object, IOpcUaConsumerFunctionalElement>,
        IOpcUaConsumerContainerFunctionalElement
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="OpcUaConsumerContainerFunctionalElement" /> class.
        /// </summary>
        /// <param name="parentElement">The parent element.</param>
        /// <param name="fSignatureFactory">The factory.</param>
        /// <param name="elements">The elements.</param>
        public OpcUaConsumerContainerFunctionalElement(IContainerFunctionalElement parentElement, IFSignatureFactory fSignatureFactory,
            IHybridDictionary<object, IOpcUaConsumerFunctionalElement> elements)
            : base(parentElement, fSignatureFactory, elements, 7)
        {
            // empty
        }

        /// <summary>
        /// Implements the <see cref="P:Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Entities.IFunctionalElement.Visualize" /> property.
        /// </summary>
        /// <param name="visualizer">The visualizer.</param>
        /// <param name="level">The hierarchy level.</param>
        /// <seealso cref="IVisualizer" />
        public override void Visualize(IVisualizer visualizer, int level)
        {
            // The cast selects the visualizer overload for extension based elements, which reaches
            // this container through GetBaseFunctionalElement; without it the call binds by this
            // class's own type.
            visualizer.Visualize((IExtensionBasedFunctionalElement)this, level);
        }

        /// <inheritdoc />
        BaseFunctionalElement IExtensionBasedFunctionalElement.GetBaseFunctionalElement() => this;
    }
}
