using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using Siemens.Automation.Basics;
using Siemens.Welrator.Lang.Blocks.Importer.DOLInternal;
using Siemens.Welrator.Lang.DBE;
using Siemens.Welrator.Lang.Documents.DOLInternal;

namespace Siemens.Welrator.Lang.Documents.DOL
{
    /// <summary>
    /// Checks the block pragmas of a document (those the export writes for a block: title and comment by MLC id,
    /// number, optimized access, standard retain, language, IEC check, ENO setting, unit access, header texts, safety)
    /// and turns them into the block attributes the block is created with.
    /// </summary>
    internal class BlockPragmaProcessor : IBlockPragmaProcessor
    {
        private readonly DocumentFeedbackLogger m_FeedbackLogger;

        public BlockPragmaProcessor(DocumentFeedbackLogger feedbackLogger)
        {
            m_FeedbackLogger = feedbackLogger;
        }

        /// <inheritdoc/>
        public IEnumerable<IBlockDocumentPragma> FilterValidBlockDocumentPragmas(IEnumerable<DocumentPragma> pragmasToImport, MultiLingualTexts multiLingualText, string resourceFilePath)
        {
            var blockDocumentPragmas = new List<IBlockDocumentPragma>();
            foreach (DocumentPragma pragma in pragmasToImport)
            {
                if (!pragma.IsValid)
                {
                    m_FeedbackLogger.LogError(FeedbackIds.InvalidPragma, new[] { pragma.ContentString }, pragma.LineNumber);
                    continue;
                }

                string value = pragma.AttributeValue ?? string.Empty;
                // Starts as a warning; only a branch that accepts the value clears it, so a bad
                // value falls through with the warning set and no attribute name.
                bool hasSemanticWarning = true;
                string attributeName = string.Empty;
                string attributeValue = string.Empty;
                // Stays null except for title and comment; where it is null, the record keeps the
                // empty dictionary its constructor made.
                IDictionary<CultureInfo, string> cultureInfos = null;
                // Names are matched in any casing, as the member pragmas are.
                switch ((pragma.AttributeName ?? string.Empty).ToLowerInvariant())
                {
                    case "s7_blocktitle":
                    case "s7_blockcomment":
                        if (!TryGetTexts(pragma, multiLingualText, resourceFilePath, out cultureInfos))
                        {
                            continue;
                        }
                        hasSemanticWarning = false;
                        break;
                    case "s7_blocknumber":
                        // NumberStyles.Integer allows surrounding white space and a sign. " 12 "
                        // becomes "12", while "-1", a value too large for an int, or "x" keep the
                        // warning.
                        if (!int.TryParse(value, NumberStyles.Integer, CultureInfo.InvariantCulture, out int number) || number < 0)
                        {
                            break;
                        }
                        hasSemanticWarning = false;
                        attributeName = "Number";
                        attributeValue = number.ToString(CultureInfo.InvariantCulture);
                        break;
                    case "s7_optimized":
                        if (!bool.TryParse(value, out bool optimized))
                        {
                            break;
                        }
                        hasSemanticWarning = false;
                        attributeName = "OnlySymbolicAccess";
                        // bool.TryParse accepts "true" or "FALSE" in any casing, and bool.ToString
                        // writes them back as "True" or "False". That is the form bool.Parse reads
                        // later for Safety.
                        attributeValue = optimized.ToString();
                        break;
                    case "s7_standardretain":
                        // The export writes the inverse of the block's non-retain setting.
                        if (!bool.TryParse(value, out bool standardRetain))
                        {
                            break;
                        }
                        hasSemanticWarning = false;
                        attributeName = "NonRetain";
                        // For example, "true" gives NonRetain "False", and "false" gives NonRetain
                        // "True".
                        attributeValue = (!standardRetain).ToString();
                        break;
                    case "s7_language":
                        // Compared upper-cased, so "lad" is stored as "LAD". Any other value, the
                        // empty one included, is an error and not a warning.
                        string language = value.ToUpperInvariant();
                        if (language != "LAD" && language != "FBD" && language != "BRIVOBEX")
                        {
                            m_FeedbackLogger.LogError(FeedbackIds.InvalidLanguageAttribute, new[] { value }, pragma.LineNumber);
                            continue;
                        }
                        hasSemanticWarning = false;
                        attributeName = "Language";
                        attributeValue = language;
                        break;
                    case "s7_ieccheck":
                        if (!bool.TryParse(value, out bool iecCheck))
                        {
                            break;
                        }
                        hasSemanticWarning = false;
                        attributeName = "IecCheck";
                        attributeValue = iecCheck.ToString();
                        break;
                    case "s7_generateenoforbrivobex":
                        if (!bool.TryParse(value, out bool setEno))
                        {
                            break;
                        }
                        hasSemanticWarning = false;
                        attributeName = "SetEnoFlagAutomatically";
                        attributeValue = setEno.ToString();
                        break;
                    case "s7_unitaccess":
                        if (!string.Equals(value, "Published", StringComparison.OrdinalIgnoreCase) && !string.Equals(value, "Unpublished", StringComparison.OrdinalIgnoreCase))
                        {
                            break;
                        }
                        hasSemanticWarning = false;
                        attributeName = "Accessibility";
                        // Normalizes the casing, so "PUBLISHED" is stored as "Published".
                        attributeValue = string.Equals(value, "Published", StringComparison.OrdinalIgnoreCase) ? "Published" : "Unpublished";
                        break;
                    // Kept under the name "Safety" like the others. GetBlockAttributesFromPragmas
                    // then handles it apart, depending on the PLC.
                    case "s7_safety":
                        if (!bool.TryParse(value, out bool safety))
                        {
                            break;
                        }
                        hasSemanticWarning = false;
                        attributeName = "Safety";
                        attributeValue = safety.ToString();
                        break;
                    // The header texts are taken as written.
                    case "s7_author":
                    case "s7_family":
                    case "s7_version":
                    case "s7_userdefinedid":
                        // These keep no attribute name, so they take part in the duplicate check
                        // but never become a block attribute.
                        hasSemanticWarning = false;
                        break;
                    default:
                        // A name matched by no case is logged and dropped.
                        m_FeedbackLogger.LogError(FeedbackIds.UnknownPragma, new[] { pragma.ContentString }, pragma.LineNumber);
                        continue;
                }

                var blockDocumentPragma = new BlockDocumentPragma(pragma, hasSemanticWarning, attributeName, attributeValue);
                if (cultureInfos != null)
                {
                    blockDocumentPragma.CultureInfos = cultureInfos;
                }
                blockDocumentPragmas.Add(blockDocumentPragma);
            }
            return blockDocumentPragmas;
        }

