using System;
using System.Xml;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using Siemens.Welrator.Hmi.Utah.Common.Base;
using Siemens.Welrator.Hmi.Utah.SystemDiagnosis;

namespace Siemens.Welrator.Hmi.Utah.Text
{
    /// <summary>
    /// A text whose per-language values are either plain strings or XML markup, depending on
    /// persistObject.IsFormattedText. In the markup form, FIELD fragments stay aligned across
    /// languages and the objects they reference carry back references to this text.
    /// </summary>
    public class FormattedBaseText : BaseText, IFormattedBaseText, IServiceProvider, IFormattedText
    {
        /// <summary>
        /// Canonical empty markup. It is used as the seed for new languages and is one of the forms
        /// IsValueEmpty treats as empty.
        /// </summary>
        public const String EmptyFormattedText = "<text />";
        protected Hashtable fixHandleHash;

        /// <summary>
        /// Returns false when no stored value existed and a new one was built. With synchronize,
        /// that new value takes its fields from another language and is written into the table.
        /// </summary>
        protected bool GetValue(string languageName, out string value, bool synchronize)
        {
            string strVal = null;
            bool bResult = true;
			// System messages fall back in this order: the requested language, then the culture
			// chosen for messages, then "en-US".
			if (persistObject.IsSystemMessageText)
			{
				// NOTE: No synchronization of special tags (anymore, i.e. no parameter synchronize)
				//       because special tags are not available in messages
				
				// The correct culture name is currently selected.
				// Check if a text is available.
				strVal = FormattedTexts[languageName] as string;
				if (null == strVal)
				{
					// The selected culture name has no text assigned.
					// Get the culture name used for messages (BaseTextManager[?] returns culture name, i.e. something like "de-DE")
					BaseTextManager manager = Manager as BaseTextManager;
					String cultureName = manager.GetCultureNameToReadForSystemMessage(languageName);
					
					strVal = FormattedTexts[cultureName] as string;
					if (null == strVal)
					{
						// The culture name to read for system messages has no text assigned.
						// Simply use texts in English (not well structured - well done anyway)
						strVal = FormattedTexts["en-US"] as string;
					}
				}
			}
			else if (persistObject.IsFormattedText)
			{ // HasFormattedText == true 
                strVal = FormattedTexts[languageName] as string;
            }
            else
            { // if HasFormattedText == false we call the base class directly
                return base.GetValue(languageName, out value);
            }

            // Missing text is seeded with empty markup and then passed through
            // InitializeTextContent, which may replace it.
            if (null == strVal)
            {
                strVal = EmptyFormattedText;
                InitializeTextContent(languageName, ref strVal);
                if(synchronize)
                {
                    strVal = SynchronizeTagFieldsInInitialText(languageName, strVal);
                    AddTextToTable(languageName, strVal);
                }
                bResult = false; // The cached value is a new value
            }
            value = strVal;

            return bResult;
        }

        /// <summary>
        /// Back references are removed before the change and re-added from the resulting fields in
        /// finally, so they follow the stored text even when storing or synchronizing throws.
        /// </summary>
        protected bool SetValue(string languageName, string oldValue, string value, bool notify, bool synchronize)
        {
            bool bResult;
			if (persistObject.IsFormattedText)
			{
                IList referencedHandles = GetReferencedHmiObjects(false);
                RemoveBackReference(referencedHandles);

                try
                {
                    // The base call is made without notification so that change events fire only
                    // after all languages have been synchronized.
                    bResult = base.SetValue(languageName, oldValue, value, false);
                    if (bResult)
                    {
                        IDictionary oldSynchronizedValues = null;
                        if (synchronize)
                        {
                            oldSynchronizedValues = SynchronizeTagFieldsForAllLanguages(languageName);
                        }
                        if (notify)
                        {
                            OnObjectChanged(languageName, oldValue);
                            if (oldSynchronizedValues != null)
                            {
                                foreach (DictionaryEntry entry in oldSynchronizedValues)
                                {
                                    // Each language rewritten during synchronization gets its own
                                    // change event carrying its previous value.
                                    OnObjectChanged((string)entry.Key, (string)entry.Value);
                                }
                            }
                        }
                        return true;
                    }
                    else
                    {
                        return false;
                    }
                }
                finally
                {
                    referencedHandles = GetReferencedHmiObjects(false);
                    AddBackReference(referencedHandles);
                }
            }
            else
            {
                bResult = base.SetValue(languageName, oldValue, value, notify);
            }
            return bResult;
        }

