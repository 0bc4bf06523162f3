/*
 * Gathers, once in the constructor, every data block that the coded system signature extensions of
 * the given plugins report for the F-CPU, and then answers whether a data block belongs to that
 * set. InitBlocks starts an empty hash set and AddBlocksFromExtensionPlugins fills it. It walks
 * each plugin, each of its coded extensions, and the blocks returned by that extension's data
 * blocks provider. A block reported more than once is kept once.
 */
using Siemens.Automation.Basics.Extensions;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Extension;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.FOM;
using System.Collections.Generic;
using IFunctionalSignatureSystemConcept = global::Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.ElementCreation.IFunctionalSignatureSystemConcept;

namespace Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature
{
    internal class CodedFunctionalSignatureSystemConcept : IFunctionalSignatureSystemConcept
    {
        /// <summary>
        /// Filled only during construction, so blocks a plugin would report later are not seen by
        /// IsAccessToSystemConcept.
        /// </summary>
        private readonly HashSet<IFDataBlock> m_SystemIdbs;

        public CodedFunctionalSignatureSystemConcept(IFCpu fCpu, IEnumerable<IFunctionalSignatureExtensionPlugin> extensionPlugins)
        {
            m_SystemIdbs = InitBlocks(fCpu, extensionPlugins);
        }

        private HashSet<IFDataBlock> InitBlocks(IFCpu fCpu, IEnumerable<IFunctionalSignatureExtensionPlugin> extensionPlugins)
        {
            HashSet<IFDataBlock> dataBlocks = new HashSet<IFDataBlock>();

            AddBlocksFromExtensionPlugins(fCpu, extensionPlugins, dataBlocks);

            return dataBlocks;
        }

        private void AddBlocksFromExtensionPlugins(IFCpu fCpu, IEnumerable<IFunctionalSignatureExtensionPlugin> extensionPlugins, HashSet<IFDataBlock> dataBlocks)
        {
            foreach (IFunctionalSignatureExtensionPlugin plugin in extensionPlugins)
            {
                // A plugin with no coded extensions, or an extension returning no blocks, adds
                // nothing.
                plugin.CodedSystemSignatureExtensions.ForEach(e => e.GetSystemConceptDataBlocksProviderPlugin().GetSystemConceptDataBlocks(fCpu).ForEach(t => { dataBlocks.Add(t); }));
            }
        }

        /// <summary>
        /// Returns whether the given dataBlock is part of a system concept spot.
        /// </summary>
        /// <param name="dataBlock">The dataBlock which should be checked.</param>
        /// <returns>True if the given dataBlock is part of a system concept, otherwise false.</returns>
        public bool IsAccessToSystemConcept(IFDataBlock dataBlock)
        {
            // Membership follows the equality and hash code of IFDataBlock.
            return m_SystemIdbs.Contains(dataBlock);
        }
    }
}
