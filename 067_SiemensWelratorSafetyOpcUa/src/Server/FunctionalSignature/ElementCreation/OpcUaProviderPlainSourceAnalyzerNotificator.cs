/*
 * Hooks into functional element tree creation to attach each runtime group's OPC UA providers. It
 * first resets the server supplement of the F-CPU reached through the first runtime group tree. It
 * then gets one tree creator from the plain provider factory, which is built on the extension
 * context's signature factory. For each runtime group tree it finds the matching plain source tree
 * and hands that tree's used providers that have an instance to the tree creator.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Siemens.Welrator.Safety.Core.Extension.Extensions;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.ElementCreation;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Entities;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Extension;
using Siemens.Welrator.Safety.Interface.TreeBuilder;

namespace Siemens.Welrator.Safety.OpcUa.Server.FunctionalSignature.ElementCreation
{
    /// <summary>
    ///     <para>Implementation of the ISourceAnalyzerNotificator interface.</para>
    /// </summary>
    internal class OpcUaProviderPlainSourceAnalyzerNotificator : ISourceAnalyzerNotificator
    {
        private readonly IOpcUaProviderFunctionalSignatureFactory m_OpcUaFunctionalSignatureFactory;

        /// <summary>
        ///     Create an instance of OpcUaProviderPlainSourceAnalyzerNotificator
        /// </summary>
        /// <param name="m_OpcUaFunctionalSignatureFactory">The  OpcUaProviderFunctionalSignatureFactory.</param>
        /// <exception cref="ArgumentNullException">m_OpcUaFunctionalSignatureFactory is null.</exception>
        public OpcUaProviderPlainSourceAnalyzerNotificator(IOpcUaProviderFunctionalSignatureFactory
                                                               m_OpcUaFunctionalSignatureFactory)
        {
            if (m_OpcUaFunctionalSignatureFactory == null)
            {
                throw new ArgumentNullException("m_OpcUaFunctionalSignatureFactory");
            }
            // this. is needed because the parameter has the same name as the field.
            this.m_OpcUaFunctionalSignatureFactory = m_OpcUaFunctionalSignatureFactory;
        }

        #region ISourceAnalyzerNotificator members

        /// <summary>
        ///     Worker method to provide an opportunity to add all opcUaProvider to the functional signature element tree.
        /// </summary>
        /// <param name="fProgramFeTree">The fProgramFeTree.</param>
        /// <param name="functionalSignatureExtensionContext">
        ///     functionalSignatureExtensionContext
        /// </param>
        public void OnFunctionalElementTreeCreated(IFProgramFETree fProgramFeTree,
                                                   IFunctionalSignatureExtensionContext
                                                       functionalSignatureExtensionContext)
        {
            // First() throws InvalidOperationException when the tree has no runtime groups. The
            // reset runs before any provider is added and uses only the first runtime group's
            // F-CPU.
            fProgramFeTree.First().Runtimegroup.FCpu.GetServerSupplement().Reset();

            //add all opc ua provider as functional elements to the tree
            IOpcUaProviderTreeCreator treeCreator =
                m_OpcUaFunctionalSignatureFactory
                    .GetPlainOpcUaProviderFunctionalSignatureBlFactory(
                        functionalSignatureExtensionContext.FunctionalSignatureBlFactory.GetFSignatureFactory())
                    .GetTreeCreator();
            foreach (IRuntimegroupFETree runtimeGroupFETree in fProgramFeTree)
            {
                // Single throws unless exactly one plain tree belongs to this runtime group, so a
                // missing or duplicated plain tree stops the whole loop.
                IPlainTree runtimegroupPlainTree =
                    functionalSignatureExtensionContext.SourceTreeProvider.PlainTrees.Single(
                        t => t.Runtimegroup == runtimeGroupFETree.Runtimegroup);
                // Providers without an instance are skipped. Where is lazy, so the supplement's
                // list is read only when the tree creator enumerates it.
                IEnumerable<IFOpcUaProvider> fOpcUaProviders =
                    runtimegroupPlainTree.GetServerSupplement().UsedFOpcUaProviders.Where(p => p.HasInstance);
                treeCreator.AddOpcUaProviders(runtimeGroupFETree,
                                                   fOpcUaProviders);
            }
        }

        #endregion
    }
}