        protected override bool GetValue(string languageName, out string value)
        {
            return GetValue(languageName, out value, true /* synchronize */);
        }

        protected override bool SetValue(string languageName, string oldValue, string value, bool notify)
        {
            return SetValue(languageName, oldValue, value, notify, true /* synchronize */);
        }

        protected override bool IsValueEmpty(string languageName, string value)
        {
            if (value == null)
            {
                // When no value is given, it is read with synchronization on, which can store a
                // newly seeded text as a side effect.
                GetValue(languageName, out value);
            }
            bool bResult = base.IsValueEmpty(languageName, value);
            if (!bResult && persistObject.IsFormattedText)
            {
                // Markup counts as empty in any of these three literal spellings.
                bResult = (value == "<text/>" || value == EmptyFormattedText || value == "<text></text>");
            }
            return bResult;
        }

        public override string GetContent(string languageName)
        {
            if (persistObject.IsFormattedText)
            {
                // The plain-text cache is filled on demand; AddTextToTable drops its entry
                // whenever the markup changes.
                if (PlainTexts[languageName] == null)
                {
                    PlainTexts[languageName] = FmtTextToText(this[languageName], Context);
                }
                return PlainTexts[languageName] as string;
            }
            else
            {
                return base.GetContent(languageName);
            }
        }

        [NotScan, Browsable(false)]
        public override IDictionary TextTable
        {
            get
            {
                if (persistObject.IsFormattedText)
                {
                    return FormattedTexts;
                }
                else
                {
                    return base.TextTable;
                }
            }
        }

        protected override bool AddTextToTable(string languageName, string value)
        {
            if (persistObject.IsFormattedText)
            {
                PlainTexts.Remove(languageName);
            }
            return base.AddTextToTable(languageName, value);
        }
        
        public override void Delete(bool root)
        {
            // Catch bogus exceptions from XML serialization/deserialization
            try
            {
                // If an XmlException is thrown, the text table is cleared and deletion runs a
                // second time; an exception from that second run propagates.
                base.Delete(root);
            }
            catch (XmlException)
            {
                TextTable.Clear();
                base.Delete(root);
            }
        }

        protected void RemoveBackReference(IList handles)
        {
            if (handles != null)
            {
                foreach (HmiObjectHandle handle in handles)
                {
                    handle.RemoveBackReference(this);
                }
            }
        }

        protected void AddBackReference(IList handles)
        {
            if (handles != null)
            {
                foreach (HmiObjectHandle handle in handles)
                {
                    handle.AddBackReference(this);
                }
            }
        }

        internal void MigrationAddBackReferences(IList handles)
        {
            AddBackReference(handles);
        }

        [NotScan]
        public IList ReferencedHmiObjects
        {
            get
            {
                return GetReferencedHmiObjects(true);
            }
        }

        /// <summary>
        /// Synchronize given field text fragments from a template text with an actual
        /// text.  Used to initialize text content of new languages.
        /// </summary>
        /// <param name="excludedLanguageName">Language name that is used as template</param>
        /// <param name="text">Text to synchronize</param>
        /// <returns>Synchronized text</returns>
        protected string SynchronizeTagFieldsInInitialText(string excludedLanguageName, string text)
        {
            if ((text == null) || (text == String.Empty))
            {
                text = EmptyFormattedText;
            }

            // Search for key in existing language resources
            IList allLanguages = LanguageManager.GetLanguageNames();
            if (allLanguages != null)
            {
                foreach (string language in allLanguages)
                {
                    if (CultureInfoX.IsCultureName(language))
                    {
                        if (language != excludedLanguageName)
                        {
                            string templateText = TextTable[language] as string;
                            if (templateText != null)
                            {
                                try
                                {
                                    text = SynchronizeTagFieldsInText(templateText, text);
                                    break;
                                }
                                catch (Exception)
                                {
                                  /* just try next language*/
                                }
                            }
                        }
                    }
                }
            }
            return text;
        }

