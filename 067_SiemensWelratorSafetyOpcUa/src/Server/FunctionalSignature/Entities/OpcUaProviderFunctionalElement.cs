/*
 * Functional element for a single OPC UA provider. It exposes the provider's configured ids,
 * safety structure signature and mapping strings by reading them from the data accessor it is
 * given. Nothing is cached, so every property read goes to the accessor and reflects its current
 * values. The same accessor is returned as the element's debug info. Visualisation works as in the
 * container: the element presents itself as an extension-based element and gives itself back as
 * the base element.
 */
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Entities;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Entities.Components;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Factories;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Visualization;
using Siemens.Welrator.Safety.OpcUa.Server.FunctionalSignature.Calculation;
using System;

namespace Siemens.Welrator.Safety.OpcUa.Server.FunctionalSignature.Entities
{
    internal class OpcUaProviderFunctionalElement : BaseFunctionalElement,
                                                 IOpcUaProviderFunctionalElement,
                                                 IOpcUaProviderDataProvider
    {
        /// <summary>
        /// The only source of the provider's data. It is never null after construction.
        /// </summary>
        private readonly IOpcUaProviderDataAccessor m_OpcUaProviderDataAccessor;

        public OpcUaProviderFunctionalElement(IContainerFunctionalElement parent,
                                           IFSignatureFactory fSignatureFactory,
                                           IOpcUaProviderDataAccessor opcUaProviderDataAccessor)
            : base(parent, fSignatureFactory)
        {
            // This check runs only after the base constructor has already run with parent and
            // fSignatureFactory.
            if (opcUaProviderDataAccessor == null)
            {
                throw new ArgumentNullException("opcUaProviderDataAccessor");
            }
            m_OpcUaProviderDataAccessor = opcUaProviderDataAccessor;
        }

        #region override

        /// <summary>
        /// The configured base id, read through from the accessor on each access, as are all the
        /// properties below.
        /// </summary>
        public string BaseIdConfigured
        {
            get { return m_OpcUaProviderDataAccessor.BaseIdConfigured; }
        }

        public UInt32 ProviderIdConfigured
        {
            get { return m_OpcUaProviderDataAccessor.ProviderIdConfigured; }
        }

        public UInt32 SafetyStructureSignature
        {
            get { return m_OpcUaProviderDataAccessor.SafetyStructureSignature; }
        }

    /// <summary>
    /// The mapping strings are passed on exactly as the accessor provides them, with no parsing or
    /// validation here.
    /// </summary>
    public string SafetyDataMapping
    {
        get { return m_OpcUaProviderDataAccessor.SafetyDataMapping; }
    }

    public string BaseIdMapping
    {
        get { return m_OpcUaProviderDataAccessor.BaseIdMapping; }
    }

    public string ProviderIdMapping
    {
        get { return m_OpcUaProviderDataAccessor.ProviderIdMapping; }
    }

    public string InputSignalsMapping
    {
        get { return m_OpcUaProviderDataAccessor.InputSignalsMapping; }
    }
        #endregion

        /// <summary>
        /// Returns the accessor object itself, not a copy, so the debug data and the properties
        /// above come from the same source.
        /// </summary>
        public IDebugInfoData GetDebugInfo()
        {
            return m_OpcUaProviderDataAccessor;
        }

        /// <summary>
        /// Dispatches to the visualizer's extension-element overload through the interface cast.
        /// </summary>
        public override void Visualize(IVisualizer visualizer, int level)
        {
            visualizer.Visualize((IExtensionBasedFunctionalElement)this, level);
        }

        /// <summary>
        /// Lets extension-aware code get back to the BaseFunctionalElement view of this element.
        /// </summary>
        BaseFunctionalElement IExtensionBasedFunctionalElement.GetBaseFunctionalElement()
        {
            return this;
        }
    }
}
