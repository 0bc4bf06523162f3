/*
 * Builds the OPC UA branch of a runtime group's functional element tree and adds one functional
 * element per provider under it. AddOpcUaProviders first makes sure a root container exists in the
 * tree's additional elements under a fixed key. It then makes sure a provider container exists
 * under that root, and the element factory creates each container on first use. Each provider then
 * gets its own element from the factory, added to the provider container, so repeated calls on one
 * tree reuse both containers.
 */
using System.Collections.Generic;

using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Entities;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.OpcUa.Base.FunctionalSignature.Entities;
using Siemens.Welrator.Safety.OpcUa.Server.FunctionalSignature.Entities;
using Siemens.Welrator.Safety.OpcUa.Server.FunctionalSignature.Entities.Factories;

namespace Siemens.Welrator.Safety.OpcUa.Server.FunctionalSignature.ElementCreation
{
    /// <summary>
    ///     Implementation of the IOpcUaProviderTreeCreator
    /// </summary>
    internal class OpcUaProviderTreeCreator : IOpcUaProviderTreeCreator
    {
        /// <summary>
        /// Key under which the root container is stored in AdditionalElements. Every lookup and
        /// insertion in this class uses it, so this class creates at most one root container per
        /// tree.
        /// </summary>
        private const string OpcUaRootContainerKey = "OpcUaRootContainer";

        private IOpcUaProviderFunctionalElementFactory m_OpcUaFunctionalElementFactory;

        public OpcUaProviderTreeCreator(IOpcUaProviderFunctionalElementFactory opcUaFunctionalElementFactory)
        {
            m_OpcUaFunctionalElementFactory = opcUaFunctionalElementFactory;
        }

        #region IOpcUaProviderTreeCreator Members

        /// <summary>
        ///     Adds the opcUaProvider to the tree.
        /// </summary>
        /// <param name="runtimegroupFeTree">The RuntimegroupFETree to use.</param>
        /// <param name="opcUaProvider">The opcUaProvider to add.</param>
        public void AddOpcUaProviders(IRuntimegroupFETree runtimegroupFeTree,
                                           IEnumerable<IFOpcUaProvider> opcUaProvider)
        {
            // The containers are created even when the provider sequence is empty, so an empty
            // call still leaves the root and provider containers in the tree.
            IOpcUaProviderContainerFunctionalElement opcUaProviderContainer =
                GetOrCreateOpcUaProviderContainer(runtimegroupFeTree);
            // There is no duplicate check: a provider passed twice, or in two calls, gets two
            // elements.
            foreach (IFOpcUaProvider opcUaProviderInner in opcUaProvider)
            {
                CreateOpcUaProviderFunctionalElement(opcUaProviderContainer, opcUaProviderInner,
                                                            runtimegroupFeTree.Runtimegroup);
            }
        }

        #endregion

        private IOpcUaRootContainerFunctionalElement GetOrCreateOpcUaRootContainerFunctionalElement(
            IRuntimegroupFETree runtimegroupFeTree)
        {
            // The root is created only when the key is absent, so the entry is made once per tree
            // and later calls read the stored element.
            if (!runtimegroupFeTree.AdditionalElements.Elements.ContainsKey(OpcUaRootContainerKey))
            {
                CreateOpcUaRootContainerFunctionalElement(runtimegroupFeTree);
            }
            // The stored element is cast with as, so an entry of another type under this key gives
            // null here.
            return runtimegroupFeTree.AdditionalElements.Elements[OpcUaRootContainerKey] as
                   IOpcUaRootContainerFunctionalElement;
        }

        private IOpcUaProviderContainerFunctionalElement GetOrCreateOpcUaProviderContainer(
            IRuntimegroupFETree runtimegroupFeTree)
        {
            IOpcUaRootContainerFunctionalElement opcUaRootContainer =
                GetOrCreateOpcUaRootContainerFunctionalElement(runtimegroupFeTree);
            IOpcUaProviderContainerFunctionalElement opcUaProviderContainer =
                opcUaRootContainer.GetOpcUaSpecificContainerFunctionalElement<IOpcUaProviderContainerFunctionalElement>();
                
            if (opcUaProviderContainer == null)
            {
                // The factory receives the root as parent. The lookup can find the new container
                // only after AddChildElement has run.
                IOpcUaProviderContainerFunctionalElement fOpcUaProviderContainer =
                    m_OpcUaFunctionalElementFactory.GetFOpcUaProviderContainerFunctionalElement(opcUaRootContainer);
                opcUaRootContainer.AddChildElement(fOpcUaProviderContainer);
            }
            // The container is looked up again after adding instead of returning the local
            // variable, so the result is whatever the root reports as its provider container.
            return opcUaRootContainer.GetOpcUaSpecificContainerFunctionalElement<IOpcUaProviderContainerFunctionalElement>();
        }

        private void CreateOpcUaRootContainerFunctionalElement(IRuntimegroupFETree runtimegroupFeTree)
        {
            IOpcUaRootContainerFunctionalElement opcUaRootContainerElement =
                m_OpcUaFunctionalElementFactory.GetFOpcUaRootContainerFunctionalElement(runtimegroupFeTree);
            runtimegroupFeTree.AdditionalElements.Elements.Add(OpcUaRootContainerKey,
                                                               opcUaRootContainerElement);
        }

        private void CreateOpcUaProviderFunctionalElement(IOpcUaProviderContainerFunctionalElement parentElement,
                                                               IFOpcUaProvider opcUaProvider,
                                                               IFRuntimegroup runtimegroup)
        {
            // The factory receives the runtime group together with the provider and the parent,
            // and the new element is then added as a child of the provider container.
            IOpcUaProviderFunctionalElement opcUaProviderFunctionalElement =
                m_OpcUaFunctionalElementFactory.GetFOpcUaProviderFunctionalElement(parentElement,
                                                                                        opcUaProvider, runtimegroup);
            parentElement.AddChildElement(opcUaProviderFunctionalElement);
        }
    }
}