        /// <summary>
        /// Synchronize given field text fragments from a template text with an actual
        /// text.  Used to initialize text content of new languages.  Returns the
        /// synchronized text fragments.
        /// </summary>
        /// <param name="textFragmentsActual">Text fragment list of the
        /// actual text</param>
        /// <param name="fieldsNominal">Field text fragment list of
        /// the nominal text</param>
        /// <returns>Synchronized text fragments</returns>
        protected IList SynchronizeTextFragments(IList textFragmentsActual, IList fieldsNominal)
        {
            IList result = new ArrayList();
            IList<FieldTextFragment> actualFieldFragments = new List<FieldTextFragment>();

            foreach (TextFragment fragment in textFragmentsActual)
            {
                FieldTextFragment ftf = fragment as FieldTextFragment;
                if (ftf != null)
                {
                    // NOTE: We don't take the format/formatTags into account for field text fragments
                    FieldTextFragment clonedFieldTextFragment = (FieldTextFragment)fragment.Clone();
                    clonedFieldTextFragment.FormatTags = "";
                    clonedFieldTextFragment.Format = Formats.None;

                    actualFieldFragments.Add(clonedFieldTextFragment);
                }
            }
            // NOTE: We don't take the format/formatTags into account for field text fragments
            var nominalFieldFragments = new List<FieldTextFragment>();

            foreach (FieldTextFragment tf in fieldsNominal)
            {
                FieldTextFragment ftf = (FieldTextFragment)tf.Clone();
                ftf.FormatTags = "";
                ftf.Format = Formats.None;

                nominalFieldFragments.Add(ftf);
            }

            // Unequal counts: shortList is the side with fewer fields. Each of its fields, taken
            // from the end, must find a match in longList; every field of longList passed over on
            // the way is removed from the result or added to it.
            if (nominalFieldFragments.Count != actualFieldFragments.Count)
            {
                // Create a complete copy of the actual text fragments. Remove tags and add them afterwards
                foreach (TextFragment fragment in textFragmentsActual)
                {
                    result.Add(fragment.Clone());
                }
                // Synchronize the text fragments
                bool removeEntries = nominalFieldFragments.Count < actualFieldFragments.Count;
                IList<FieldTextFragment> shortList = removeEntries ? nominalFieldFragments : actualFieldFragments;
                IList<FieldTextFragment> longList = !removeEntries ? nominalFieldFragments : actualFieldFragments;

                bool bResult = true;
                for (int i = shortList.Count - 1; i >= 0; i--)
                {
                    bResult = false;
                    for (int j = longList.Count - 1; j >= 0; j--)
                    {
                        if (shortList[i].Equals(longList[j]))
                        {
                            bResult = true;
                        }
                        else if (removeEntries)
                        {
                            // Remove tag field from the text
                            for (int k = result.Count - 1; k >= 0; k--)
                            {
                                TextFragment markedFragment = result[k] as TextFragment;
                                if (markedFragment != null && markedFragment.Equals(longList[j]))
                                {
                                    if (markedFragment.FormatTags != null && markedFragment.FormatTags != String.Empty)
                                    {
                                        // A removed field that carried format tags becomes an
                                        // empty plain fragment, so its formatting markers survive.
                                        result[k] = new TextFragment(markedFragment.Format, markedFragment.FormatTags, "");
                                    }
                                    else
                                    {
                                        result.RemoveAt(k);
                                    }
                                    break;
                                }
                            }
                        }
                        else
                        {
                            // Add tag field behind the actual text fragments
                            result.Insert(textFragmentsActual.Count, longList[j].Clone());
                        }
                        longList.RemoveAt(j);
                        if (bResult)
                        {
                            break;
                        }
                    }
                    if (!bResult)
                    {
                        break;
                    }
                }
                // A field of shortList with no match anywhere discards the whole result, so the
                // rebuild fallback below runs instead.
                if (!bResult)
                {
                    result.Clear();
                }
                else
                {
                    foreach (FieldTextFragment fragment in longList)
                    {
                        if (removeEntries)
                        {
                            // Remove tag fields from the text
                            for (int i = 0; i < result.Count; i++)
                            {
                                TextFragment markedFragment = result[i] as TextFragment;
                                if (markedFragment != null && markedFragment.Equals(fragment))
                                {
                                    if (markedFragment.FormatTags != null && markedFragment.FormatTags != String.Empty)
                                    {
                                        result[i] = new TextFragment(markedFragment.Format, markedFragment.FormatTags, "");
                                    }
                                    else
                                    {
                                        result.RemoveAt(i);
                                    }
                                    break;
                                }
                            }
                        }
                        else // Add entries at the end
                        {
                            result.Add(fragment);
                        }
                    }
                }
            }
            else if (nominalFieldFragments.Count > 0)
            {
                // readjust text fragments
                int singleIdx = -1;

                // find fields list slot that may have changed.
                for (int idx = 0; idx < nominalFieldFragments.Count; idx++)
                {
                    // Only an actual field that differs from the nominal field at the same index
                    // counts; a second difference means it is not a single-slot change.
                    if (!nominalFieldFragments[idx].Equals(actualFieldFragments[idx]))
                    {
                        if (singleIdx > -1)
                        {
                            singleIdx = -1;
                            break;
                        }
                        else
                        {
                            singleIdx = idx;
                        }
                    }
                }

                if (singleIdx > -1)
                {
                    int count = 0;
                    foreach (TextFragment fragment in textFragmentsActual)
                    {
                        if (fragment.GetType() == typeof(TextFragment))
                        {
                            result.Add(fragment.Clone());
                        }
                        else
                        {
                            if (count == singleIdx)
                            {
                                ((TextFragment)nominalFieldFragments[count]).Format = fragment.Format;
                                ((TextFragment)nominalFieldFragments[count]).FormatTags = fragment.FormatTags;
                                result.Add(nominalFieldFragments[count]);
                            }
                            else
                            {
                                result.Add(fragment.Clone());
                            }
                            ++count;
                        }
                    }
                }
                else
                {
                    // Several differing slots: the fields are compared as a multiset. Exactly one
                    // unmatched actual field against one leftover nominal field is treated as a
                    // rename; two or more unmatched fields leave the result empty.
                    var equalValue = false;
                    FieldTextFragment anomaly = null;

                    // keep care when coming from a C-version language there's only one field
                    for (var idx = actualFieldFragments.Count - 1; idx >= 0; idx--)
                    {
                        if (nominalFieldFragments.Remove(actualFieldFragments[idx]))
                            continue; // all fine

                        equalValue = true;
                        if (anomaly == null)
                        {
                            anomaly = actualFieldFragments[idx];
                        }
                        else
                        {
                            anomaly = null;
                            break;
                        }
                    }

                    if (!equalValue || (anomaly != null && nominalFieldFragments.Count == 1))
                    {
                        foreach (TextFragment fragment in textFragmentsActual)
                        {
                            if (anomaly != null && fragment.Equals(anomaly))
                            {
                                ((TextFragment)nominalFieldFragments[0]).Format = fragment.Format;
                                ((TextFragment)nominalFieldFragments[0]).FormatTags = fragment.FormatTags;
                                result.Add(nominalFieldFragments[0]);
                                anomaly = null;
                            }
                            else
                            {
                                result.Add(fragment.Clone());
                            }
                        }
                    }
                }
            }


            // Add original fields in case an empty list was returned. This
            // can happen if the text content was not existing or could not be
            // read in the actual language.
            if (result.Count == 0)
            {
                foreach (TextFragment fragment in textFragmentsActual)
                {
                    if (!(fragment is FieldTextFragment))
                    {
                        result.Add(fragment);
                    }
                    else
                    {
                        int i = 0;
                        Boolean found = false;
                        for (; i < fieldsNominal.Count; i++)
                        {
                            if (((FieldTextFragment)fragment).Equals((FieldTextFragment)fieldsNominal[i]))
                            {
                                fieldsNominal.RemoveAt(i);
                                result.Add(fragment);
                                found = true;
                                break;
                            }
                        }
                        if (!found)
                        {
                            if (fragment.FormatTags != null && fragment.FormatTags != String.Empty)
                            {
                                // NOTE: Format is retained
                                TextFragment markedFragment = new TextFragment(fragment.Format, fragment.FormatTags, "");
                                result.Add(markedFragment);
                            }
                        }
                    }
                }
                foreach (FieldTextFragment nominalFieldTextFragment in fieldsNominal)
                {
                    TextFragment ftf = (TextFragment)nominalFieldTextFragment.Clone();
                    // Clonen of FormatTags and Format break the mechanisms Compare- and AssignTagFields which are operate on the results.
                    // Therefore remove these properties
                    ftf.FormatTags = "";
                    ftf.Format = Formats.None;

                    result.Add(ftf);
                }
            }
            return result;
        }

