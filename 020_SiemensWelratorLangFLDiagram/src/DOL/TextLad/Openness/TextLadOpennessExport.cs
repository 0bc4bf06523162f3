using System;
using System.IO;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.Lang.FLDiagram.DOLInternal.TextLad;
using Siemens.Automation.CommonServices;
using Siemens.Automation.Openness.Mapper.Exceptions;
using Siemens.Welrator.Lang.Blocks.DOLInternal.Utilities;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.TextLad.Openness
{
    /// <summary>
    /// Each constructor sets only one strategy, so the instance serves either the plain s7block
    /// export or the export with an s7res file.
    /// </summary>
    internal class TextLadOpennessExport
    {
        /// <summary>
        /// Strategy for text lad export to s7block format.
        /// </summary>
        readonly ITextFldBlockSupporter m_TextLadSupporter;

        /// <summary>
        /// Strategy for text lad export to s7block and s7res file format.
        /// </summary>
        readonly ITextLadExporter m_BlockExporter;

        /// <summary>
        /// Text lad export support for text lad export to s7block format.
        /// </summary>
        /// <param name="exportSupporter">A strategy for text lad export to s7block format.</param>
        public TextLadOpennessExport(ITextFldBlockSupporter exportSupporter)
        {
            this.m_TextLadSupporter = exportSupporter ?? throw new ArgumentNullException(nameof(exportSupporter));
        }

        /// <summary>
        /// Text lad export support for text lad export to s7block and s7res file format.
        /// </summary>
        /// <param name="blockExporter">A strategy for text lad export to s7block and s7res file format.</param>
        public TextLadOpennessExport(ITextLadExporter blockExporter)
        {
            this.m_BlockExporter = blockExporter ?? throw new ArgumentNullException(nameof(blockExporter));
        }

        /// <summary>
        /// Exports a code block into a text file.
        /// </summary>
        /// <param name="block">Code block to export.</param>
        /// <param name="path">Target path without file extension.</param>
        public void Export(ICodeBlock block, string path)
        {
            // An empty path is rejected with ArgumentNullException too, not only a null one.
            if (block == null)
            {
                throw new ArgumentNullException(nameof(block));
            }

            if (string.IsNullOrEmpty(path))
            {
                throw new ArgumentNullException(nameof(path));
            }

            // Language is checked before any exporter runs, so an unsupported block never reaches
            // a strategy or the file system.
            CheckLanguage(block);

            string result = null;
            string symbolSections = null;
            // The toggle decides which strategy is used and whether a symbol file is written, so
            // both checks must agree.
            if (Lang.SharedServices.FeatureToggles.FeatureLadMlcExportImport.IsFeatureEnabled())
            {
                if (!this.m_BlockExporter.TryExport(out result, out symbolSections))
                {
                    throw new UserException("FeedbackOpenness", "Openness_FeedBack_ExportError");
                }
            }
            else
            {
                if (!this.m_TextLadSupporter.TryExport(out result))
                {
                    throw new UserException("FeedbackOpenness", "Openness_FeedBack_ExportError");
                }
            }

            // The path is written as given, with no extension added.
            var directory = Path.GetDirectoryName(path);
            if (!string.IsNullOrEmpty(directory))
            {
                Directory.CreateDirectory(directory);
            }

            File.WriteAllText(path, result);

            if (Lang.SharedServices.FeatureToggles.FeatureLadMlcExportImport.IsFeatureEnabled())
            {
                // ChangeExtension swaps or appends the extension, so "out/Block" gives
                // "out/Block.s7res" next to the main file.
                var resPath = Path.ChangeExtension(path, ".s7res");
                File.WriteAllText(resPath, symbolSections);
            }
        }

        /// <summary>
        /// Checks if given code block supported.
        /// </summary>
        /// <param name="block">The code block to check.</param>
        /// <exception cref="ArgumentException">
        /// Block has unsupported language or contains compile units with unsupported language.
        /// </exception>
        private void CheckLanguage(ICodeBlock block)
        {
            // Only LAD or FBD blocks pass; every compile unit must then match the block's language
            // family.
            if (!block.Language.IsAnyLAD() && !block.Language.IsAnyFBD())
            {
                throw EngineeringExceptionFactory.ArgumentFormatException("CodeBlock", "Not supported block language.");
            }

            foreach (ICompileUnit compileUnit in block.CompileUnits)
            {
                // A LAD block needs LAD networks and an FBD block needs FBD networks; one
                // mismatched unit rejects the whole block.
                if(block.Language.IsAnyLAD() ? !compileUnit.ProgrammingLanguage.IsAnyLAD() : !compileUnit.ProgrammingLanguage.IsAnyFBD())
                {
                    throw EngineeringExceptionFactory.ArgumentFormatException("CodeBlock", "Network language does not match the block language.");
                }
            }
        }
    }
}
