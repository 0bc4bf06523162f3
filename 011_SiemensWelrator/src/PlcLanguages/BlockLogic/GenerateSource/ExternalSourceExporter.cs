/*
 * Writes the source text of a validated block selection to one external file. The parameter
 * provider supplies the blocks, the generate option and the target path. IBlockDependencies
 * decides the block order, or widens the selection to every dependency.
 * ExternalSourceExportImportUtils checks the blocks, chooses the file type and filters out objects
 * that cannot be exported. The path is validated only after the file type is known, because the
 * path check depends on that type.
 */
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Lang.Blocks.DOLExternal.BlockSource;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Siemens.Welrator.PlcLanguages.BlockLogic.GenerateSource
{
    internal class ExternalSourceExporter
    {
        private readonly IBlockDependencies m_BlockDependencies;
        private readonly IGenerateSourceParameterProvider m_ParameterProvider;
        private readonly ISourceExporter m_SourceExporter;

        public ExternalSourceExporter(IGenerateSourceParameterProvider parameterProvider, IBlockDependencies blockDependencies, ISourceExporter sourceExporter )
        {
            if (parameterProvider == null)
            {
                throw new ArgumentNullException("parameterProvider");
            }

            if (blockDependencies == null)
            {
                throw new ArgumentNullException("blockDependencies");
            }

            m_ParameterProvider = parameterProvider;
            m_BlockDependencies = blockDependencies;
            m_SourceExporter = sourceExporter;
        }

        /// <summary>
        /// Returns false without writing anything when the provider yields no usable path.
        /// Otherwise it returns true once ExportSourceText has been handed the filtered blocks in
        /// sorted order.
        /// </summary>
        public bool Export(List<IGenerateSourceFromBlockProvider> generateSourceFromBlockProviders)
        {
            var blocksIn = m_ParameterProvider.GetAndValidateBlockList();
            var generateOption = m_ParameterProvider.GetGenerateOption();
            var blocksSorted = GetBlocksSortedInCompileOrder(blocksIn, generateOption);
            var exportFileType = ExternalSourceExportImportUtils.CheckBlocksAndResolveExportFileType(blocksSorted , blocksIn, generateOption);
            var filePath = m_ParameterProvider.GetAndValidateFilePath(exportFileType);
            if (string.IsNullOrEmpty(filePath))
            {
                return false;
            }

            // Filtering after sorting keeps the compile order for the blocks that stay. The filter
            // is lazy, so it runs while the exporter enumerates.
            m_SourceExporter.ExportSourceText(blocksSorted.Where(co => ExternalSourceExportImportUtils.IsValidObjectForExport(co, generateSourceFromBlockProviders)), filePath);
            return true;
        }

        /// <summary>
        /// DependentBlocks sorts the list only when it holds two or more blocks; a single block is
        /// returned as it is. DependentObjectsExhaustive replaces the selection with its full
        /// dependency list. Any other option throws.
        /// </summary>
        private IList<ICoreObject> GetBlocksSortedInCompileOrder(IList<ICoreObject> coreObjectsToCheck, GenerateOption generateOptions)
        {
            switch (generateOptions)
            {
                case GenerateOption.DependentBlocks:
                {
                    if (coreObjectsToCheck.Count > 1)
                    {
                        return m_BlockDependencies.SortBlocks(coreObjectsToCheck);
                    }
                    return coreObjectsToCheck;
                }
                case GenerateOption.DependentObjectsExhaustive:
                {
                    return m_BlockDependencies.GetAllDependencies(coreObjectsToCheck);
                }
                default:
                {
                   throw new InvalidOperationException();
                }
            }
        }
    }
}
