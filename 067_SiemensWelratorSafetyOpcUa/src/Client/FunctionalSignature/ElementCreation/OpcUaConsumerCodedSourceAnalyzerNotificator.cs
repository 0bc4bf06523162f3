/*
 * Attaches OPC UA consumer elements to each runtime group of a finished functional element tree.
 * One tree creator is built per notification from the context's coded tree, signature factory and
 * data member resolver. Then, for each runtime group tree, the consumers used in that group's
 * plain tree are filtered to those with a request or response instance and handed to the creator.
 */
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.ElementCreation;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Entities;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Extension;
using Siemens.Welrator.Safety.Interface.Fom;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.Trees.Coded;
using Siemens.Welrator.Safety.OpcUa.Client.FunctionalSignature.Entities.Factories;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Siemens.Welrator.Safety.OpcUa.Client.FunctionalSignature.ElementCreation
{
    internal class OpcUaConsumerCodedSourceAnalyzerNotificator : ISourceAnalyzerNotificator
    {
        private readonly IOpcUaConsumerFunctionalSignatureFactory m_OpcUaFunctionalSignatureFactory;

        public OpcUaConsumerCodedSourceAnalyzerNotificator(IOpcUaConsumerFunctionalSignatureFactory opcUaFunctionalSignatureFactory)
        {
            // A null factory fails here at construction instead of on the first notification.
            m_OpcUaFunctionalSignatureFactory = opcUaFunctionalSignatureFactory ?? throw new ArgumentNullException(nameof(opcUaFunctionalSignatureFactory));
        }

        public void OnFunctionalElementTreeCreated(IFProgramFETree fProgramFeTree, IFunctionalSignatureExtensionContext functionalSignatureExtensionContext)
        {
            // The creator is obtained once before the loop and reused for every runtime group tree
            // of this notification.
            IOpcUaConsumerTreeCreator treeCreator = m_OpcUaFunctionalSignatureFactory.GetCodedOpcUaConsumerFunctionalSignatureBlFactory(
                functionalSignatureExtensionContext.SourceTreeProvider.CodedTree,
                functionalSignatureExtensionContext.FunctionalSignatureBlFactory.GetFSignatureFactory(),
                functionalSignatureExtensionContext.FunctionalSignatureBlFactory.GetDataMemberResolver()).GetTreeCreator();

            foreach (IRuntimegroupFETree runtimegroupFeTree in fProgramFeTree)
            {
                IEnumerable<IFOpcUaConsumer> opcUaConsumers = DetectUsedOpcUaConsumer(functionalSignatureExtensionContext.SourceTreeProvider.CodedTree, runtimegroupFeTree.Runtimegroup);
                treeCreator.AddOpcUaConsumers(runtimegroupFeTree, opcUaConsumers);
            }
        }

        private IEnumerable<IFOpcUaConsumer> DetectUsedOpcUaConsumer(ICodedTree codedTree, IFRuntimegroup runtimegroup)
        {
            // Single throws when no plain tree, or more than one, belongs to the runtime group, so
            // the coded tree must hold exactly one plain tree per runtime group.
            var plainTree = codedTree.PlainTrees.Single(t => t.Runtimegroup == runtimegroup);
            // Consumers with neither a response nor a request instance are dropped; the result is
            // lazy and is evaluated only when the creator enumerates it.
            return plainTree.GetClientSupplement().UsedFOpcUaConsumers.Where(p => p.HasResponseInstance || p.HasRequestInstance);
        }
    }
}
