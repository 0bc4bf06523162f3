/*
 * Drives text export and import: every public entry point opens an ExportTextDialog or
 * ImportTextDialog built on the shared ExpImpHelper, checks the chosen source and target cultures
 * with the service, narrows the texts to the chosen primary text types, and hands them to
 * ExportTexts or ImportTexts. The helper carries the state of a run: IsImport decides where the
 * final summary is filed, and the cultures, text types and error and warning counts are read from
 * it after the dialog closes. Export groups texts per primary text type into sorted lists keyed by
 * source text and reference host and passes them to the dialog's StartExport. Import looks up each
 * source text's translation through the helper, checks its length against MaxLength and writes it
 * into the target language. Exceptions in a whole run are logged through TextExportImportDebug
 * rather than thrown, and most failures for a single text become messages while the loop goes on.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.Resources;
using System.Windows.Forms;
using DevExpress.XtraEditors;
using Siemens.Welrator.Hmi.Utah.Common.Base;
using Siemens.Welrator.Hmi.Utah.Common.Services;
using Siemens.Welrator.Hmi.Utah.Common.UI.Controls;
using Siemens.Welrator.Hmi.Utah.Common.Utils.Helpers;
using Siemens.Welrator.Hmi.Utah.SystemDiagnosis;
using Siemens.Welrator.Hmi.Utah.Text;
using UI = Siemens.Welrator.Hmi.Utah.Common.UI;

namespace Siemens.Welrator.Hmi.Utah.Text.TextImportExport
{
    /// <summary>
    /// Keeps no selection state of its own: each run reads the cultures, text types and counts back
    /// from expImpHelper once its dialog has closed, so one helper instance carries a run from
    /// dialog to summary.
    /// </summary>
    public class TextImExportClient
    {
        /// <summary>
        /// Handed to every dialog created here and read afterwards for SourceCultureInfo,
        /// TargetCultureInfo, TextTypen and the error and warning counts; its IsImport flag decides
        /// where SendMessage files the summary.
        /// </summary>
        private ExpImpHelper expImpHelper;
        /// <summary>
        /// Passed to both dialogs and to the FormattedTextUtils calls that swap Guids and names
        /// inside formatted texts.
        /// </summary>
        private IContext context;
        /// <summary>
        /// Supplies the text collections, the primary text types they contain, the language lists,
        /// the culture check and the resource strings used for messages.
        /// </summary>
        private ITextExportImportService textExportImportService;

        /// <summary>
        /// Stores the three collaborators as given; no argument is checked here.
        /// </summary>
        public TextImExportClient(ExpImpHelper expImpHelper, IContext context, ITextExportImportService service)
        {
            this.expImpHelper = expImpHelper;
            this.context = context;
            this.textExportImportService = service;
        }

        /// <summary>
        /// Runs an export over whatever collection the service returns for all texts.
        /// </summary>
        public bool DoExport()
        {
            return this.DoExport(this.textExportImportService.GetAllTextExportImportCollection());
        }

        /// <summary>
        /// Variant for a plain list of texts and the object that owns them: the language list is
        /// parsed from the owner's language string, the preselected culture comes from its editing
        /// language, and texts are narrowed with FilterCollection instead of service.GetTexts.
        /// Returns false when either argument is null, when the dialog is not closed with OK, or
        /// when the culture check fails.
        /// </summary>
        public bool DoExport(IList textsToExport, IHmiObjects textExportManager)
        {
            bool returnValue = false;
            this.expImpHelper.IsImport = false;

            try
            {
                // Null input returns false without showing a dialog or writing any message.
                if (textsToExport != null && textExportManager != null)
                {
                    StringCollection selectedTextTypes;

                    // find out the primary text types contained in the exportable texts
                    StringCollection primaryTextTypes = this.textExportImportService.GetContainedPrimaryTextTypes(textsToExport);

                    // build languages list
                    string[] languages = this.textExportImportService.GetUtahS7LanguagesString(textExportManager).Split(new string[] { Environment.NewLine }, StringSplitOptions.None);
                    List<CultureInfo> languageList = new List<CultureInfo>();

                    if (languages.Length != 0)
                    {
                        // The language string holds one name per line; Split with
                        // StringSplitOptions.None keeps empty entries, so a trailing newline
                        // yields a final empty name, and any name for which GetCultureInfo returns
                        // null is left out of languageList.
                        foreach (string languageName in languages)
                        {
                            CultureInfo culture = expImpHelper.GetCultureInfo(languageName);
                            if (culture != null)
                            {
                                languageList.Add(culture);
                            }
                        }
                    }

                    // try to get current editing culture to pre-select in import/export dialog (to mimic old text window behavior)
                    int selectCultureIndex = -1;
                    // Only an ITextManager exposes a language manager; for any other owner
                    // selectCultureIndex stays -1.
                    ITextManager textExportManagerTmp = textExportManager as ITextManager;
                    if (textExportManagerTmp != null)
                    {
                        ILanguage editingLanguage = textExportManagerTmp.LanguageManager.EditingLanguage;
                        // IndexOf compares cultures by equality, so the editing language is
                        // preselected only when its culture is in languageList; otherwise the
                        // index is -1. Example: list [de-DE, en-US] with editing culture en-US
                        // gives index 1.
                        selectCultureIndex = languageList.IndexOf(editingLanguage.CultureInfo);
                    }

                    // The cultures checked below are read from the helper after the dialog closes,
                    // while the text types are read from the dialog itself.
                    ExportTextDialog exportDialog = new ExportTextDialog(this.context, primaryTextTypes, languageList, expImpHelper, selectCultureIndex);

                    // let the user select the primary text types to export
                    if (exportDialog.ShowDialog() == DialogResult.OK)
                    {
                        selectedTextTypes = exportDialog.SelectedTextTypes;
                        // When the service rejects the culture pair nothing is exported and the
                        // run returns false, but the summary below is still sent.
                        if (this.textExportImportService.CheckSourceAndTargetCultures(this.expImpHelper.SourceCultureInfo, this.expImpHelper.TargetCultureInfo))
                        {
                            if (selectedTextTypes == null)
                            {
                                // Only a null selection lands here; an empty selection continues
                                // below and, if its converted types are empty too, ends in the
                                // NoTextObjectsForExport message and false.
                                ErrorService.AddMessage(this, OutputChannels.File, (int)OutputViewCategory.None, MessageLevels.Error, this.textExportImportService.ResourceManager.GetString("UnableToObtainProjectTextTypes"), null, null, null);
                            }
                            else
                            {
                                // The target culture is passed as null, so only the source
                                // language has to exist in the manager and only texts with
                                // non-empty source content are kept; target content is read later
                                // in ExportTexts.
                                IList filteredCollection = FilterCollection(textExportManager as ITextManager, textsToExport, selectedTextTypes, this.expImpHelper.SourceCultureInfo, null);
                                // ExportTexts returns true whenever the filtered list is
                                // non-empty, even if every text in it is later skipped.
                                returnValue = this.ExportTexts(filteredCollection, this.expImpHelper.SourceCultureInfo, this.expImpHelper.TargetCultureInfo, exportDialog);
                            }
                        }

                        // Sent after every OK, also when the culture check failed; categoryFlag 1
                        // with IsImport false files it under TextExport, using the helper's error
                        // and warning counts.
                        SendMessage(MessageLevels.Error, this.expImpHelper.CreateResultString(TextTranslationEnum.ExportedCompleted.ToString(), this.expImpHelper.ErrorCount, this.expImpHelper.WarningCount), 1);
                    }
                }
            }
            catch (Exception ex)
            {
                // Any exception ends the run here instead of reaching the caller; the return value
                // is whatever had been assigned before the throw.
                TextExportImportDebug.LogException(this, ex);
            }

            return returnValue;
        }

        /// <summary>
        /// Exports all text of the editing language to target language.
        /// </summary>
        public bool DoExport(StringCollection primaryTextTypesToExport)
        {
            // Forwards the full collection and the given types to the two-argument overload.
            return this.DoExport(this.textExportImportService.GetAllTextExportImportCollection(), primaryTextTypesToExport);
        }

        /// <summary>
        /// Exports all text of the editing language to target language.
        /// </summary>
        /// <param name="textExportImportCollection">contains text objects, which have to be exported</param>
        public bool DoExport(ITextExportImportCollection textExportImportCollection, StringCollection primaryTextTypesToExport)
        {
            bool returnValue = false;
            this.expImpHelper.IsImport = false;
            try
            {
                // A null or empty collection returns false without a dialog; the import overloads,
                // by contrast, reject only null.
                if (textExportImportCollection != null && textExportImportCollection.Count > 0)
                {
                    StringCollection selectedTextTypes;

                    // find out the primary text types contained in the exportable texts
                    StringCollection primaryTextTypes = this.textExportImportService.GetContainedPrimaryTextTypes(textExportImportCollection);

                    // build languages list
                    List<CultureInfo> languageList;
                    int selectCultureIndex;
                    // Language list and preselected index come from the service in one call based
                    // on the collection, rather than from a parsed language string as in the IList
                    // overload.
                    this.textExportImportService.GetUtahS7LanguagesString(textExportImportCollection, out languageList, out selectCultureIndex);

                    ExportTextDialog exportDialog = new ExportTextDialog(this.context, primaryTextTypes, languageList, expImpHelper, selectCultureIndex);

                    // let the user select the primary text types to export
                    if (exportDialog.ShowDialog() == DialogResult.OK)
                    {
                        selectedTextTypes = exportDialog.SelectedTextTypes;
                        if (this.textExportImportService.CheckSourceAndTargetCultures(this.expImpHelper.SourceCultureInfo, this.expImpHelper.TargetCultureInfo))
                        {
                            if (selectedTextTypes == null)
                            {
                                ErrorService.AddMessage(this, OutputChannels.File, (int)OutputViewCategory.None, MessageLevels.Error, this.textExportImportService.ResourceManager.GetString("UnableToObtainProjectTextTypes"), null, null, null);
                            }
                            else
                            {
                                // With a null target culture the service selects by source culture
                                // and the chosen text types; its result goes straight to
                                // ExportTexts without FilterCollection.
                                IList exportableCollection = this.textExportImportService.GetTexts(this.expImpHelper.SourceCultureInfo, null, selectedTextTypes, textExportImportCollection);
                                returnValue = this.ExportTexts(exportableCollection, this.expImpHelper.SourceCultureInfo, this.expImpHelper.TargetCultureInfo, exportDialog);
                            }
                        }

                        // The summary is sent whether or not any text was exported, as in the
                        // other export overloads.
                        SendMessage(MessageLevels.Error, this.expImpHelper.CreateResultString(TextTranslationEnum.ExportedCompleted.ToString(), this.expImpHelper.ErrorCount, this.expImpHelper.WarningCount), 1);
                    }
                }
            }
            catch (Exception ex)
            {
                TextExportImportDebug.LogException(this, ex);
            }

            return returnValue;
        }

        /// <summary>	
        /// Export of texts depends on selected languages
        /// </summary>
        public bool DoExport(ITextExportImportCollection textExportImportCollection)
        {
            // Follows the same steps as the two-argument overload: dialog, culture check, GetTexts
            // with a null target, ExportTexts, then the summary.
            bool returnValue = false;
            // Every export overload sets IsImport to false, so an earlier import does not file
            // the export's messages under the import category.
            this.expImpHelper.IsImport = false;
            try
            {
                if (textExportImportCollection != null && textExportImportCollection.Count > 0)
                {
                    StringCollection selectedTextTypes;

                    // find out the primary text types contained in the exportable texts
                    StringCollection primaryTextTypes = this.textExportImportService.GetContainedPrimaryTextTypes(textExportImportCollection);

                    // build languages list
                    List<CultureInfo> languageList;
                    int selectCultureIndex;
                    this.textExportImportService.GetUtahS7LanguagesString(textExportImportCollection, out languageList, out selectCultureIndex);

                    ExportTextDialog exportDialog = new ExportTextDialog(this.context, primaryTextTypes, languageList, expImpHelper, selectCultureIndex);

                    // let the user select the primary text types to export
                    if (exportDialog.ShowDialog() == DialogResult.OK)
                    {
                        selectedTextTypes = exportDialog.SelectedTextTypes;
                        if (this.textExportImportService.CheckSourceAndTargetCultures(this.expImpHelper.SourceCultureInfo, this.expImpHelper.TargetCultureInfo))
                        {
                            if (selectedTextTypes == null)
                            {
                                ErrorService.AddMessage(this, OutputChannels.File, (int)OutputViewCategory.None, MessageLevels.Error, this.textExportImportService.ResourceManager.GetString("UnableToObtainProjectTextTypes"), null, null, null);
                            }
                            else
                            {
                                IList exportableCollection = this.textExportImportService.GetTexts(this.expImpHelper.SourceCultureInfo, null, selectedTextTypes, textExportImportCollection);
                                returnValue = this.ExportTexts(exportableCollection, this.expImpHelper.SourceCultureInfo, this.expImpHelper.TargetCultureInfo, exportDialog);
                            }
                        }

                        SendMessage(MessageLevels.Error, this.expImpHelper.CreateResultString(TextTranslationEnum.ExportedCompleted.ToString(), this.expImpHelper.ErrorCount, this.expImpHelper.WarningCount), 1);
                    }
                }
            }
            catch (Exception ex)
            {
                TextExportImportDebug.LogException(this, ex);
            }

            return returnValue;
        }

        #region import

        /// <summary>
        /// Import of texts depends on the selection in the language column
        /// </summary>
        public bool DoImport()
        {
            // Imports into whatever collection the service returns for all texts.
            return this.DoImport(this.textExportImportService.GetAllTextExportImportCollection());
        }

        /// <summary>
        /// Import of texts depends on the selection in the language column
        /// </summary>
        public bool DoImport(ITextExportImportCollection textExportImportCollection)
        {
            bool returnValue = false;
            // Set before the dialog opens so that the summary of this run is filed under
            // TextImport.
            this.expImpHelper.IsImport = true;
            try
            {
                // Unlike the export overloads, an empty collection still opens the import dialog;
                // only null is rejected.
                if (textExportImportCollection != null)
                {
                    // find out the primary text types contained in the exportable texts
                    this.expImpHelper.PrimaryTextTypes = this.textExportImportService.GetContainedPrimaryTextTypes(textExportImportCollection);

                    // PrimaryTextTypes is stored on the helper before the dialog is built, since
                    // the dialog receives only the context and the helper.
                    ImportTextDialog importDialog = new ImportTextDialog(this.context, expImpHelper);

                    DialogResult result = importDialog.ShowDialog();
                    // Only OK imports; Ignore just sends the summary, and any other result returns
                    // false with no message.
                    if (result == DialogResult.OK)
                    {
                        // user has selection some primary text types where import
                        StringCollection selectedTextTypes = expImpHelper.GetTextTypesCollection(expImpHelper.TextTypen, expImpHelper.PrimaryTextTypes);

                        DateTime importStartTime = DateTime.Now;
                        // Same culture check as in export; on failure nothing is written, but the
                        // summary is still sent.
                        if (this.textExportImportService.CheckSourceAndTargetCultures(this.expImpHelper.SourceCultureInfo, this.expImpHelper.TargetCultureInfo))
                        {
                            if (selectedTextTypes == null)
                            {
                                ErrorService.AddMessage(this, OutputChannels.File, (int)OutputViewCategory.None, MessageLevels.Error, this.textExportImportService.ResourceManager.GetString("UnableToObtainProjectTextTypes"), null, null, null);
                            }
                            else
                            {
                                // Languages are ensured only in the first entry whose manager is a
                                // text object, then the loop stops. Example: entries whose
                                // managers are [other, text, text] get the check on the second
                                // entry only.
                                foreach (object obj in textExportImportCollection)
                                {
                                    TextExportImportData data = obj as TextExportImportData;
                                    if (data != null && data.TextExportImportManager != null && data.TextExportImportManager.HmiType == TypeResolver.TextObject)
                                    {
                                        // at least one text file (i.e. manager) is selected, so check and possibly create require languages
                                        expImpHelper.CheckCreateLanguage(data.TextExportImportManager as ITextManager, expImpHelper.SourceCultureInfo);
                                        expImpHelper.CheckCreateLanguage(data.TextExportImportManager as ITextManager, expImpHelper.TargetCultureInfo);
                                        break;
                                    }
                                }

                                // Unlike export, the target culture is passed as well as the
                                // source culture.
                                IList collection = this.textExportImportService.GetTexts(this.expImpHelper.SourceCultureInfo, this.expImpHelper.TargetCultureInfo, selectedTextTypes, textExportImportCollection);
                                // The result is true whenever the selected list is non-empty,
                                // regardless of how many translations were found.
                                returnValue = this.ImportTexts(collection, this.expImpHelper.SourceCultureInfo, this.expImpHelper.TargetCultureInfo);
                            }
                        }

                        TimeSpan span = DateTime.Now - importStartTime;
                        SendMessage(MessageLevels.Error, this.expImpHelper.CreateResultString(TextTranslationEnum.ImportCompleted.ToString(), this.expImpHelper.ErrorCount, this.expImpHelper.WarningCount), 1);
                    }
                    else if (result == DialogResult.Ignore)
                    {
                        // Ignore sends the summary without importing anything, and the method
                        // returns false.
                        SendMessage(MessageLevels.Error, this.expImpHelper.CreateResultString(TextTranslationEnum.ImportCompleted.ToString(), this.expImpHelper.ErrorCount, this.expImpHelper.WarningCount), 1);
                    }
                }
            }
            catch (Exception ex)
            {
                TextExportImportDebug.LogException(this, ex);
            }

            return returnValue;
        }

        /// <summary>
        /// Import of texts depends on the selection in the language column
        /// </summary>
        /// <param name="textsToImport">TextsToImport</param>
        /// <param name="textImportManager">TextImportManager</param>
        /// <returns>True if end of import successful</returns>
        public bool DoImport(IList textsToImport, IHmiObjects textImportManager)
        {
            // Variant for a plain list and its owning object: languages are ensured on that object
            // directly, and texts are narrowed with FilterCollection, which here also requires the
            // target language.
            bool returnValue = false;
            this.expImpHelper.IsImport = true;

            try
            {
                // A null list or owner returns false with no dialog; an empty list still opens the
                // dialog.
                if (textsToImport != null && textImportManager != null)
                {
                    // find out the primary text types contained in the exportable texts
                    this.expImpHelper.PrimaryTextTypes = this.textExportImportService.GetContainedPrimaryTextTypes(textsToImport);

                    ImportTextDialog importDialog = new ImportTextDialog(this.context, expImpHelper);

                    DialogResult result = importDialog.ShowDialog();
                    if (result == DialogResult.OK)
                    {
                        // user has selection some primary text types where import
                        StringCollection selectedTextTypes = expImpHelper.GetTextTypesCollection(expImpHelper.TextTypen, expImpHelper.PrimaryTextTypes);

                        DateTime importStartTime = DateTime.Now;
                        if (this.textExportImportService.CheckSourceAndTargetCultures(this.expImpHelper.SourceCultureInfo, this.expImpHelper.TargetCultureInfo))
                        {
                            if (selectedTextTypes == null)
                            {
                                ErrorService.AddMessage(this, OutputChannels.File, (int)OutputViewCategory.None, MessageLevels.Error, this.textExportImportService.ResourceManager.GetString("UnableToObtainProjectTextTypes"), null, null, null);
                            }
                            else
                            {
                                // Languages are created before filtering because FilterCollection
                                // returns an empty list when the manager lacks the source or the
                                // target culture.
                                if (textImportManager.HmiType == TypeResolver.TextObject)
                                {
                                    // Check and possibly create required languages.
                                    expImpHelper.CheckCreateLanguage(textImportManager as ITextManager, expImpHelper.SourceCultureInfo);
                                    expImpHelper.CheckCreateLanguage(textImportManager as ITextManager, expImpHelper.TargetCultureInfo);
                                }

                                // When the owner is not an ITextManager, the cast gives null and
                                // FilterCollection returns an empty list, which ImportTexts
                                // reports as NoTextObjectsForImport.
                                IList collection = FilterCollection(textImportManager as ITextManager, textsToImport, selectedTextTypes, expImpHelper.SourceCultureInfo, expImpHelper.TargetCultureInfo);
                                returnValue = this.ImportTexts(collection, this.expImpHelper.SourceCultureInfo, this.expImpHelper.TargetCultureInfo);
                            }
                        }

                        TimeSpan span = DateTime.Now - importStartTime;
                        SendMessage(MessageLevels.Error, this.expImpHelper.CreateResultString(TextTranslationEnum.ImportCompleted.ToString(), this.expImpHelper.ErrorCount, this.expImpHelper.WarningCount), 1);
                    }
                    else if (result == DialogResult.Ignore)
                    {
                        // As in the other import overload, Ignore only reports the summary.
                        SendMessage(MessageLevels.Error, this.expImpHelper.CreateResultString(TextTranslationEnum.ImportCompleted.ToString(), this.expImpHelper.ErrorCount, this.expImpHelper.WarningCount), 1);
                    }
                }
            }
            catch (Exception ex)
            {
                TextExportImportDebug.LogException(this, ex);
            }

            return returnValue;
        }
        #endregion

        /// <summary>
        /// Localizes a control tree from this class's resources, depth-first: a GroupPanel always
        /// gets its Title from the key "&lt;Name&gt;.Text", and any other control gets its Text
        /// only when it is empty. Example: a GroupPanel named gpSource reads "gpSource.Text"; a
        /// missing key makes GetString return null, which is assigned as is.
        /// </summary>
        internal static void ApplyResource(Control parent)
        {
            GroupPanel gp = parent as GroupPanel;
            if (gp != null)
            {
                gp.Title = rm.GetString(gp.Name + ".Text");
            }
            else
            {
                if (string.IsNullOrEmpty(parent.Text))
                {
                    parent.Text = rm.GetString(parent.Name + ".Text");
                }
            }

            if (parent.Controls != null && parent.Controls.Count > 0)
            {
                foreach (Control control in parent.Controls)
                {
                    ApplyResource(control);
                }
            }
        }

        /// <summary>
        /// Resources are looked up under this type's full name in its assembly; the field is
        /// static, so ApplyResource can run without an instance.
        /// </summary>
        private static readonly ResourceManager rm = new ResourceManager(typeof(TextImExportClient));

        /// <summary>
        /// Null or empty text sends nothing. A categoryFlag of 0 selects OutputViewCategory.None,
        /// and any other value picks TextImport or TextExport from IsImport; every call in this
        /// class passes 1.
        /// </summary>
        private void SendMessage(MessageLevels level, string bsErrorInfo, int categoryFlag)
        {
            if (bsErrorInfo != null && bsErrorInfo != string.Empty)
            {
                OutputViewCategory category;
                if (categoryFlag == 0)
                {
                    category = OutputViewCategory.None;
                }
                else
                {
                    category = this.expImpHelper.IsImport ? OutputViewCategory.TextImport : OutputViewCategory.TextExport;
                }

                ErrorService.AddMessage(this, OutputChannels.File, (int)category, level, bsErrorInfo, string.Empty);
            }
        }

        /// <summary>
        /// Groups the exportable texts by primary text type into sorted lists that map an
        /// ExportParams key, built from source text and reference host, to the translation, then
        /// hands them to the dialog's StartExport. Returns true when the input list has any items,
        /// even if each one is skipped; a null culture or list gives false and the
        /// NoTextObjectsForExport message.
        /// </summary>
        private bool ExportTexts(IList listAllObjects, CultureInfo sourceCultureInfo, CultureInfo targetCultureInfo, ExportTextDialog exportForm)
        {
            int allObjectsCount = 0;

            if (sourceCultureInfo != null && targetCultureInfo != null && listAllObjects != null)
            {
                Dictionary<string, SortedList<ExportParams, string>> textsPerTextFile = new Dictionary<string, SortedList<ExportParams, string>>();

                // count exported translations
                int expTranslationsCount = 0;
                allObjectsCount = listAllObjects.Count;

                // Fill collection with all objects corresponding to primary text type from targetCulture
                for (int i = 0; i < allObjectsCount; i++)
                {
                    string displayText = string.Empty;

                    try
                    {
                        // Items that are not IBaseText are skipped without any message.
                        IBaseText baseText = listAllObjects[i] as IBaseText;
                        if (baseText == null)
                        {
                            continue;
                        }

                        // Texts are read by culture name through the indexer; a null value in
                        // either language skips the item below, also without a message.
                        displayText = baseText[sourceCultureInfo.Name];
                        string translationText = baseText[targetCultureInfo.Name];

                        // Newlines in multiline texts become '\n' in both source and translation,
                        // so different newline forms of the same text produce equal keys.
                        if (baseText.IsMultiline)
                        {
                            displayText = FormattedTextUtils.ReplaceAnyNewline(displayText, "\n");
                            translationText = FormattedTextUtils.ReplaceAnyNewline(translationText, "\n");
                        }

                        // A text whose type has no primary text type (null) is skipped as well.
                        string primaryTextType = this.textExportImportService.ConvertUtahTextTypeToPrimaryTextType(baseText.TextType);
                        if (displayText != null && translationText != null && primaryTextType != null)
                        {
                            // create list for each selected primary text type from exportable texts
                            if (!textsPerTextFile.ContainsKey(primaryTextType))
                            {
                                // Each primary text type gets its own sorted list, created on
                                // first use; for formatted texts the key's source text has Guids
                                // replaced by names.
                                textsPerTextFile[primaryTextType] = new SortedList<ExportParams, string>();
                            }

                            // Get text (plaintext and referenceHost) which must be exported.
                            ExportParams textToExport = baseText.IsFormattedText ?
                            new ExportParams(FormattedTextUtils.ReplaceGuidByName(displayText, this.context), baseText.ReferenceHost) :
                            new ExportParams(displayText, baseText.ReferenceHost);

                            // avoid entering multiple versions of the same key
                            if (!textsPerTextFile[primaryTextType].ContainsKey(textToExport))
                            {
                                // For formatted texts, an empty translation is replaced by the
                                // name-substituted source text, and a non-empty one gets the same
                                // Guid-to-name replacement, so both columns use names.
                                if (baseText.IsFormattedText)
                                {
                                    bool noTranslation = true;
                                    IFormattedBaseText formatedBaseText = baseText as IFormattedBaseText;

                                    if (formatedBaseText != null)
                                    {
                                        // count fragments which have translation:
                                        // if translation has at least one fragment with content, then this translation is no empty.
                                        noTranslation = true;
                                        // The translation counts as present only if some fragment
                                        // is exactly of type TextFragment, not a subclass, with
                                        // non-empty Text; the first such fragment ends the search.
                                        foreach (object fragment in formatedBaseText.GetTextFragments(targetCultureInfo.Name))
                                        {
                                            TextFragment textFragment = fragment as TextFragment;
                                            if (textFragment != null && (textFragment != null) && (textFragment.GetType() == typeof(TextFragment) && textFragment.Text.Length > 0))
                                            {
                                                // at least on e fragment has content, so the translation is no empty
                                                noTranslation = false;
                                                break;
                                            }
                                        }
                                    }
                                    else
                                    {
                                        // Formatted texts that are not IFormattedBaseText are
                                        // judged by GetContent: exactly string.Empty means no
                                        // translation.
                                        if (baseText.GetContent(targetCultureInfo.Name) == string.Empty)
                                        {
                                            noTranslation = true;
                                        }
                                        else
                                        {
                                            noTranslation = false;
                                        }
                                    }

                                    if (noTranslation)
                                    {
                                        // Example: source "Start" with an empty target exports the
                                        // pair ("Start", "Start").
                                        translationText = textToExport.SourceText;
                                    }
                                    else
                                    {
                                        translationText = FormattedTextUtils.ReplaceGuidByName(translationText, this.context);
                                    }
                                }

                                // SortedList.Add throws on a duplicate key, so the ContainsKey
                                // check above keeps only the first text per key and type. Example:
                                // two texts with source "On" and the same reference host under one
                                // type are exported once, with the first text's translation.
                                textsPerTextFile[primaryTextType].Add(textToExport, translationText);
                                expTranslationsCount++;
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        // These two exceptions are rethrown; any other failure for one text
                        // becomes a Trace message with its source text, and the loop goes on.
                        if (ex is System.OutOfMemoryException || ex is System.StackOverflowException)
                        {
                            throw;
                        }

                        // Error of the texts display name: will not export this text
                        ErrorService.AddMessage(this, OutputChannels.File, (int)OutputViewCategory.None, MessageLevels.Trace, new MultiLanguageString("InvalidTextForExport", typeof(ITextExportImportService), displayText, ex.Message), null);
                    }
                }

                // export the sorted list (thread or not)
                exportForm.StartExport(textsPerTextFile);
            }

            if (allObjectsCount == 0)
            {
                // Note: if this count is zero then no error is displayed
                ErrorService.AddMessage(this, OutputChannels.File, (int)OutputViewCategory.None, MessageLevels.Error, this.textExportImportService.ResourceManager.GetString("NoTextObjectsForExport"), null);
            }

            return allObjectsCount > 0;
        }

        /// <summary>
        /// Filter for collection with texts with existing selectedPrimaryTextTypes and conform source and target languages
        /// </summary>
        /// <param name="textManager">Text manager</param>
        /// <param name="listToFilter">List to filter</param>
        /// <param name="collectionSelectedPrimaryTextTypes">Filtered text types</param>
        /// <param name="targetCultureInfo">Target language</param>
        /// <returns>Filtered dictionary with texts</returns>
        [SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes", Justification = "Any error generates error message explicitly")]
        private IList FilterCollection(ITextManager textManager, IList listToFilter, StringCollection collectionSelectedPrimaryTextTypes, CultureInfo sourceCultureInfo, CultureInfo targetCultureInfo)
        {
            // Always returns a new list, never null. It stays empty when the manager, its language
            // manager or its language list is null, when the source culture is null or unknown to
            // the manager, when a given target culture is unknown, or when the list or the
            // converted types are empty; a null target skips the target check.
            ArrayList newFilteredCollection = new ArrayList();

            if (textManager?.LanguageManager?.GetLanguages() != null && sourceCultureInfo != null)
            {
                ILanguage languageSource = textManager.LanguageManager.GetLanguages().GetLangague(sourceCultureInfo.Name);

                if (languageSource != null)
                {
                    if (targetCultureInfo == null || (targetCultureInfo != null && textManager.LanguageManager.GetLanguages().GetLangague(targetCultureInfo.Name) != null))
                    {
                        // Languages are looked up by culture name, but the texts are indexed with
                        // the found language's own Name.
                        string sourceLanguageName = languageSource.Name;
                        // Primary types chosen in the dialog are converted back to the manager's
                        // text types so that they compare with IBaseText.TextType.
                        StringCollection collectionSelectedTextTypes = this.textExportImportService.ConvertPrimaryTextTypeToUtahTextType(collectionSelectedPrimaryTextTypes);

                        if (listToFilter != null && listToFilter.Count > 0 && collectionSelectedTextTypes != null && collectionSelectedTextTypes.Count > 0)
                        {
                            // go through all
                            foreach (object dict in listToFilter)
                            {
                                IBaseText text = dict as IBaseText;
                                if ((text != null) && collectionSelectedTextTypes.Contains(text.TextType))
                                {
                                    // this one has selected text type, so now check content
                                    string sourceText = text[sourceLanguageName];
                                    // Only source content is checked: a text with non-empty source
                                    // and empty target is kept, while a text with empty source is
                                    // dropped. Example: source "Stop" is kept, source "" is
                                    // dropped.
                                    if (sourceText != null && sourceText != string.Empty)
                                    {
                                        newFilteredCollection.Add(text);
                                    }
                                }
                            }
                        }
                    }
                }
            }

            return newFilteredCollection;
        }

        /// <summary>
        /// Writes a translation into the target language for each text, looking it up through the
        /// helper by primary text type and source text; translations that exceed MaxLength or
        /// cannot be found are reported instead of written. Returns true when the input list has
        /// any items.
        /// </summary>
        [SuppressMessage("Microsoft.Design", "CA1305:SpecifyIFormatProvider", MessageId = "System.String.Format(System.String,System.Object,System.Object)", Justification = "CurrentCulture is used")]
        [SuppressMessage("Microsoft.Maintainability", "CA1502:AvoidExcessiveComplexity", Justification = "Not changed codestructure, may be next import designer")]
        [SuppressMessage("Microsoft.Usage", "CA2200:RethrowToPreserveStackDetails", Justification = "From business logic")]
        [SuppressMessage("Microsoft.Usage", "CA2202:Do not dispose objects multiple times", Justification = "From business logic")]
        [SuppressMessage("Microsoft.Design", "CA2000:DisposeObjectsBeforeLosingScope", Justification = "False positive message")]
        private bool ImportTexts(IList listAllObjects, CultureInfo sourceCultureInfo, CultureInfo targetCultureInfo)
        {
            int allObjectsCount = 0;
            if (sourceCultureInfo != null && targetCultureInfo != null && listAllObjects != null)
            {
                allObjectsCount = listAllObjects.Count;
                // Holds the previous item's primary type so that a header message is written each
                // time the type changes. Example: types A, A, B, A give three headers, so a list
                // grouped by type gives one header per type.
                string lastPrimaryTextType = string.Empty;

                for (int i = 0; i < allObjectsCount; i++)
                {
                    // Declared outside the try so the catch blocks can put it in their messages; a
                    // failure before the lookup shows it as empty text.
                    string translationText = null;

                    try
                    {
                        IBaseText baseText = listAllObjects[i] as IBaseText;

                        string primaryTextType = this.textExportImportService.ConvertUtahTextTypeToPrimaryTextType(baseText.TextType);
                        if (!lastPrimaryTextType.Equals(primaryTextType))
                        {
                            ErrorService.AddMessage(this, OutputChannels.File, (int)OutputViewCategory.TextImport, MessageLevels.Error, this.expImpHelper.CreateResultString(TextTranslationEnum.Imported.ToString(), primaryTextType), null);
                            lastPrimaryTextType = primaryTextType;
                        }

                        // Check for vaild HmiObject and then assign translated text
                        if (baseText != null)
                        {
                            string sourceText = baseText[sourceCultureInfo.Name];
                            // Source newlines become '\n' for multiline texts and a space
                            // otherwise; if that changes the text, the cleaned text is written
                            // back to the source language. Example: a single-line
                            // "Motor<CR><LF>On" is stored as "Motor On".
                            string cleanedSourceText = FormattedTextUtils.ReplaceAnyNewline(sourceText, baseText.IsMultiline ? "\n" : " ");
                            if (sourceText != cleanedSourceText)
                            {
                                sourceText = cleanedSourceText;
                                baseText[sourceCultureInfo.Name] = sourceText;
                            }

                            string sourceTextExchange;

                            // Formatted source text gets names in place of Guids so that the
                            // lookup key matches the source text that export wrote out.
                            if (baseText.IsFormattedText)
                            {
                                // translation is a formatted text: replace Guids by name in source text
                                sourceTextExchange = FormattedTextUtils.ReplaceGuidByName(sourceText, this.context);
                            }
                            else
                            {
                                // translation source text contains no substitutions: source text is used as is
                                sourceTextExchange = sourceText;
                            }

                            // The helper lookup uses the primary type, the name-substituted source
                            // text and the source culture's DisplayName.
                            if (this.expImpHelper != null)
                            {
                                // get translation in setup configured format.
                                // translation does not contain Guids: text was replaced by name and so the translation will be based on name additionally.
                                translationText = this.expImpHelper.GetTranslationText(primaryTextType, sourceTextExchange, sourceCultureInfo.DisplayName);

                                // If translation text is string empty and source text is not, then let it null
                                // that entry will count as missing translation
                                if (translationText != null && translationText == string.Empty && sourceTextExchange != string.Empty)
                                {
                                    // An empty translation for a non-empty source counts as
                                    // missing; an empty source with an empty translation stays an
                                    // empty translation.
                                    translationText = null;
                                }

                                // Fallback for formatted texts without a match: the plain text is
                                // looked up only when the source has at least one fragment and
                                // every fragment is exactly a TextFragment, and any result is
                                // wrapped back into formatted text. A source with no fragments, or
                                // with any other fragment type, keeps the translation null.
                                if (translationText == null && baseText.IsFormattedText)
                                {
                                    IFormattedBaseText formatedBaseText = baseText as IFormattedBaseText;
                                    if (formatedBaseText != null)
                                    {
                                        // count fragments (of source language): if translation has no fragments,
                                        // then there is no possibility for match (fragment("text") and text(plattext framgent) are different)
                                        bool plainTextFragments = false;
                                        foreach (object fragment in formatedBaseText.GetTextFragments(sourceCultureInfo.Name))
                                        {
                                            plainTextFragments = true;
                                            TextFragment textFragment = fragment as TextFragment;
                                            if (textFragment == null || (textFragment.GetType() != typeof(TextFragment)))
                                            {
                                                plainTextFragments = false;
                                                break;
                                            }
                                        }

                                        if (plainTextFragments)
                                        {
                                            string formattedTextPlain = string.Empty;
                                            using (FormattedTextXmlReader reader = new FormattedTextXmlReader(baseText[sourceCultureInfo.Name]))
                                            {
                                                formattedTextPlain = reader.GetPlainText(this.context);
                                            }

                                            // get translation in setup configured format.
                                            // translation does not contain Guids: text was replaced by name and so the translation will be based on name additionally.
                                            translationText = this.expImpHelper.GetTranslationText(primaryTextType, formattedTextPlain, sourceCultureInfo.DisplayName);

                                            // If translation text is string empty and source text is not, then let it null
                                            // that entry will count as missing translation
                                            if (translationText == null || (translationText == string.Empty && sourceTextExchange != string.Empty))
                                            {
                                                // Here both a null and an empty translation (for a
                                                // non-empty source) end as missing.
                                                translationText = null;
                                            }
                                            else
                                            {
                                                // convert to formatted type directly
                                                translationText = FormattedTextXmlWriter.PlainTextToFormattedText(translationText);
                                            }
                                        } // else: translation source text contains fragments with type other than plainText (e.g. XRef, too), but translation has not
                                    }
                                }
                            }

                            if (translationText != null)
                            {
                                int maxLength = baseText.MaxLength;
                                // The length starts at maxLength, so the check below passes unless
                                // a length is actually computed. Example: maxLength 0 leaves it at
                                // 0 and any translation is assigned; maxLength 10 with a plain
                                // translation of length 12 reports TheTextIsTooLong and leaves the
                                // target unchanged.
                                int lengthOfTranslation = maxLength;

                                // The translation gets the same newline rule as the source text.
                                translationText = FormattedTextUtils.ReplaceAnyNewline(translationText, baseText.IsMultiline ? "\n" : " ");
                                // Formatted translations get names turned back into Guids before
                                // the length is measured; an empty result skips the measurement
                                // and passes the check.
                                if (baseText.IsFormattedText)
                                {
                                    // translation Guids of the translation and replace name by Guid (if the name belongs to a subtextObject)
                                    translationText = FormattedTextUtils.ReplaceNameByGuid(translationText, this.context);

                                    // calculate length of translation for check next
                                    if (translationText != string.Empty)
                                    {
                                        using (FormattedTextXmlReader reader = new FormattedTextXmlReader(translationText))
                                        {
                                            // Malformed XML makes the reader throw an
                                            // XmlException, which is caught below as
                                            // InvalidXMLFormattedText for this text only.
                                            IList fragments = reader.ReadFormattedTextXml();

                                            if (maxLength > 0)
                                            {
                                                // calculate length of translation
                                                lengthOfTranslation = 0;
                                                // The length of a formatted translation is the sum
                                                // of its fragments' CalcLength values.
                                                foreach (TextFragment tempFragment in fragments)
                                                {
                                                    lengthOfTranslation += tempFragment.CalcLength;
                                                }
                                            }
                                        }
                                    }
                                }
                                else if (maxLength > 0)
                                {
                                    // Plain translations are measured with
                                    // TextUtils.GetTextLength, and only when a limit exists.
                                    lengthOfTranslation = TextUtils.GetTextLength(translationText);
                                }

                                // Compare length of source with length of target.
                                if (lengthOfTranslation > maxLength)
                                {
                                    // The length of target is greater than the length of source.
                                    ErrorService.AddMessage(this, OutputChannels.File, (int)OutputViewCategory.None, MessageLevels.Error, string.Format(this.textExportImportService.ResourceManager.GetString("TheTextIsTooLong"), maxLength, translationText), null);
                                }
                                else
                                {
                                    // translation is okay - assign
                                    baseText[targetCultureInfo.Name] = translationText;
                                }
                            }
                            else
                            {
                                // translation is null, because no match entry found or source text was empty
                                if (sourceTextExchange != null && sourceTextExchange.Length > 0)
                                {
                                    // this entry was not empty, so write an error - otherwise no match found is ok, because empty source text is not part of translated catalog file
                                    ErrorService.AddMessage(this, OutputChannels.File, (int)OutputViewCategory.None, MessageLevels.Error, string.Format(this.textExportImportService.ResourceManager.GetString("NoTranslation"), sourceTextExchange), null);
                                }
                            }
                        }
                    }
                    catch (System.Xml.XmlException ex)
                    {
                        // existing catalog contains source and a substitution as source, but the translation
                        ErrorService.AddMessage(this, OutputChannels.File, (int)OutputViewCategory.None, MessageLevels.Error, string.Format(this.textExportImportService.ResourceManager.GetString("InvalidXMLFormattedText"), translationText, ex.Message), null);
                    }
                    catch (Exception ex)
                    {
                        // Error in text displayName: Cannot translate this text
                        ErrorService.AddMessage(this, OutputChannels.File, (int)OutputViewCategory.None, MessageLevels.Error, string.Format(this.textExportImportService.ResourceManager.GetString("InvalidText"), translationText, ex.Message), null);
                    }
                }
            }

            // Zero items, from a null or empty list or a null culture, give NoTextObjectsForImport
            // and false.
            if (allObjectsCount == 0)
            {
                ErrorService.AddMessage(this, OutputChannels.File, (int)OutputViewCategory.None, MessageLevels.Error, this.textExportImportService.ResourceManager.GetString("NoTextObjectsForImport"), null);
            }

            return allObjectsCount > 0;
        }
    }
}
