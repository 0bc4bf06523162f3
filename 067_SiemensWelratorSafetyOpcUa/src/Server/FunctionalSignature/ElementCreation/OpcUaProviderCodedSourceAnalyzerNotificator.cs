/*
 * For each runtime group in a program's functional element tree, this finds the OPC UA providers
 * that have an instance in the coded source tree and hands them to a tree creator, which adds them
 * to that group's tree. The constructor keeps the factory. OnFunctionalElementTreeCreated first
 * gets one tree creator from the extension context's coded tree, signature factory and data member
 * resolver. It then loops over the runtime groups, and for each one calls DetectUsedOpcUaProvider
 * and passes the result to AddOpcUaProviders.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Welrator.Safety.Interface.Trees.Coded;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.ElementCreation;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Entities;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Extension;

namespace Siemens.Welrator.Safety.OpcUa.Server.FunctionalSignature.ElementCreation
{
    internal class OpcUaProviderCodedSourceAnalyzerNotificator: ISourceAnalyzerNotificator
    {
        private readonly IOpcUaProviderFunctionalSignatureFactory m_OpcUaFunctionalSignatureFactory;

        public OpcUaProviderCodedSourceAnalyzerNotificator(
            IOpcUaProviderFunctionalSignatureFactory opcUaFunctionalSignatureFactory)
        {
            // A missing factory fails here at construction, not later when the first tree is
            // created.
            m_OpcUaFunctionalSignatureFactory = opcUaFunctionalSignatureFactory ?? throw new ArgumentNullException("opcUaFunctionalSignatureFactory");
        }

        #region ISourceAnalyzerNotificator

        public void OnFunctionalElementTreeCreated(IFProgramFETree fProgramFeTree, IFunctionalSignatureExtensionContext functionalSignatureExtensionContext)
        {
            // The tree creator is built once per call and reused for every runtime group in the
            // loop below.
            var fOpcUaProviderTreeCreator =
                m_OpcUaFunctionalSignatureFactory.GetCodedOpcUaProviderFunctionalSignatureBlFactory(
                    functionalSignatureExtensionContext.SourceTreeProvider.CodedTree,
                   functionalSignatureExtensionContext.FunctionalSignatureBlFactory.GetFSignatureFactory(),
                   functionalSignatureExtensionContext.FunctionalSignatureBlFactory.GetDataMemberResolver()).GetTreeCreator();

            // Detect all used WpcProviders in each runtimegroup. 
            foreach (var runtimegroupFeTree in fProgramFeTree)
            {
                var usedOpcUaProvder = DetectUsedOpcUaProvider(functionalSignatureExtensionContext.SourceTreeProvider.CodedTree,
                                                               runtimegroupFeTree.Runtimegroup);

                fOpcUaProviderTreeCreator.AddOpcUaProviders(runtimegroupFeTree, usedOpcUaProvder);
            }
        }

        /// <summary>
        /// Matches the runtime group to exactly one plain tree in the coded tree and returns that
        /// tree's used providers.
        /// </summary>
        private IEnumerable<IFOpcUaProvider> DetectUsedOpcUaProvider(ICodedTree codedTree, IFRuntimegroup runtimegroup)
        {
            // Single throws InvalidOperationException if no plain tree, or more than one, belongs
            // to the runtime group. Providers without an instance are dropped. The Where is
            // deferred, so the filter runs only when the caller enumerates the result.
            return codedTree.PlainTrees.Single(t => t.Runtimegroup == runtimegroup).GetServerSupplement().UsedFOpcUaProviders.Where(p => p.HasInstance);
        }

        #endregion
    }
}
