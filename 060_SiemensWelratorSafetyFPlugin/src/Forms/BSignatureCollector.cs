/*
 * Finds the coded-protection b-signatures of offline safety blocks and can write them as XML for
 * one block. For each block the supplement-caching factory supplies a signature descriptor
 * determiner. A persisted determiner contributes its stored signatures directly. Any other causes
 * a coded tree to be built for the block's CPU, so that every injected item collector can compute
 * signatures from it. ConvertBSignaturesToXml wraps the combined results under one root element,
 * together with the block's functional signature.
 */
using Siemens.Automation.Basics;
using Siemens.Automation.Basics.Extensions;
using Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.BSignature.Interface;
using Siemens.Welrator.Safety.Compiler.Plus.MainCompile.FailsafeMake.Tasks;
using Siemens.Welrator.Safety.FPlugin.Compile;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.FOM.Supplements;
using Siemens.Welrator.Safety.Interface.SignatureService;
using Siemens.Welrator.Safety.Interface.Trees.Coded;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;

namespace Siemens.Welrator.Safety.FPlugin.Forms
{
    internal class BSignatureCollector : IBSignatureCollector
    {
        private readonly ISupplementCachingFailsafeObjectFactory m_SupplementCachingFactory;
        private readonly ICompileProxy m_CompileProxy;
        private readonly IWorkingContext m_ViewWorkingContext;
        /// <summary>
        /// Stored as passed in, so a lazily produced sequence is enumerated again on every
        /// collection.
        /// </summary>
        private readonly IEnumerable<IBSignatureItemCollector> m_ItemCollectors;

        internal BSignatureCollector(ISupplementCachingFailsafeObjectFactory supplementCachingFactory,
            ICompileProxy compileProxy,
            IWorkingContext viewWorkingContext,
            IEnumerable<IBSignatureItemCollector> itemCollectors)
        {
            if (supplementCachingFactory == null)
            {
                throw new ArgumentNullException("supplementCachingFactory");
            }
            if (compileProxy == null)
            {
                throw new ArgumentNullException("compileProxy");
            }
            if (viewWorkingContext == null)
            {
                throw new ArgumentNullException("viewWorkingContext");
            }
            if (itemCollectors == null)
            {
                throw new ArgumentNullException("itemCollectors");
            }

            m_SupplementCachingFactory = supplementCachingFactory;
            m_CompileProxy = compileProxy;
            m_ViewWorkingContext = viewWorkingContext;
            m_ItemCollectors = itemCollectors;
        }

        /// <summary>
        /// Runs lazily as an iterator, so nothing is created until the caller enumerates, and each
        /// new enumeration creates the determiners and coded trees again. A coded tree is built
        /// once per non-persisted block, even when several blocks share a CPU.
        /// </summary>
        public IEnumerable<IBSignatureFinderResult> FindSignatures(IEnumerable<IOfflineBlockBase> blocks)
        {
            IEnumerable<ISignatureDescriptorDeterminer> signatureProviders =
                blocks.Select(t => m_SupplementCachingFactory.Create<ISignatureDescriptorDeterminer>(t));

            foreach (ISignatureDescriptorDeterminer signatureProvider in signatureProviders)
            {
                var persistedProvider = signatureProvider as IPersistedSignatureDescriptorDeterminer;
                if (persistedProvider != null)
                {
                    // ToList copies the stored signatures before yielding, so results come from a
                    // fixed list. Each result carries the block from the signature's own
                    // descriptor rather than the input block.
                    foreach (IPersistedBSignature signature in persistedProvider.AllSignatures.ToList())
                    {
                        yield return new BSignatureFinderResult(signature.SignatureDescriptor.DescriptorDeterminer.Block, signature);
                    }

                    continue;
                }

                ICodedTree codedTree = CreateCodedTree(signatureProvider.Block.Cpu as IFCpu);
                foreach (var collectedSignature in CollectCalculatedSignatures(codedTree, signatureProvider.Block as IFBlock))
                {
                    yield return collectedSignature;
                }
            }
        }

        private ICodedTree CreateCodedTree(IFCpu cpu)
        {
            // Only the coded tree, the second element of the returned tuple, is used, and the
            // basic-check task definition is passed as the make task.
            return m_CompileProxy.CreateTrees(m_ViewWorkingContext, cpu, FailsafeMakeTaskDefinition.BasicCheck, true).Item2;
        }

        private IEnumerable<IBSignatureFinderResult> CollectCalculatedSignatures(ICodedTree codedTree, IFBlock block)
        {
            IList<IBSignatureFinderResult> results = new List<IBSignatureFinderResult>();
            // Results are collected eagerly and come out grouped in the order of the item
            // collectors.
            foreach (IBSignatureItemCollector itemCollector in m_ItemCollectors)
            {
                itemCollector.Collect(codedTree, block).ForEach(t=> results.Add(t));
            }

            return results;
        }

        public XDocument ConvertBSignaturesToXml(IOfflineBlockBase block)
        {
            XElement signaturesRoot = new XElement("FailsafeCodedProtectionInformation");
            signaturesRoot.Add(new XAttribute("FunctionalSignature", GetFunctionalSignature(block)));

            IEnumerable<IBSignatureFinderResult> signatures = FindSignatures(new[] { block });
            
            // ForEach enumerates the lazy search fully here, so all signature elements follow the
            // FunctionalSignature attribute in the order they were found.
            signatures.ForEach(t=> signaturesRoot.Add(t.ObjectToXml()));

            XDocument document = new XDocument();
            document.Add(signaturesRoot);

            return document;
        }

        private uint GetFunctionalSignature(IOfflineBlockBase block)
        {
            var iBlock = block as IFBlock;
            if (iBlock == null)
            {
                // Blocks that are not IFBlock get a functional signature of 0 in the XML.
                return 0;
            }

            return iBlock.GetSupplement<IBlockSignatureSupplement>().FunctionalSignature.Value;
        }
    }
}