        /// <summary>
        /// Synchronize given field text fragments from a template text with an actual
        /// text.  Used to initialize text content of new languages.
        /// </summary>
        /// <param name="textTemplate">Text used as template</param>
        /// <param name="text">Text to synchronize</param>
        /// <returns>Synchronized text</returns>
        protected string SynchronizeTagFieldsInText(string textTemplate, string text)
        {
            // Read and cache field text fragment list
            ArrayList fieldTextFragmentsNominal = new ArrayList();
            foreach (TextFragment fragment in DoGetTextFragments(textTemplate))
            {
                if (fragment is FieldTextFragment)
                {
                    fieldTextFragmentsNominal.Add(fragment);
                }
            }

            // Synchronize actual text and write result back
            IList textFragmentsActual = DoGetTextFragments(text);
            FormattedTextXmlWriter writer = new FormattedTextXmlWriter(SynchronizeTextFragments(textFragmentsActual, fieldTextFragmentsNominal));
            if (writer != null)
            {
                text = writer.WriteFormattedTextXml();
            }
            return text;
        }
        
        /// <summary>
        /// Synchronize all languages to have the same values for FIELD tags at the correct
        /// positions. Optimized for synchronizing brand new languages with the nominal language.
        /// </summary>
        /// <param name="masterLanguage">Name of master language</param>
        protected IDictionary SynchronizeTagFieldsForAllLanguages(string masterLanguage)
        {
            // Read and cache field text fragment list
            ArrayList fieldTextFragmentsNominal = new ArrayList();
            foreach (TextFragment fragment in GetTextFragments(masterLanguage, false))
            {
                if (fragment is FieldTextFragment)
                {
                    fieldTextFragmentsNominal.Add(fragment);
                }
            }

            // Read language names
            ArrayList allLanguages = new ArrayList(LanguageManager.GetLanguageNames());
            // Languages stored in the table but not known to the language manager are synchronized
            // as well.
            foreach (String lang in FormattedTexts.Keys)
            {
                if (!allLanguages.Contains(lang))
                {
                    allLanguages.Add(lang);
                }
            }

            // Initialize text table to be set again for the old language names
            IDictionary result = new Hashtable();

            // Synchronize all languages
            foreach (String language in allLanguages)
            {
                // Exclude master language's synchronization with itself in case of "AddLanguage"
                if (masterLanguage != language &&  CultureInfoX.IsCultureName(language))
                {
                    // Clone field text fragment list, because it's being parsed and removed once in a loop
                    IList listClone = (IList)fieldTextFragmentsNominal.Clone();

                    // Synchronize actual, i.e. specific, text and write result back
                    IList textFragmentsActual = GetTextFragments(language, false);
                    FormattedTextXmlWriter writer = new FormattedTextXmlWriter(SynchronizeTextFragments(textFragmentsActual, listClone));
                    if (writer != null)
                    {
                        string oldValue = string.Empty;
                        // Get old value, i.e. content in new language, to be used as old value for SetValue method
                        // Note: GetValue function must not be used to do not try to synchronize content again (otherwise we get a loop)
                        GetValue(language, out oldValue, false);

                        // Calling with notify and synchronize both false prevents this call from
                        // recursing into another round of synchronization.
                        if (SetValue(language, oldValue, writer.WriteFormattedTextXml(), false, false))
                        {
                            // Store old value for later notification of change
                            result[language] = oldValue;
                        }
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Get list of all hmi objects that are referenced by this text and
        /// its field text fragments or field embedded tags.
        /// </summary>
        /// <param name="synchronize">True if text fragments shall be synchronized,
        /// false otherwise</param>
        /// <returns>List of all referenced HMI objects</returns>
        protected IList GetReferencedHmiObjects(bool synchronize)
        {
            ArrayList referencedHandles = new ArrayList();

            ILanguage editingLanguage = EditingLanguage;
            string editingLanguageName = null;

            // avoid synchronizing if we import a project in a non existing engineering context
            if (editingLanguage != null && !HmiObjectConstants.IsImportProject(Context))
            {
                editingLanguageName = editingLanguage.Name;
            }
            else
            {
                ICollection allLanguages = TextTable.Keys;
                if (allLanguages.Count == 0)
                {
                    // A text with no stored languages references nothing.
                    return referencedHandles;
                }
                editingLanguageName = new ArrayList(allLanguages)[0] as string;
            }

            IList fragments = GetTextFragments(editingLanguageName, synchronize);
            foreach (TextFragment textFragment in fragments)
            {
                FieldTextFragment fragment = textFragment as FieldTextFragment;
                if (fragment != null)
                {
                    IList handles = fragment.ReferencedHandles;
                    if (handles != null)
                    {
                        referencedHandles.AddRange(handles);
                    }
                }
            }
            for (int i = referencedHandles.Count-1; i >= 0; i--)
            {
                if ((HmiObjectHandle)referencedHandles[i] == HmiObjectHandle.Empty)
                {
                    referencedHandles.RemoveAt(i);
                }
            }

            return referencedHandles;
        }

        /// <summary>
        /// Convert the text content to field text fragments assuming xml markup.
        /// </summary>
        /// <returns>Fragment list of all text fragments</returns>
        protected IList DoGetTextFragments(string text)
        {
            if (!persistObject.IsFormattedText || text == null)
            {
                // Produce warnings in case message containts no XML tags
                if (!persistObject.IsFormattedText)
                {
                    if (!this.Deleted)
                    {
                        if ((this.TextType == TextTypeId.SimpleSystemMessageText.ToString()) ||
                                (this.TextType == TextTypeId.NativeSystemInfoText.ToString()) ||
                                (this.TextType == TextTypeId.CustomSystemMessageText.ToString()))
                        {

                            string msg = String.Format("All messages must be XML formatted. Unformatted message is found! The message content is: {0}", text);
                            SystemDiagnosis.ErrorService.AddMessage(
                                this,
                                OutputChannels.Syslog,
                                0,
                                MessageLevels.Warning,
                                msg,
                                "",
                                null,
                                null,
                                null,
                                null);
                        }
                    }
                }
                return new Object[0];
            }
            else if (text == String.Empty)
            {
                return new TextFragment[] { new TextFragment(Formats.None, "", "") };
            }
            else
            {
                FormattedTextXmlReader reader = new FormattedTextXmlReader(text);
                return reader.ReadFormattedTextXml();
            }
        }

        public IList GetTextFragments(string languageName)
        {
            return GetTextFragments(languageName, true /* synchronize */);
        }

        protected IList GetTextFragments(string languageName, bool synchronize)
        {
            string text = string.Empty;
            GetValue(languageName, out text, synchronize);
            return DoGetTextFragments(text);
        }

        /// <summary>
        /// Convert the text content to field text fragments assuming xml markup.
        /// </summary>
        [NotScan]
        public IList TextFragments
        {
            get { return DoGetTextFragments(Text); }
        }

        /// <summary>
        /// Setup a hashtable with one-to-one mapping old handled to new handles
        /// </summary>
        /// <param name="oldHandles">List of old handles</param>
        /// <param name="newHandles">List of new handles</param>
        /// <remark>IList can contain with great probability ArrayList</remark>
        protected void PrepareFixHandleHash(IList oldHandles, IList newHandles)
        {
            if (oldHandles != null && newHandles != null && oldHandles.Count == newHandles.Count)
            {
                fixHandleHash = new Hashtable();
                for (int i = 0; i < oldHandles.Count; i++)
                {
                    fixHandleHash[oldHandles[i]] = newHandles[i];
                }
            }
        }

        /// <summary>
        /// Fix a handle if available or Empty
        /// </summary>
        /// <param name="handle">Handle to be fixed</param>
        protected HmiObjectHandle FixHandle(HmiObjectHandle handle)
        {
            HmiObjectHandle result = HmiObjectHandle.Empty;
            if (fixHandleHash.ContainsKey(handle))
            {
                result = (HmiObjectHandle)fixHandleHash[handle];
            }
            return result;
        }

        /// <summary>
        /// Cleanup handle information after fixing handles
        /// </summary>
        protected void DisposeFixHandleHash()
        {
            fixHandleHash.Clear();
            fixHandleHash = null;
        }
        
        /// <summary>
        /// Fix backward references of a text after handles have changed
        /// </summary>
        /// <param name="oldHandles">List of old handles</param>
        /// <param name="newHandles">List of new handles</param>
        public void FixReferences(IList oldHandles, IList newHandles)
        {
            if (FormattedTexts != null)
            {
                PrepareFixHandleHash(oldHandles, newHandles);
                ArrayList allLanguages = new ArrayList(FormattedTexts.Keys);
                string editingLanguageName = null;

                ILanguage editingLanguage = EditingLanguage;
                if (editingLanguage == null || !allLanguages.Contains(editingLanguage.Name))
                {
                    // Throws if FormattedTexts is empty.
                    editingLanguageName = allLanguages[0] as string;
                }
                else
                {
                    editingLanguageName = editingLanguage.Name;
                }

                foreach (string language in allLanguages)
                {
                    IList fragments = GetTextFragments(language, false);

                    foreach (TextFragment textFragment in fragments)
                    {
                        FieldTextFragment fragment = textFragment as FieldTextFragment;
                        if (fragment != null)
                        {
                            IList handles = fragment.ReferencedHandles;
                            if (handles != null)
                            {
                                IList fixedHandles = new ArrayList();
                                foreach (HmiObjectHandle handle in handles)
                                {
                                    fixedHandles.Add(FixHandle(handle));
                                }
                                IList removedHandles = fragment.ReplaceHandles(fixedHandles);
                                if (language == editingLanguageName)
                                {
                                    foreach (HmiObjectHandle handle in removedHandles)
                                    {
                                        if (handle != HmiObjectHandle.Empty)
                                        {
                                            handle.AddBackReference(this);
                                        }
                                    }
                                }
                            }
                        }
                    }

                    FormattedTextXmlWriter writer = new FormattedTextXmlWriter(fragments);
                    if (writer != null)
                    {
                        string oldValue = string.Empty;
                        // Fetch old value to be used for SetValue later for notification of change
                        GetValue(language, out oldValue, false);
                        // Note: The base SetValue function is used by preference, otherwise the
                        // FormattedBaseText SetValue function will result in endless recursion
                        base.SetValue(language, oldValue, writer.WriteFormattedTextXml(), false);
                    }
                }
                DisposeFixHandleHash();
            }
        }

        /// <summary>
        /// Builds a de-duplicated old-to-new map in which only handles matching oldHandle's Id
        /// change. FixReferences then drops every handle that is not in that map.
        /// </summary>
        public void RewireReference(HmiObjectHandle oldHandle, HmiObjectHandle newHandle)
        {
            string oldText = this.Text;
            /* NOTE: At least C2G archiv formatted text (embodied tags with Macro-Definition) may have
            several references to the same hmiObj. Since ReferencedHmiObjects returns all references
            we don't have a list of unique references. Thus we may get a dublicate BackReference entry
            after RewireReference run through. So we (the FormattedBaseText) rebuild our referenceTable
            in this method to avoid dublicate entries.
             */
            ArrayList oldHandles = new ArrayList(this.TextFragments.Count);
            ArrayList newHandles = new ArrayList(this.TextFragments.Count);

            foreach (HmiObjectHandle handle in ReferencedHmiObjects)
            {
                if (!oldHandles.Contains(handle))
                {
                    oldHandles.Add(handle);
                    if (handle.Id == oldHandle.Id)
                    {
                        newHandles.Add(newHandle);
                        // This is called once for each distinct handle with a matching Id.
                        oldHandle.RemoveBackReference(this);
                    }
                    else
                    {
                        newHandles.Add(handle);
                    }
                }
            }
            FixReferences(oldHandles, newHandles);
            string propName = "Text";
            OnObjectChanged(propName, oldText);
        }

        /// <summary>
        /// Switches the storage mode and converts every language. Formatted to plain goes through
        /// FmtTextToText and clears the markup table; plain to formatted wraps each text in a
        /// single unformatted fragment.
        /// </summary>
        public void ConvertText(bool formattedText)
        {
            if (this.IsFormattedText != formattedText)
            {
                persistObject.IsFormattedText = formattedText;
                if (formattedText)
                {
                    if (PlainTexts != null && PlainTexts.Keys != null)
                    {
                        foreach (String key in new ArrayList(PlainTexts.Keys))
                        {
                            FormattedTextXmlWriter writer = new FormattedTextXmlWriter(new TextFragment[] { new TextFragment(Formats.None, "", PlainTexts[key] as string) });
                            FormattedTexts[key] = writer.WriteFormattedTextXml();
                        }
                        Touch();
                    }
                }
                else
                {
                    if (FormattedTexts != null && FormattedTexts.Keys != null)
                    {
                        foreach (String key in new ArrayList(FormattedTexts.Keys))
                        {
                            PlainTexts[key] = FmtTextToText(FormattedTexts[key] as string, this.Context);
                        }
                        FormattedTexts.Clear();
                        Touch();
                    }
                }
            }
        }

        /// <summary>
        /// Conversion failures other than OutOfMemoryException are logged and give an empty string
        /// rather than propagating.
        /// </summary>
        protected internal String FmtTextToText(String fmtText, IContext context)
        {
            String text = String.Empty;
            
            try
            {
                text = (new FormattedTextXmlReader(fmtText).GetPlainText(context));
            }
            catch (OutOfMemoryException) {
                throw; 
            }
            catch (System.SystemException ex) {
                TextDebug.LogException(this, ex);
            }

            return text;
        }

        #region IServiceProvider Members

        public Object GetService(Type serviceType)
        {
            Object obj = null;
            if (serviceType == typeof(IFormattedText) && ((ManagerHost[Parent.HmiType]) as IFormattedText) != null)
            {
                return this;
            }
            return obj;
        }
        #endregion

        #region IFormattedText Members

        public IFormattedTextConstraints GetFormattedTextConstraints(PropertyDescriptor pd, IHmiObject hmiObject)
        {
            IFormattedTextConstraints result = null;
            if (pd != null)
            {
                result = GetFormattedTextConstraints(pd.Name, hmiObject);
            }
            return result;
        }

        public IFormattedTextConstraints GetFormattedTextConstraints(string propertyName, IHmiObject hmiObject)
        {
            IFormattedTextConstraints result = null;

            if (CultureInfoX.IsCultureName(propertyName))
            {            
                IFormattedText formattedText = ManagerHost[Parent.HmiType] as IFormattedText;
                if (formattedText != null)
                {
                    // For these two message types the constraints are looked up by the type name
                    // with its first seven characters removed, instead of by the property name.
                    if ((this.TextType == TextTypeId.SimpleSystemMessageText.ToString()) ||
                      (this.TextType == TextTypeId.NativeSystemInfoText.ToString()))
                    {
                        result = formattedText.GetFormattedTextConstraints(this.TextType.ToString().Remove(0, 7), hmiObject);
                    }
                    else
                    {
                        result = formattedText.GetFormattedTextConstraints(propertyName, hmiObject);
                    }
                }
            }
            return result;
        }

        #endregion
    }
}
