/*
 * Places OPC UA consumer functional elements under a runtime group tree. Each call finds or
 * creates a root container stored in the tree's additional elements under the key
 * "OpcUaRootContainer". It then finds or creates a consumer container as a child of that root and
 * adds one element per consumer beneath it. Root and consumer containers are thus reused across
 * calls for the same tree, while consumer elements are added anew on every call.
 */
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Entities;
using Siemens.Welrator.Safety.OpcUa.Base.FunctionalSignature.Entities;
using Siemens.Welrator.Safety.OpcUa.Client.FunctionalSignature.Entities;
using Siemens.Welrator.Safety.OpcUa.Client.FunctionalSignature.Entities.Factories;
using System.Collections.Generic;
using Siemens.Welrator.Safety.Interface.Fom;
using Siemens.Welrator.Safety.Interface.FOM;

namespace Siemens.Welrator.Safety.OpcUa.Client.FunctionalSignature.ElementCreation
{
    internal class OpcUaConsumerTreeCreator : IOpcUaConsumerTreeCreator
    {
        /// <summary>
        /// The factory only builds and initializes elements; this class links them into the tree.
        /// </summary>
        private IOpcUaConsumerFunctionalElementFactory m_OpcUaFunctionalElementFactory;

        public OpcUaConsumerTreeCreator(IOpcUaConsumerFunctionalElementFactory opcUaFunctionalElementFactory)
        {
            m_OpcUaFunctionalElementFactory = opcUaFunctionalElementFactory;
        }

        public void AddOpcUaConsumers(IRuntimegroupFETree runtimegroupFeTree, IEnumerable<IFOpcUaConsumer> opcUaConsumers)
        {
            // Containers are resolved before the loop, so they are created even when the consumer
            // sequence is empty.
            IOpcUaConsumerContainerFunctionalElement opcUaConsumerContainerFunctionalElement = GetOrCreateOpcUaConsumerContainer(runtimegroupFeTree);
            foreach (IFOpcUaConsumer opcUaConsumer in opcUaConsumers)
            {
                CreateOpcUaConsumerFunctionalElement(opcUaConsumerContainerFunctionalElement, opcUaConsumer, runtimegroupFeTree.Runtimegroup);
            }
        }

        private IOpcUaRootContainerFunctionalElement GetOrCreateOpcUaRootContainerFunctionalElement(IRuntimegroupFETree runtimegroupFeTree)
        {
            // This key must match the one written in CreateOpcUaRootContainerFunctionalElement, or
            // the lookup below cannot find the stored element.
            if (!runtimegroupFeTree.AdditionalElements.Elements.ContainsKey("OpcUaRootContainer"))
            {
                CreateOpcUaRootContainerFunctionalElement(runtimegroupFeTree);
            }

            // If the stored element is not an IOpcUaRootContainerFunctionalElement, the as-cast
            // yields null and the caller fails on its first member access.
            return runtimegroupFeTree.AdditionalElements.Elements["OpcUaRootContainer"] as IOpcUaRootContainerFunctionalElement;
        }

        private IOpcUaConsumerContainerFunctionalElement GetOrCreateOpcUaConsumerContainer(IRuntimegroupFETree runtimegroupFeTree)
        {
            var opcUaRootContainerFunctionalElement = GetOrCreateOpcUaRootContainerFunctionalElement(runtimegroupFeTree);
            // Null means the root has no consumer container yet; the lookup at the return then
            // finds the one added here.
            if (opcUaRootContainerFunctionalElement.GetOpcUaSpecificContainerFunctionalElement<IOpcUaConsumerContainerFunctionalElement>() == null)
            {
                IOpcUaConsumerContainerFunctionalElement consumerContainerFunctionalElement = m_OpcUaFunctionalElementFactory.GetFOpcUaConsumerContainerFunctionalElement(opcUaRootContainerFunctionalElement);
                opcUaRootContainerFunctionalElement.AddChildElement(consumerContainerFunctionalElement);
            }

            return opcUaRootContainerFunctionalElement.GetOpcUaSpecificContainerFunctionalElement<IOpcUaConsumerContainerFunctionalElement>();
        }

        private void CreateOpcUaRootContainerFunctionalElement(IRuntimegroupFETree runtimegroupFeTree)
        {
            var rootContainerFunctionalElement = m_OpcUaFunctionalElementFactory.GetFOpcUaRootContainerFunctionalElement(runtimegroupFeTree);
            // Add is safe from duplicate keys only because the caller has just checked that the
            // key is absent.
            runtimegroupFeTree.AdditionalElements.Elements.Add("OpcUaRootContainer", rootContainerFunctionalElement);
        }

        private void CreateOpcUaConsumerFunctionalElement(IOpcUaConsumerContainerFunctionalElement parentElement, IFOpcUaConsumer opcUaConsumer, IFRuntimegroup runtimegroup)
        {
            // The parent is passed to the factory and also receives the element as a child here,
            // so both links are set in one step.
            IOpcUaConsumerFunctionalElement functionalElement = m_OpcUaFunctionalElementFactory.GetFOpcUaConsumerFunctionalElement(parentElement, opcUaConsumer, runtimegroup);
            parentElement.AddChildElement(functionalElement);
        }
    }
}