        /// <inheritdoc/>
        public bool ValidateForDuplicatePragmas(IEnumerable<IBlockDocumentPragma> blockDocumentPragmas)
        {
            // Block pragmas repeat and carry semantic warnings as member pragmas do.
            return new MemberPragmaValidator(m_FeedbackLogger).ValidateForDuplicatePragmas(blockDocumentPragmas);
        }

        /// <inheritdoc/>
        public NameObjectCollection GetBlockAttributesFromPragmas(IList<IBlockDocumentPragma> pragmasToImport, bool isSafetyPlc)
        {
            var blockAttributes = new NameObjectCollection();
            foreach (IBlockDocumentPragma pragma in pragmasToImport.Where(p => !p.HasSemanticWarning && !string.IsNullOrEmpty(p.BlockAttributeName)))
            {
                if (pragma.BlockAttributeName == "Safety")
                {
                    // A safety block can only be created on a safety PLC; elsewhere the pragma is ignored with a warning.
                    if (!isSafetyPlc && bool.Parse(pragma.BlockAttributeValue))
                    {
                        m_FeedbackLogger.LogWarning(FeedbackIds.IgnoreFailSafePragma, new[] { pragma.DocumentPragma.ContentString }, pragma.DocumentPragma.LineNumber);
                    }
                    // Safety is skipped whether true or false, and on a safety PLC as well, so it
                    // never becomes an entry of this collection.
                    continue;
                }
                if (pragma.BlockAttributeName == "Number")
                {
                    // The number is stored as an int and every other attribute as a string. The
                    // parse holds because the filter wrote the value with the invariant culture.
                    blockAttributes[pragma.BlockAttributeName] = int.Parse(pragma.BlockAttributeValue, CultureInfo.InvariantCulture);
                    continue;
                }
                blockAttributes[pragma.BlockAttributeName] = pragma.BlockAttributeValue;
            }
            return blockAttributes;
        }

        /// <summary>
        /// The texts of the MLC id the pragma names, by culture; false (with the error logged) where the resource file or
        /// the id in it is missing.
        /// </summary>
        private bool TryGetTexts(DocumentPragma pragma, MultiLingualTexts multiLingualText, string resourceFilePath, out IDictionary<CultureInfo, string> cultureInfos)
        {
            // Set first so the out value is null on every early return.
            cultureInfos = null;
            // Ids are matched exactly, with ordinal string equality; with no multilingual texts,
            // nothing is found.
            MultiLingualText texts = multiLingualText?.MultiLingualTextList.FirstOrDefault(text => text.Id == pragma.AttributeValue);
            if (texts == null)
            {
                // Tells a missing or unnamed resource file apart from an id that the existing file
                // lacks, so the error names the real cause.
                if (string.IsNullOrEmpty(resourceFilePath) || !File.Exists(resourceFilePath))
                {
                    m_FeedbackLogger.LogError(FeedbackIds.ResourceFileNotFound, new[] { resourceFilePath ?? string.Empty }, pragma.LineNumber);
                }
                else
                {
                    m_FeedbackLogger.LogError(FeedbackIds.MlcIdNotFoundInResourceFile, new[] { pragma.AttributeValue, resourceFilePath }, pragma.LineNumber);
                }
                return false;
            }

            // Each translation key must be a culture name that GetCultureInfo knows; a key that
            // repeats the same culture overwrites the earlier text.
            cultureInfos = new Dictionary<CultureInfo, string>();
            foreach (var translation in texts.Translations)
            {
                try
                {
                    cultureInfos[CultureInfo.GetCultureInfo(translation.Key)] = translation.Value;
                }
                catch (CultureNotFoundException)
                {
                    m_FeedbackLogger.LogError(FeedbackIds.CultureInfoNotFound, new[] { translation.Key }, pragma.LineNumber);
                    return false;
                }
            }
            return true;
        }
    }
}
