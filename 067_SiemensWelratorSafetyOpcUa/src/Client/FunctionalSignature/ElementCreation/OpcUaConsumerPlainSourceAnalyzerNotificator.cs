/*
 * Reacts to the creation of the functional element tree by adding each runtime group's OPC UA
 * consumers to it, using the plain source trees. It first resets the client supplement on the CPU
 * of the first runtime group. It then builds one tree creator from the extension context's
 * signature factory and data member resolver. For each runtime group tree, it finds the plain tree
 * with the same runtime group and passes the used consumers that have a request or response
 * instance to the tree creator.
 */
using System;
using System.Linq;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.ElementCreation;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Entities;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Extension;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.TreeBuilder;
using Siemens.Welrator.Safety.OpcUa.Base;
using Siemens.Welrator.Safety.OpcUa.Client.FunctionalSignature.ElementCreation;
using Siemens.Welrator.Safety.OpcUa.Client.FunctionalSignature.Extensions;

namespace Siemens.Welrator.Safety.OpcUa.Client.FunctionalSignature.ElementCreation
{
    internal class OpcUaConsumerPlainSourceAnalyzerNotificator : ISourceAnalyzerNotificator
    {
        private readonly IOpcUaConsumerFunctionalSignatureFactory m_OpcUaFunctionalSignatureFactory;

        public OpcUaConsumerPlainSourceAnalyzerNotificator(IOpcUaConsumerFunctionalSignatureFactory m_OpcUaFunctionalSignatureFactory)
        {
            this.m_OpcUaFunctionalSignatureFactory = m_OpcUaFunctionalSignatureFactory ?? throw new ArgumentNullException("m_OpcUaFunctionalSignatureFactory");
        }

        public void OnFunctionalElementTreeCreated(IFProgramFETree fProgramFeTree, IFunctionalSignatureExtensionContext functionalSignatureExtensionContext)
        {
            // First throws on an empty tree, so at least one runtime group is needed, and only the
            // first group's CPU supplement is reset, before any consumer is added.
            fProgramFeTree.First().Runtimegroup.FCpu.GetClientSupplement().Reset();
            var treeCreator = m_OpcUaFunctionalSignatureFactory.GetPlainOpcUaConsumerFunctionalSignatureBlFactory(functionalSignatureExtensionContext.FunctionalSignatureBlFactory.GetFSignatureFactory(), functionalSignatureExtensionContext.FunctionalSignatureBlFactory.GetDataMemberResolver()).GetTreeCreator();
            foreach (IRuntimegroupFETree runtimeGroupFETree in fProgramFeTree)
            {
                // Single throws when no plain tree matches this runtime group, and also when more
                // than one does.
                IPlainTree plainTree = functionalSignatureExtensionContext.SourceTreeProvider.PlainTrees.Single((t => ((IPlainTreeBase)t).Runtimegroup == runtimeGroupFETree.Runtimegroup));
                // Consumers with neither a request nor a response instance are left out of the
                // tree.
                treeCreator.AddOpcUaConsumers(runtimeGroupFETree, plainTree.GetClientSupplement().UsedFOpcUaConsumers.Where((p => p.HasRequestInstance || p.HasResponseInstance)));
            }
        }
    }
}
