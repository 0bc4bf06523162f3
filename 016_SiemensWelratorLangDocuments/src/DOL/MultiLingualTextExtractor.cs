/*
 * Finds the resource file beside a source file, reads the multilingual text ids referenced in the
 * source and checks them against the translations stored in that file. GetResourceNodes drives the
 * work. It calls GetComment to scan the source for id attributes, testing each id with
 * IsValidMlcId, then deserializes the resource file through the YAML parser into
 * MultiLingualTexts. The ids and texts must agree in count, be unique and hold at least one
 * non-empty translation. Each translation's culture is then reconciled with the cultures loaded in
 * the culture manager, according to the import option. Problems surface as user exceptions rather
 * than as return values.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Xml;
using Siemens.Automation.Basics;
using Siemens.Automation.CommonServices;
using Siemens.Automation.DataExchange.Import;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.YamlDotNetAdapter;
using Siemens.Welrator.Lang.DBE;
using Siemens.Welrator.Lang.SharedServices.FeatureToggles;
using Siemens.Welrator.Lang.Toolbox;
using Siemens.Welrator.Lang.Documents.DOLInternal;

namespace Siemens.Welrator.Lang.Documents.DOL
{
    internal class MultiLingualTextExtractor
    {
        /// <summary>
        /// The resource file shares the source file's path and name and differs only in this
        /// extension; for example, blocks/main.awl is paired with blocks/main carrying this
        /// extension.
        /// </summary>
        const string ResExtension = ".s7res";
        private IYamlParser m_YamlParser;

        /// <summary>
        /// Attribute names whose quoted value is taken as a multilingual text id; GetComment
        /// matches them in any casing.
        /// </summary>
        private string[] MlcAttributeNames = new[]
        {
            "S7_BlockComment",
            "S7_BlockTitle",
            "S7_NetworkComment",
            "S7_NetworkTitle",
            "S7_MLC"
        };

        internal MultiLingualTextExtractor(IYamlParser yamlParser)
        {
            m_YamlParser = yamlParser;
        }

        /// <summary>
        /// Gets the resource file content object
        /// </summary>
        /// <param name="sourceFilePath">Path to the language code(.awl/.brivobex/kc) file</param>
        /// <param name="importDocumentOption">Import options</param>
        /// <param name="cultureManager">Culture manager</param>
        public MultiLingualTexts GetResourceNodes(string sourceFilePath, ImportOptions importDocumentOption, ICultureManager cultureManager)
        {
            MultiLingualTexts resourceDocument = null;
            try
            {
                string resourceFilePath = Path.ChangeExtension(sourceFilePath, ResExtension);
                string sourceFileContent = File.ReadAllText(sourceFilePath);

                // The ids come in source order with duplicates kept, so the uniqueness test below
                // can see them; a malformed id throws here, before any resource file is read.
                List<string> mlcIds = GetComment(sourceFileContent);

                string resourceFileContent = string.Empty;

                if (mlcIds.Any() && File.Exists(resourceFilePath))
                {
                    // Any failure while reading or deserializing the file, of any exception type,
                    // is reported as corrupted data.
                    try
                    {
                        resourceFileContent = File.ReadAllText(resourceFilePath);
                        // If the YAML yields no document, ToMultiLingualTexts returns an empty
                        // collection, which then fails the count check below.
                        resourceDocument = ResourceDocumentData.ToMultiLingualTexts(m_YamlParser.DeSerialize<ResourceDocumentData>(resourceFileContent));
                    }
                    catch (Exception)
                    {
                        throw new UserException("ResourceFileDataIsCorrupted", "ResourceFileDataIsCorrupted");
                    }

                    // Each source id needs one stored text. For example, three id attributes
                    // against two stored texts is reported as an inconsistency naming both paths;
                    // this check runs before the uniqueness checks.
                    if (mlcIds.Count != resourceDocument.MultiLingualTextList.Count)
                    {
                        throw new Siemens.Automation.CommonServices.UserException("InConsistencyBetweenResourceFileAndSourceFileMessage", "InConsistencyBetweenResourceFileAndSourceFileMessage", resourceFilePath, sourceFilePath);
                    }

                    // Ids repeated in the source, or texts repeated in the file, count as
                    // corrupted even when the counts match.
                    bool isValidResourceFile = mlcIds.Distinct().Count() == mlcIds.Count;

                    var mlTextList = resourceDocument.MultiLingualTextList;
                    bool hasDuplicateMlc =
                        (from MultiLingualText text in mlTextList group text by text.Id into grp where grp.Count() > 1 select grp.Key).ToList().Count > 0;

                    if (!isValidResourceFile || hasDuplicateMlc)
                    {
                        throw new UserException("ResourceFileDataIsCorrupted", "ResourceFileDataIsCorrupted");
                    }

                    // At least one translation across all texts must be non-empty; a file whose
                    // texts have no translations at all also fails here.
                    if(!resourceDocument.MultiLingualTextList.SelectMany(item => item.Translations.Values).Any(value => !string.IsNullOrEmpty(value)))
                    {
                        throw new UserException("ResourceFileDataIsCorrupted", "ResourceFileDataIsCorrupted");
                    }

                    IList<CultureInfo> allLoadedUserCultures = cultureManager.GetUsedCultures();

                    // Texts and translations are walked from the end, so that removing the current
                    // translation in update mode does not cut off entries still to be visited.
                    for (int index = resourceDocument.MultiLingualTextList.Count - 1; index >= 0; index--)
                    {
                        MultiLingualText dbeText = resourceDocument.MultiLingualTextList[index];
                        for (int translationIndex = dbeText.Translations.Count - 1; translationIndex >= 0; translationIndex--)
                        {
                            CultureInfo cultureInfo = null;

                            KeyValuePair<string, string> translation = dbeText.Translations.ElementAt(translationIndex);

                            try
                            {
                                // A key that is not a recognizable culture name marks the file as
                                // corrupted.
                                cultureInfo = new CultureInfo(translation.Key);
                            }
                            catch (CultureNotFoundException)
                            {
                                throw new UserException("ResourceFileDataIsCorrupted", "ResourceFileDataIsCorrupted");
                            }

                            // Translations in cultures the project already uses pass untouched;
                            // only other cultures are handled by the rules below.
                            if (cultureInfo != null && !allLoadedUserCultures.Contains(cultureInfo))
                            {
                                // With the feature on, Update drops the translation, Overwrite
                                // activates the culture in the project, and every other option is
                                // rejected.
                                if (FeatureCultureActivation.IsFeatureEnabled())
                                {
                                    if (importDocumentOption == ImportOptions.Update)
                                    {
                                        dbeText.Translations.Remove(translation.Key);
                                    }
                                    else if (importDocumentOption == ImportOptions.Overwrite)
                                    {
                                        // Overwrite can only add cultures the platform offers. The
                                        // used-culture list is refreshed after activation, so
                                        // later translations in the same culture pass the check
                                        // above.
                                        var availableCultures = PlatformUtilities.GetAvailableCultures();
                                        if (!availableCultures.Contains(cultureInfo))
                                        {
                                            throw new UserException("MultiLingualTextWithInvalidCulture", "MultiLingualTextWithInvalidCulture", cultureInfo.Name, resourceFilePath);
                                        }
                                        CommentUtilities.ActivateCulture(cultureManager, cultureInfo);
                                        allLoadedUserCultures = cultureManager.GetUsedCultures();
                                    }
                                    else
                                    {
                                        throw new UserException("MultiLingualTextWithInvalidDocumentOption", "MultiLingualTextWithInvalidDocumentOption", cultureInfo.Name, resourceFilePath, importDocumentOption.ToString());
                                    }
                                }
                                else
                                {
                                    // With the feature off, Override and None are rejected, and
                                    // for any other option the translation is kept as it is.
                                    if (importDocumentOption == ImportOptions.Override || importDocumentOption == ImportOptions.None)
                                    {
                                        throw new UserException("MultiLingualTextWithInvalidDocumentOption", "MultiLingualTextWithInvalidDocumentOption", cultureInfo.Name, resourceFilePath, importDocumentOption.ToString());
                                    }
                                }
                            }
                        }
                    }
                }
                else
                {
                    // Source ids without a resource file are an error that names the expected
                    // path.
                    if (mlcIds.Any() && !File.Exists(resourceFilePath))
                    {
                        throw new UserException("ResourceFileNotFoundMessage", "ResourceFileNotFoundMessage", resourceFilePath);
                    }
                    // When the source has no ids, the method returns null whether or not a
                    // resource file exists, and whatever it holds.
                    if (mlcIds.Any() == false && File.Exists(resourceFilePath))
                    {
                        resourceFileContent = File.ReadAllText(resourceFilePath);
                        if (!string.IsNullOrWhiteSpace(resourceFileContent) && resourceDocument == null)
                        {
                            return null;
                        }
                    }
                }

                return resourceDocument;
            }
            catch (XmlException)
            {
                // XML errors from anywhere in the method are reported as corrupted data; other
                // exceptions, such as a missing source file, propagate unchanged.
                throw new UserException("ResourceFileDataIsCorrupted", "ResourceFileDataIsCorrupted");
            }
        }
        
        private List<string> GetComment(string srcFileContent)
        {
            var mlcIds = new List<string>();
            // Finds every name := "value" pair anywhere in the source; the quoted value needs at
            // least one character, so an empty "" never matches.
            MatchCollection matchedMlcIdPragmaCollection = Regex.Matches(srcFileContent, @"(\w+)\s*:=\s*""([^""]+)""", RegexOptions.Multiline | RegexOptions.IgnoreCase);
            foreach (Match match in matchedMlcIdPragmaCollection)
            {
                // Pairs with other attribute names are ignored, and the value is trimmed before
                // validation, so " Id_1 " counts as "Id_1".
                if(match.Groups.Count > 0 
                    && MlcAttributeNames.Contains(match.Groups[1].Value, StringComparer.OrdinalIgnoreCase))
                {
                    string id = match.Groups[2].Value.Trim();
                    if(!IsValidMlcId(id))
                    {
                        // A value such as "my text" with a space is not an identifier, so it stops
                        // the scan with an error naming the id.
                        throw new Automation.CommonServices.UserException("FeedbackDocuments", "InvalidCustomMlcId", id);
                    }

                    mlcIds.Add(id);
                }
            }

            return mlcIds;
        }

        private bool IsValidMlcId(string mlcId)
        {
            // Requires a non-blank id that CodeGenerator.IsValidLanguageIndependentIdentifier
            // accepts; for example, "Title_1" passes and "1st" fails.
            return !string.IsNullOrWhiteSpace(mlcId)
                && System.CodeDom.Compiler.CodeGenerator.IsValidLanguageIndependentIdentifier(mlcId);
        }
    }
}
